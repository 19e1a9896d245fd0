/*
 * Opens the help popup by name at once and cancels it on the Android back key.
 */
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.UI
{
    public class HelpPopup : UIPopup
    {
        private const string POPUP_NAME = "HelpPopup";

        public static void Show(OnPopupClosedDelegate callback = null)
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(POPUP_NAME, callback,
                UIPopupShowMode.SHOW_IMMEDIATELY);
        }

        /// <summary>
        /// The back key closes the popup with a CANCEL result.
        /// </summary>
        public override void OnAndroidBackKey()
        {
            ClosePopup(UIPopupResult.CANCEL);
        }
    }
}
