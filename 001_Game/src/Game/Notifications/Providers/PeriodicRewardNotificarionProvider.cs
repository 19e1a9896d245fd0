/*
 * Yields one local notification for when the player's periodic reward can next be claimed. It
 * yields none when the feature is disabled or the claim date has passed. notificationChanged is
 * never raised in this class, so claim-date changes are only picked up by the manager's other
 * reschedules.
 */
using Game.Facades;
using Game.Metrics;
using Game.Utils;
using Game.Utils.Infrastructure;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Game.Notifications.Providers
{
    public class PeriodicRewardNotificarionProvider : ILocalNotificationProvider
    {
        private const string TID_APP_NAME = "TID_weldaza_app_name";
        private const string TID_PERIODIC_REWARD_READY = "TID_noti_periodic_reward";

        public event EventHandler<EventArgs> notificationChanged;

        public IEnumerable<ScheduledNotification> GetNotifications()
        {
            if (!AbstractFacade<FeatureService>.Instance.IsPeriodicRewardEnabled()){
                yield break;
            }

            DateTime nextClaimDate = AbstractFacade<PlayerFacade>.Instance.GetPlayer().PeriodicRewardNextClaimDate;
            SystemClock clock = new SystemClock();

            // The comparison is strict, so a call exactly at the claim date still yields a zero
            // interval.
            if (clock.Now() > nextClaimDate)
            {
                yield break;
            }

            // The interval comes from a second clock read, and the manager then filters it against
            // its own now plus the cutoff.
            yield return CreateLocalNotification(nextClaimDate - clock.Now());
        }

        ScheduledNotification CreateLocalNotification(TimeSpan interval)
        {
            String title = GameInstances.LocalizationManager.getText(TID_APP_NAME);
            String message = GameInstances.LocalizationManager.getText(TID_PERIODIC_REWARD_READY);
            JObject payload = CreatePayload(MetricEvents.EVENT_LOCAL_PERIODIC_REWARD_READY);
            return new ScheduledNotification(title, message, 1, null, null, null, null, payload, interval);
        }

        private static JObject CreatePayload(String notificationId)
        {
            JObject payload = new JObject();
            payload.Add("id", notificationId);
            payload.Add("type", "local");

            return payload;
        }
    }
}
