/*
 * Lists how a popup opens: now, after others close, closing others, or hiding them.
 */
namespace Garvotor.UI
{
	public enum UIPopupShowMode
	{
		SHOW_IMMEDIATELY,
		SHOW_ONLY_AFTER_PREVIOUS_CLOSE,
		CLOSE_OTHERS,
		HIDE_OTHERS
	}
}
