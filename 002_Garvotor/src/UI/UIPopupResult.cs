/*
 * How a popup closed: OK button, Cancel or back key, or Close().
 */
namespace Garvotor.UI
{
	public enum UIPopupResult
	{
		OK,
		CANCEL,
		CLOSED
	}
}
