/*
 * Contract for showing popups and screens by name, finding an active screen and toggling a wait
 * blocker; the second ShowPopup overload also takes the delegate UIPopup calls when it finishes
 * closing.
 */
namespace Garvotor.UI
{
	public interface IUIManager
	{
		UIPopup ShowPopup(string name, UIPopupParameters parameters = null, UIPopupShowMode mode = UIPopupShowMode.SHOW_IMMEDIATELY);

		UIPopup ShowPopup(string name, UIPopupParameters parameters, UIPopup.OnPopupClosedDelegate callback, UIPopupShowMode mode = UIPopupShowMode.SHOW_IMMEDIATELY);

		UIScreen ShowScreen(string name, UIScreenShowMode mode);

		UIScreen ShowScreen(string name, UIBaseParameters parameters = null, UIScreenShowMode mode = UIScreenShowMode.REPLACE);

		UIScreen GetActiveScreen(string name);

		void ShowWaitBlocker();

		void HideWaitBlocker();
	}
}
