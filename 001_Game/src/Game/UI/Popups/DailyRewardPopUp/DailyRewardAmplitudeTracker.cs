/*
 * Sends the collect-daily-reward analytics event with the reward day, whether the collection is
 * complete, and an empty extra field.
 */
using Garvotor.Utils;
using Game.DailyReward.Presentation;
using Game.Metrics;

namespace Game.UI.Popups.DailyRewardPopUp
{
    public class DailyRewardAmplitudeTracker : DailyRewardTracker
    {
        public void TrackRewardCollected(int day, bool isCollectionComplete)
        {
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_COLLECT_DAILY_REWARD, MetricsDataGenerator.DataForDailyRewardCollect(day, isCollectionComplete, string.Empty));
        }
    }
}
