/*
 * Four swipe directions, each named by its start and end edge.
 */
namespace Garvotor.UI
{
	public enum PopupClosingGestureType
	{
		SwipeTopToBottom,
		SwipeBottomToTop,
		SwipeLeftToRight,
		SwipeRightToLeft
	}
}
