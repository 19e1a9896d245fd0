/*
 * Shows localized message popups through the shared UI manager. The static BaseShow helpers fill a
 * BaseMessagePopupParameters and ask the manager to show a named popup immediately. When that
 * popup starts, OnPopupInit casts the parameters back, fills the title and message labels, and
 * sets the two button captions. The message source is picked by priority: a replace dictionary
 * first, then messageId, then fixedText, and finally messageText formatted with param. The Blocker
 * object is shown only when this popup stacks over another one.
 */
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Localization;
using Game.Utils;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Parameter bag for the popups below. Which of its fields are set decides which branch
    /// OnPopupInitConfig takes.
    /// </summary>
    public class BaseMessagePopupParameters : UIPopupParameters
    {
        public string titleId;
        public string messageId;
        public string[] param;
        public string messageText;
        /// <summary>
        /// When non-null, this wins over every other message field. MESSAGE_ID and TITLE_ID are
        /// added to it in place, so it must not already hold those keys: Dictionary.Add throws on a
        /// duplicate key.
        /// </summary>
        public Dictionary<string, object> replace;
        public string fixedText;
        /// <summary>
        /// okText and noText are localization ids. A null or empty value falls back to tid_accept
        /// or tid_cancel.
        /// </summary>
        public string okText;
        public string noText;
    }

    public class BaseMessagePopup : UIPopup
    {
        private const string TID_BUTTON_OK = "tid_accept";
        private const string TID_BUTTON_NO = "tid_cancel";

        public TextMeshProUGUI MessageText;
        public GameObject Blocker;
        public TextMeshProUGUI OkBtnText;
        public TextMeshProUGUI NoBtnText;

        public override Transform GetContainer()
        {
            return MonoBehaviourSingleton<UIManager>.Instance.frontContainer;
        }

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            BaseMessagePopupParameters popupParams = (BaseMessagePopupParameters) parameters;
            OnPopupInitConfig(popupParams);
            ChangeBtnsTextIfNeeded(popupParams);
            // Turns on the blocker only when the manager counts more than one open popup.
            Blocker.SetActive(MonoBehaviourSingleton<UIManager>.Instance.OpenenedPopupsCount > 1);
        }

        private void ChangeBtnsTextIfNeeded(BaseMessagePopupParameters popupParams)
        {
            // Either caption label may be unassigned in a given prefab, so each one is set only if
            // present.
            if (OkBtnText != null)
            {
                string okBtnTextId = string.IsNullOrEmpty(popupParams.okText) ? TID_BUTTON_OK : popupParams.okText;
                OkBtnText.text = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(okBtnTextId);
            }

            if (NoBtnText != null)
            {
                string noBtnTextId = string.IsNullOrEmpty(popupParams.noText) ? TID_BUTTON_NO : popupParams.noText;
                NoBtnText.text = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(noBtnTextId);
            }
        }

        /// <summary>
        /// Sets up the template labels and the message text. It checks the sources in priority
        /// order, and only the first one that applies is used.
        /// </summary>
        private void OnPopupInitConfig(BaseMessagePopupParameters popupParams)
        {
            if (popupParams.replace != null)
            {
                // This writes into the caller's dictionary, so reusing the same dictionary for a
                // second popup would hit duplicate keys.
                popupParams.replace.Add("MESSAGE_ID", popupParams.messageId);
                popupParams.replace.Add("TITLE_ID", popupParams.titleId);
                LocalizationHelper.RefreshTemplateLabels(gameObject, popupParams.replace);
            }
            else if (!string.IsNullOrEmpty(popupParams.messageId))
            {
                LocalizationHelper.RefreshTemplateLabels(gameObject, new Dictionary<string, object>()
                {
                    {"MESSAGE_ID", popupParams.messageId},
                    {"TITLE_ID", popupParams.titleId}
                });
            }
            else if (!string.IsNullOrEmpty(popupParams.fixedText))
            {
                LocalizationHelper.RefreshTemplateLabels(gameObject, new Dictionary<string, object>()
                {
                    {"TITLE_ID", popupParams.titleId}
                });

                // A fixed text is shown as given. The label's LabelLocalization component, which
                // must exist on MessageText, is told to ignore localization for it.
                MessageText.text = popupParams.fixedText;
                MessageText.GetComponent<LabelLocalization>().IgnoreLocalization = true;
            }
            else
            {
                LocalizationHelper.RefreshTemplateLabels(gameObject, new Dictionary<string, object>()
                {
                    {"TITLE_ID", popupParams.titleId}
                });

                // This branch is also the fallback when every other source is null or empty. The
                // messageText overload of BaseShow nulls messageId so that it lands here.
                MessageText.text =
                    GameLocalizationManager.Instance.getText(popupParams.messageText, popupParams.param);
                MessageText.GetComponent<LabelLocalization>().IgnoreLocalization = true;
            }
        }

        /// <summary>
        /// With a null replace and a non-empty messageId, this behaves like the messageId-only
        /// overload.
        /// </summary>
        protected static void BaseShow(string popupName, string titleId, string messageId,
            Dictionary<string, object> replace, OnPopupClosedDelegate callback = null)
        {
            BaseMessagePopupParameters popupParams = new BaseMessagePopupParameters();
            popupParams.messageId = messageId;
            popupParams.titleId = titleId;

            popupParams.replace = replace;
            GameInstances.uiManager.ShowPopup(popupName, popupParams, callback, UIPopupShowMode.SHOW_IMMEDIATELY);
        }

        protected static void BaseShow(string popupName, string titleId, string message, string[] param,
            OnPopupClosedDelegate callback = null)
        {
            BaseMessagePopupParameters popupParams = new BaseMessagePopupParameters();
            popupParams.messageText = message;
            popupParams.titleId = titleId;
            popupParams.param = param;
            popupParams.messageId = null;
            GameInstances.uiManager.ShowPopup(popupName, popupParams, callback, UIPopupShowMode.SHOW_IMMEDIATELY);
        }

        protected static void BaseShow(string popupName, string titleId, string messageId,
            OnPopupClosedDelegate callback = null)
        {
            BaseMessagePopupParameters popupParams = new BaseMessagePopupParameters();
            popupParams.messageId = messageId;
            popupParams.titleId = titleId;
            GameInstances.uiManager.ShowPopup(popupName, popupParams, callback, UIPopupShowMode.SHOW_IMMEDIATELY);
        }

        protected static void BaseShowFixedText(string popupName, string titleId, string fixedText,
            OnPopupClosedDelegate callback = null)
        {
            BaseMessagePopupParameters popupParams = new BaseMessagePopupParameters();
            popupParams.fixedText = fixedText;
            popupParams.titleId = titleId;
            GameInstances.uiManager.ShowPopup(popupName, popupParams, callback, UIPopupShowMode.SHOW_IMMEDIATELY);
        }

        /// <summary>
        /// Uses the messageId path for the message and replaces the two button captions by the
        /// given localization ids.
        /// </summary>
        protected static void BaseShowTextButtonsChanged(string popupName, string titleId, string messageId,
            string okText, string noText, OnPopupClosedDelegate callback = null)
        {
            BaseMessagePopupParameters popupParams = new BaseMessagePopupParameters();
            popupParams.messageId = messageId;
            popupParams.titleId = titleId;
            popupParams.okText = okText;
            popupParams.noText = noText;
            GameInstances.uiManager.ShowPopup(popupName, popupParams, callback, UIPopupShowMode.SHOW_IMMEDIATELY);
        }

        /// <summary>
        /// The Android back key closes the popup with CLOSED.
        /// </summary>
        public override void OnAndroidBackKey()
        {
            ClosePopup(UIPopupResult.CLOSED);
        }
    }
}
