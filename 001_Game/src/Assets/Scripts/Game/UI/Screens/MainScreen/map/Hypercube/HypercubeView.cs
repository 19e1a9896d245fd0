/*
 * Main-map button that lets the player spend a hypercube try on a random challenge. When enabled,
 * it preloads a rewarded video and requests a random challenge if none is available. A click with
 * no tries left opens the out-of-tries popup. With tries left, it starts the challenge when one is
 * available and then navigates to a random level. Accepting the popup's offer plays the video, and
 * only the video's completion callback grants an extra try and preloads the next video.
 */
using Garvotor.Game.UI.Popups.NoMoreHypercubesPopup;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Facades;
using Game.Logic;
using Game.Metrics;
using Game.Utils;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Screens.MainScreen.map.Hypercube
{
    public class HypercubeView : MonoBehaviour
    {
        /// <summary>
        /// One placement id shared by the request, show and analytics calls, so they all refer to
        /// the same ad slot.
        /// </summary>
        private const string VIDEO_REWARD_PLACEMENT = "HypercubeTrie";

        private void OnEnable()
        {
            GameInstances.adsManager.RequestVideoReward(VIDEO_REWARD_PLACEMENT);
            if (!AbstractFacade<PlayerFacade>.Instance.RandomChallengeAvailable())
            {
                // Requests a random challenge only when none is available; both callbacks are
                // null, so the result is not handled here.
                GameInstances.commandsManager.GetRandomChallenge(null, null);
            }
        }

        public void OnHypercubeClicked()
        {
            var hypercubeService = GameInstances.hypercubeService;
            // Zero or fewer tries stops the click here; the popup's close callback is the only
            // route from this view to another try.
            if (hypercubeService.Get().Tries <= 0)
            {
                MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(NoMoreHypercubesPopup.POPUP_NAME, OnNoMoreHypercubesPopupClosed, UIPopupShowMode.SHOW_IMMEDIATELY);
                return;
            }
            if (AbstractFacade<PlayerFacade>.Instance.RandomChallengeAvailable())
            {
                // StartChallenge is skipped when no random challenge is available.
                hypercubeService.StartChallenge();
            }
            // Navigation runs after the availability check whether or not StartChallenge was
            // called, with an empty completion callback.
            new ChallengeNavigationService().PlayRandomLevel(() => { }, GameState.Home);
        }

        private void OnNoMoreHypercubesPopupClosed(UIPopup popup, UIPopupResult result)
        {
            // Only an OK result leads to the video offer; any other result just closes the popup.
            if (result != UIPopupResult.OK) return;
            var data = MetricsDataGenerator.DataForVideoAddOffer(null, VIDEO_REWARD_PLACEMENT);
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_ACCEPTED_VIDEO_REWARD, data);
            // The try is added only in the completion callback, after the watched event is sent,
            // and the next video is requested right after.
            GameInstances.adsManager.ShowVideoReward(VIDEO_REWARD_PLACEMENT, () =>
            {
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_WATCHED_VIDEO_REWARD, data);
                GameInstances.hypercubeService.AddTry();
                GameInstances.adsManager.RequestVideoReward(VIDEO_REWARD_PLACEMENT);
            });
        }
    }
}
