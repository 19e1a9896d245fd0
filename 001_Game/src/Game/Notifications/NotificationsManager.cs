/*
 * Schedules the game's local notifications and records when they fire. Initialize creates the
 * Notificator, registers the device whenever Firebase reports a new token, cancels anything
 * pending and subscribes to each provider's change event. Every reschedule cancels all pending
 * notifications and asks every provider for fresh ones, keeping only those due at or after a
 * cutoff. Pause and quit use the current time as the cutoff, while start, resume and provider
 * changes use now plus GameSettings.PrescheduleTime hours. The earliest candidate fire time is
 * kept in PlayerPrefs so a later resume can report a shown notification.
 */
using Garvotor.Notifications.Domain;
using Garvotor.Utils;
using Game.Facades;
using Game.Metrics;
using Game.Notifications.Providers;
using Game.PlayerData;
using Game.Settings;
using Game.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Notifications
{
    public class NotificationsManager : MonoBehaviourSingleton<NotificationsManager>
    {
        private Notificator _notificationService;
        private List<ILocalNotificationProvider> providers;
        private const string NextFireDateKey = "notifications.nextFireDate";
        
        /// <summary>
        /// DateTime.MinValue means no pause has happened yet, so a resume before any pause sends no
        /// open-game event.
        /// </summary>
        private DateTime pauseTime = DateTime.MinValue;

        /// <summary>
        /// Stored as DateTime.ToBinary text. A missing or unparsable value reads as null, and
        /// setting null deletes the key. Every set saves PlayerPrefs immediately.
        /// </summary>
        private DateTime? NextFireDate
        {
            get
            {
                long result;
                if(Int64.TryParse(PlayerPrefs.GetString(NextFireDateKey), out result))
                {
                    return DateTime.FromBinary(result);
                } else
                {
                    return null;
                }
            }
            set
            {
                if (value.HasValue)
                {
                    PlayerPrefs.SetString(NextFireDateKey, value.Value.ToBinary().ToString());
                } else
                {
                    PlayerPrefs.DeleteKey(NextFireDateKey);
                }
                PlayerPrefs.Save();
            }
        }

        protected override void Initialize()
        {
            CreateNotificationService();
            // Registration runs as a coroutine that waits until the player is initialized before
            // sending the server command.
            FirebaseManager.Instance.TokenChanged += token => StartCoroutine(RegisterDevice(token));
            ClearNotifications();
            providers = GetProviders().ToList();
            providers.ForEach(provider =>
            {
                provider.notificationChanged += OnNotificationChanged;
            });
        }

        /// <summary>
        /// Each poke provider gets its day count, which it turns into localized key names and a
        /// TimeSpan of that many days.
        /// </summary>
        IEnumerable<ILocalNotificationProvider> GetProviders()
        {
            yield return new PokeNotificationProvider(1);
            yield return new PokeNotificationProvider(2);
            yield return new PokeNotificationProvider(3);
            yield return new PokeNotificationProvider(7);
            yield return new PokeNotificationProvider(30);
            yield return new LimitedHypercubeNotificationProvider();
            yield return new DailyRewardNotificationProvider();
            yield return new PeriodicRewardNotificarionProvider();
        }

        private void CreateNotificationService()
        {
            _notificationService = Notificator.New();
        }

        IEnumerator RegisterDevice(String token)
        {
            while (!PlayerData.Player.Instance.IsInitialized)
            {
                yield return null;
            }
            GameInstances.commandsManager.RegisterDevice(SystemInfo.deviceUniqueIdentifier, token, null, null);
        }
      
        void OnNotificationChanged(object sender, EventArgs args)
        {
            ResetLongTermNotifications();
        }

        public void ApplicationStarted()
        {
            ResetLongTermNotifications();
        }

        /// <summary>
        /// Resuming sends the open-game event only if a pause was recorded. It then checks launch
        /// metrics against the stored next fire date and reschedules with the pre-schedule cutoff.
        /// </summary>
        void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                pauseTime = DateTime.Now;
                ResetAllNotifications();
            } else
            {
                if (pauseTime != DateTime.MinValue)
                {
                    AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_NAV_OPEN_GAME, MetricsDataGenerator.DataForOpenGame());
                }
                // Must run before ResetLongTermNotifications, because that call overwrites
                // NextFireDate with the newly scheduled set.
                TrackLaunchEvents();
                ResetLongTermNotifications();
            }
        }

        void OnApplicationQuit()
        {
            ResetAllNotifications();
        }

        /// <summary>
        /// Example: with PrescheduleTime 2 at 10:00, only notifications due at 12:00 or later are
        /// scheduled, so none fire during the next two hours of play.
        /// </summary>
        void ResetLongTermNotifications()
        {
            ResetNotifications(DateTime.Now.AddHours(GameSettings.PrescheduleTime));
        }
        void ResetAllNotifications()
        {
            ResetNotifications(DateTime.Now);
        }

        private void ResetNotifications(DateTime fromDate)
        {
            ClearNotifications();
            ScheduleNotifications(fromDate);
        }

        private void ClearNotifications()
        {
            _notificationService.ClearAndCancelAll();
        }

        /// <summary>
        /// Returns before touching NextFireDate, so the value from the last successful run remains.
        /// The caller has already cancelled everything by this point.
        /// </summary>
        private void ScheduleNotifications(DateTime fromDate) {
            if (!Player.Instance.IsInitialized)
            {
                Debug.Log("No local notifications scheduled (player not initialized)");
                return;
            }
            DateTime? nextFireDate = null;
            IEnumerable<ScheduledNotification> notifications = GetLocalNotifications(fromDate);
            foreach(ScheduledNotification notification in notifications){
                ScheduleNotification(notification);
                // The minimum covers every candidate, including ones CanScheduleNotification
                // rejects or whose scheduling throws. With no candidates the result is null, which
                // deletes the key.
                DateTime notificationDate = DateTime.Now + notification.ScheduledInterval;
                if (!nextFireDate.HasValue || nextFireDate.Value > notificationDate)
                {
                    nextFireDate = notificationDate;
                }
            }
            NextFireDate = nextFireDate;
        }

        private void ScheduleNotification(ScheduledNotification notification)
        {
            if (CanScheduleNotification(notification))
            {
                try
                {
                    // Failures are logged and swallowed so the remaining notifications still get
                    // scheduled. By then a limited notification's daily counter has already been
                    // incremented.
                    _notificationService.Schedule(notification, notification.GetDate());
                }
                catch (Exception)
                {
                    Debug.LogWarning(String.Format("Error in local notification scheduling operation: Notification {0}", notification.Message));
                }
            }
        }

        private IEnumerable<ScheduledNotification> GetLocalNotifications(DateTime fromDate)
        {
            var now = DateTime.Now;
            // Intervals are relative to now, and a notification is kept when now plus its interval
            // is at or after fromDate. The query is lazy, so providers are only asked while
            // ScheduleNotifications iterates.
            return providers.SelectMany(provider => provider.GetNotifications()).Where(notification => now + notification.ScheduledInterval >= fromDate);
        }

        /// <summary>
        /// Only LimitedLocalNotification instances are capped. A successful check also records the
        /// scheduling, so call this once per real scheduling attempt.
        /// </summary>
        private bool CanScheduleNotification(Notification notification)
        {
            var canScheduleNotification = true;
            var limitedNotification = (notification as LimitedLocalNotification);
            if (limitedNotification != null)
            {
                int timesToday = GetTodayScheduledTimes(limitedNotification);
                canScheduleNotification = timesToday < limitedNotification.MaxTimesPerDay;
                if (canScheduleNotification)
                {
                    SaveScheduleTime(limitedNotification);
                }
            }
            return canScheduleNotification;
        }

        private void SaveScheduleTime(LimitedLocalNotification notification)
        {
            int timesToday = GetTodayScheduledTimes(notification);
            timesToday++;
            PlayerPrefs.SetInt(GetNotificationTimesTodayKey(notification), timesToday);
            // Stores the notification's fire time rather than the scheduling time, so
            // GetTodayScheduledTimes can tell whether the last counted one is still pending.
            PlayerPrefs.SetString(GetNotificationLastScheduleDateKey(notification), (DateTime.Now + notification.ScheduledInterval).Ticks.ToString());
            Debug.LogFormat("Save schedule for {0} on {1} - times {2}", notification.Id, notification.ScheduledInterval, timesToday);
        }

        /// <summary>
        /// The count resets to 0 when the last saved fire time is on a different day of the year
        /// than today. If that time is still in the future, the pending one is left out, since
        /// ResetNotifications cancels it before scheduling again. Example: a stored count of 2 with
        /// a fire time later today gives 1, so a cap of 2 still allows scheduling.
        /// </summary>
        private int GetTodayScheduledTimes(LimitedLocalNotification notification)
        {
            int timesToday = PlayerPrefs.GetInt(GetNotificationTimesTodayKey(notification), 0);
            DateTime lastScheduleDate = GetLastScheduleDate(notification);
            if (lastScheduleDate.DayOfYear != DateTime.Now.DayOfYear)
            {
                timesToday = 0;
            }
            else if (lastScheduleDate > DateTime.Now)
            {
                timesToday --;
            }
            return timesToday;
        }

        /// <summary>
        /// With no stored value this returns now, which counts as today and not in the future, so
        /// the stored count (0 by default) is used unchanged.
        /// </summary>
        private DateTime GetLastScheduleDate(LimitedLocalNotification notification)
        {
            if(PlayerPrefs.HasKey(GetNotificationLastScheduleDateKey(notification)))
            {
                string datetime = PlayerPrefs.GetString(GetNotificationLastScheduleDateKey(notification));
                return new DateTime(long.Parse(datetime));
            } else
            {
                return DateTime.Now;
            }
        }

        private String GetNotificationTimesTodayKey(LimitedLocalNotification notification)
        {
            return String.Format("{0}{1}", notification.Id, "TimesToday");
        }

        private String GetNotificationLastScheduleDateKey(LimitedLocalNotification notification)
        {
            return String.Format("{0}{1}", notification.Id, "LastScheduledDate");
        }

        /// <summary>
        /// Sends the local-notification-shown event when the app resumes more than
        /// GameSettings.MinResumeTime seconds after pausing and the earliest stored fire time has
        /// passed. With no recorded pause, pauseTime is MinValue and the time check passes.
        /// </summary>
        private void TrackLaunchEvents()
        {
            if (DateTime.Now > pauseTime.AddSeconds(GameSettings.MinResumeTime))
            {
                DateTime? nextFireDate = NextFireDate;
                if (nextFireDate.HasValue && nextFireDate.Value < DateTime.Now)
                {
                    var notificationData = MetricsDataGenerator.DataForNotificationShown("local");
                    AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_NAV_LOCAL_NOTI_SHOWN, notificationData);
                    Debug.Log("Local notification shown");
                }
            }
        }
    }
}
