/*
 * Builds local notifications about the hypercube's loading tries, only for players who finished
 * the tutorial. It subscribes to the service's ChallengeStarted event, immediately or after player
 * initialization, and raises notificationChanged on each start so the manager reschedules.
 * GetNotifications checks the current HypercubeStatus. It yields a single reminder when the
 * hypercube is full or tries exceed the limit, and otherwise up to two: one for a ready try and
 * one for when the hypercube becomes full.
 */
using Garvotor.Utils;
using Game.Facades;
using Game.Localization;
using Game.PlayerData;
using Game.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Game.Metrics;
using Assets.Scripts.Game.Hypercube;

namespace Game.Notifications.Providers
{
    public class LimitedHypercubeNotificationProvider : ILocalNotificationProvider
    {
        /// <summary>
        /// When the next try is this many seconds away or less, the try reminder targets the try
        /// after it instead.
        /// </summary>
        private const int MIN_SECONDS_TO_NOTIFY = 300;
        /// <summary>
        /// At exactly this many tries with the next try close, only the full reminder is yielded.
        /// Above this count, no try reminder is yielded at all.
        /// </summary>
        private const int MAX_TRIES_TO_NOTIFY = 3;

        private const string TID_APP_NAME = "TID_weldaza_app_name";
        private const string TID_LOCAL_READY_HIPERCUBE = "TID_noti_hipercube_ready";
        private const string TID_LOCAL_FIRST_HIPERCUBE = "TID_noti_hipercube_first";
        private const string TID_LOCAL_FULL_HIPERCUBE = "TID_noti_hipercube_full";

        public LimitedHypercubeNotificationProvider()
        {
            if (Player.Instance.IsInitialized)
            {
                AttachLimiedHypercubeChangedEvents();
            } else
            {
                Player.Instance.PlayerInitialized += OnPlayerInitialized;
            }
        }

        public event EventHandler<EventArgs> notificationChanged;

        void AttachLimiedHypercubeChangedEvents()
        {
            GameInstances.hypercubeService.ChallengeStarted += OnChallengeStarted;
        }

        void OnChallengeStarted(object sender, EventArgs eventArgs)
        {
            NotificationChanged();
        }

        void NotificationChanged()
        {
            if (notificationChanged != null)
            {
                notificationChanged(this, EventArgs.Empty);
            }
        }

        void OnPlayerInitialized(object sender, EventArgs args)
        {
            AttachLimiedHypercubeChangedEvents();
            Player.Instance.PlayerInitialized -= OnPlayerInitialized;
        }

        public IEnumerable<ScheduledNotification> GetNotifications()
        {
            if (!AbstractFacade<PlayerFacade>.Instance.HasCompletedTutorial()){
                yield break;
            }
                      
            HypercubeStatus hypercubeStatus = GameInstances.hypercubeService.Get();
            // When already full, the only notification fires five minutes out.
            if (hypercubeStatus.IsFull())
            {
                yield return NotifyHypercubeWasFull();
            } else
            {
                int hypercubeTries = hypercubeStatus.Tries;
                if (hypercubeTries <= MAX_TRIES_TO_NOTIFY)
                {
                    // Remaining time is measured against TimeHelper.ServerTime, while the manager
                    // adds the interval to the device's DateTime.Now.
                    int secondsToNextTry = hypercubeStatus.GetRemainingLoadingTime(TimeHelper.ServerTime);
                
                    if (secondsToNextTry <= MIN_SECONDS_TO_NOTIFY)
                    {
                        if (hypercubeTries == MAX_TRIES_TO_NOTIFY)
                        {
                            yield return NotifyWhenHypercubeIsFull();
                            // Ends the sequence so the trailing full reminder is not yielded a
                            // second time.
                            yield break;
                        } else { 
                            // Example: next try in 120 seconds with a 600-second loading time
                            // gives a notification in 720 seconds.
                            yield return NotifyOmittingOneTry(secondsToNextTry, hypercubeStatus.GetLoadingTime());
                        }
                    }
                    else
                    {
                        yield return NotifyWhenNextTryIsLoaded(secondsToNextTry);
                    }
                }
                // Reached for every non-full status except the early exit above, so the full
                // reminder follows any try reminder.
                yield return NotifyWhenHypercubeIsFull();
            }
        }

        ScheduledNotification NotifyHypercubeWasFull()
        {
            return CreateLocalNotification(TimeSpan.FromMinutes(5), MetricEvents.EVENT_HYPERCUBE_WAS_FULL, TID_LOCAL_FULL_HIPERCUBE);
        }

        ScheduledNotification NotifyOmittingOneTry(int secondsToNextTry, float oneTryLoadingTime)
        {
            float secondsToNextReadyTry = secondsToNextTry + oneTryLoadingTime;
            return CreateLocalNotification(TimeSpan.FromSeconds(secondsToNextReadyTry), MetricEvents.EVENT_FIRST_HYPERCUBE_READY, TID_LOCAL_FIRST_HIPERCUBE);
        }

        ScheduledNotification NotifyWhenNextTryIsLoaded(int secondsToNextTry)
        {
            return CreateLocalNotification(TimeSpan.FromSeconds(secondsToNextTry), MetricEvents.EVENT_FIRST_HYPERCUBE_READY, TID_LOCAL_FIRST_HIPERCUBE);
        }

        ScheduledNotification NotifyWhenHypercubeIsFull()
        {
            float secondsToFull = GameInstances.hypercubeService.RemainingTimeToFull();
            return CreateLocalNotification(TimeSpan.FromSeconds(secondsToFull), MetricEvents.EVENT_LOCAL_HYPERCUBE_READY, TID_LOCAL_READY_HIPERCUBE);
        }

        /// <summary>
        /// The title always uses the app name key. messageTid picks the body text, and
        /// notificationId becomes the payload id.
        /// </summary>
        ScheduledNotification CreateLocalNotification(TimeSpan interval, string notificationId, string messageTid)
        {
            String title = GameLocalizationManager.Instance.getText(TID_APP_NAME);
            String message = GameLocalizationManager.Instance.getText(messageTid);
            JObject payload = CreatePayload(notificationId);
            return new ScheduledNotification(title, message, 1, null, null, null, null, payload, interval);
        }

        private static JObject CreatePayload(String notificationId)
        {
            JObject payload = new JObject();
            payload.Add("id", notificationId);
            payload.Add("type", "local");

            return payload;
        }

        private Garvotor.Notifications.Domain.Notification GetNotification(string title, string message, JObject payload)
        {
            return Garvotor.Notifications.Domain.NotificationBuilder.New()
                .WithBadgeNumber(1)
                .WithTitle(title)
                .WithMesage(message)
                .WithPayload(payload)
                .Build();
        }
    }
}
