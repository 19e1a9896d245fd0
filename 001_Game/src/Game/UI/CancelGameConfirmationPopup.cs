/*
 * Confirmation popup opened by name through the UIManager singleton with empty parameters; the
 * Android back key closes it with a CANCEL result.
 */
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.UI
{
    public class CancelGameConfirmationPopup : UIPopup
    {
        public const string POPUP_NAME = "CancelGameConfirmationPopup";

        public static void Show(OnPopupClosedDelegate callback = null)
        {
            var parameters = new UIPopupParameters();
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(POPUP_NAME, parameters, callback);
        }

        public override void OnAndroidBackKey()
        {
            ClosePopup(UIPopupResult.CANCEL);
        }
    }
}
