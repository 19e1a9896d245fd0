/*
 * Supplies at most one local notification for the daily reward. The constructor attaches the
 * board's claimed listener either immediately or once the player initializes, then drops the
 * one-time subscription. Each claim raises notificationChanged so the manager reschedules.
 * GetNotifications reads the board's next ready date and, when that date falls in a window around
 * now, schedules the reminder 13 hours after it.
 */
using System;
using Newtonsoft.Json.Linq;
using Game.DailyReward.Action;
using Game.Utils;
using Game.PlayerData;
using System.Collections.Generic;
using Game.Utils.Infrastructure;
using Game.Metrics;

namespace Game.Notifications.Providers
{
    public class DailyRewardNotificationProvider : ILocalNotificationProvider
    {
        private const string TID_APP_NAME = "TID_weldaza_app_name";
        private const string TID_REWARD_READY = "TID_noti_reward";

        public DailyRewardNotificationProvider()
        {
            if (Player.Instance.IsInitialized)
            {
                AttachDailyRewardChangedEvents();
            }
            else
            {
                Player.Instance.PlayerInitialized += OnPlayerInitialized;
            }
        }

        public event EventHandler<EventArgs> notificationChanged;

        void OnPlayerInitialized(object sender, EventArgs args)
        {
            AttachDailyRewardChangedEvents();
            Player.Instance.PlayerInitialized -= OnPlayerInitialized;
        }

        void NotificationChanged()
        {
            if (notificationChanged != null)
            {
                notificationChanged(this, EventArgs.Empty);
            }
        }

        void AttachDailyRewardChangedEvents()
        {
            DailyRewardBoard dailyRewardBoard = GameInstances.dailyRewardBoards.Find();
            // Without a board, no claimed listener is attached and this class does not try again.
            if (dailyRewardBoard == null)
            {
                return;
            }
            dailyRewardBoard.AddOnDailyRewardClaimedListener(NotificationChanged);
        }

        public IEnumerable<ScheduledNotification> GetNotifications()
        {
            DailyRewardBoard dailyRewardBoard = GameInstances.dailyRewardBoards.Find();
            if (dailyRewardBoard == null)
            {
                yield break;
            }
            
            if (dailyRewardBoard.IsEmpty())
            {
                yield break;
            }

            DateTime readyDateTime = dailyRewardBoard.GetRewardNextReadyDate();
            DateTime now = new SystemClock().Now();
            TimeSpan remainingTimeToReady = readyDateTime - now;


            // The window covers a reward ready within the next 24 hours, or one that became ready
            // less than 13 hours ago, so ready plus 13 hours is still in the future. Example:
            // ready 5 hours ago gives an 8-hour interval; ready 20 hours ahead gives 33 hours.
            if (remainingTimeToReady.TotalHours <= 24 && remainingTimeToReady.TotalHours > -13)
            {
                var scheduledTime = readyDateTime + TimeSpan.FromHours(13);
                yield return CreateLocalNotification(scheduledTime - now);
            }
            
        }

        ScheduledNotification CreateLocalNotification(TimeSpan interval)
        {
            String title = GameInstances.LocalizationManager.getText(TID_APP_NAME);
            String message = GameInstances.LocalizationManager.getText(TID_REWARD_READY);
            JObject payload = CreatePayload(MetricEvents.EVENT_LOCAL_DAILY_REWARD_READY);
            // Uses badge number 1. The payload id is the metric event name and its type is local.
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
