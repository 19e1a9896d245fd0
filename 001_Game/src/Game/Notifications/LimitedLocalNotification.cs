/*
 * A ScheduledNotification with an Id and a daily cap. NotificationsManager builds its PlayerPrefs
 * counter keys from the Id and stops scheduling it once MaxTimesPerDay is reached that day.
 */
using Garvotor.Utils;
using Garvotor.Notifications.Domain;
using Newtonsoft.Json.Linq;
using System;

namespace Game.Notifications
{
    public class LimitedLocalNotification : ScheduledNotification
    {
        public int MaxTimesPerDay { get; private set; }
        public string Id { get; private set; }

        public LimitedLocalNotification(string title, string message, int badgeNumber, JObject payload, string id, int maxTimesPerDay, TimeSpan fireDate)
           : base(title, message, badgeNumber, null, null, null, null, payload, fireDate)
        {
            Id = id;
            MaxTimesPerDay = maxTimesPerDay;
        }
    }
}
