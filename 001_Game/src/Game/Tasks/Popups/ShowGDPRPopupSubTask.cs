/*
 * Runs a loading step that shows the GDPR consent popup with localized texts and waits until the
 * popup reports it has closed. The nested _GDPRPopup wrapper gathers five localized strings and
 * builds the popup with callbacks that send analytics events when it is shown, when the terms are
 * opened and when they are accepted. It also forwards the close callback, which sets completed.
 */
using System;
using System.Collections;

using Garvotor.Utils;

using Game.Localization;
using Game.Loading;
using Game.UI;
using Game.Utils;

using Game.Metrics;

namespace Game.Tasks.Popups
{
    public class ShowGDPRPopupSubTask : LoadingTask
    {
        public ShowGDPRPopupSubTask() : base(1) { }

        bool completed;

        class _GDPRPopup
        {
            readonly GDPRPopUp _instance;

            public _GDPRPopup(Action onClose)
            {
                string title = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_important");
                string body = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_agree_privacy_confirm");
                string accept = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_terms_of_service");
                string cta = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_accept");
                string termsUrl = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_terms_url");

                // The three private handlers are passed as callbacks, and each one only forwards a
                // fixed metric event name to the analytics manager.
                _instance = GDPRPopUp.
                    BuildWith(title, body, accept, cta, termsUrl, onPopUpShown, onTermsOpened, onTermsAccepted, onClose);
            }

            public void Show() { _instance.Show(); }

            void onTermsAccepted() { SendEvent(MetricEvents.GDPR_TERMS_ACCEPTED); }
            void onTermsOpened() { SendEvent(MetricEvents.GDPR_TERMS_OPENED); }
            void onPopUpShown() { SendEvent(MetricEvents.GDPR_SHOWN); }
            void SendEvent(string eventName) { GameInstances.analyticsManager.SendEvent(eventName); }

        }

        /// <summary>
        /// The wrapper is created fresh and not kept. The lambda captures this task, so closing the
        /// popup ends the wait loop, after which one extra frame is yielded.
        /// </summary>
        protected override IEnumerator Update()
        {
            new _GDPRPopup(() => {
                completed = true;
            }).Show();

            while (!completed) {
                yield return null;
            }
            yield return null;
        }
    }
}
