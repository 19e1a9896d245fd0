/*
 * Shows the locked-island info popup immediately, with empty parameters, through the UI manager.
 * The Android back key closes it with a CANCEL result.
 */
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.UI
{
    public class LockedIslandInfoPopup : UIPopup
    {
        private const string POPUP_NAME = "LockedIslandInfoPopup";

        public static void Show(int requiredLevel, UIPopup.OnPopupClosedDelegate callback = null)
        {
            var data = new UIPopupParameters();

            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(POPUP_NAME, data, callback,
                UIPopupShowMode.SHOW_IMMEDIATELY);
        }

        public override void OnAndroidBackKey()
        {
            ClosePopup(UIPopupResult.CANCEL);
        }
    }
}
