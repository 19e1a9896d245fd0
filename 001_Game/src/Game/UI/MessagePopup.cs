/*
 * General message variant of the shared message popup. Each static method forwards to a
 * BaseMessagePopup helper with the MessagePopup prefab name. The overload used picks the message
 * source: format arguments, a localization id, a replace dictionary, or fixed text. The default
 * accept and cancel captions are always kept.
 */
using Garvotor.UI;
using System.Collections.Generic;

namespace Game.UI
{
    public class MessagePopup : BaseMessagePopup
    {
        private const string POPUP_NAME = "MessagePopup";

        public static void Show(string titleId, string message, string[] param, UIPopup.OnPopupClosedDelegate callback = null)
        {
            BaseShow(POPUP_NAME, titleId, message, param, callback);
        }

        public static void Show(string titleId, string messageId, UIPopup.OnPopupClosedDelegate callback = null)
        {
            BaseShow(POPUP_NAME, titleId, messageId, callback);
        }

        public static void Show(string titleId, string messageId, Dictionary<string, object> replace, UIPopup.OnPopupClosedDelegate callback = null)
        {
            BaseShow(POPUP_NAME, titleId, messageId, replace, callback);
        }

        public static void ShowFixedText(string titleId, string fixedText, UIPopup.OnPopupClosedDelegate callback = null)
        {
            BaseShowFixedText(POPUP_NAME, titleId, fixedText, callback);
        }
    }
}
