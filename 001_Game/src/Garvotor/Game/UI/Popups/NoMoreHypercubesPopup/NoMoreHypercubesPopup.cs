/*
 * Shows the out-of-hypercubes popup, sends an offered-video-reward analytics event when it opens,
 * and closes with a cancel result on the back key.
 */
using Garvotor.UI;
using Garvotor.Utils;
using Game.Metrics;

namespace Garvotor.Game.UI.Popups.NoMoreHypercubesPopup
{
    public class NoMoreHypercubesPopup : UIPopup
    {
        public const string POPUP_NAME = "NoMoreHypercubesPopup";

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_OFFERED_VIDEO_REWARD, MetricsDataGenerator.DataForVideoAddOffer(null, "HypercubeTrie"));
        }
        
        public override void OnAndroidBackKey()
        {
            ClosePopup(UIPopupResult.CANCEL);
        }
    }
}
