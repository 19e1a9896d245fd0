/*
 * Keeps an in-memory list of notification and date pairs: Schedule appends and logs, Scheduled
 * exposes a read-only view, and ClearAndCancelAll empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvotor.Notifications.Domain
{
    public class Notificator
    {
        private readonly List<KeyValuePair<Notification, Date>> scheduled = new List<KeyValuePair<Notification, Date>>();

        public static Notificator New()
        {
            return new Notificator();
        }

        public IList<KeyValuePair<Notification, Date>> Scheduled
        {
            // AsReadOnly wraps the live list, so callers see later schedules but cannot add or
            // remove entries.
            get { return scheduled.AsReadOnly(); }
        }

        public void Schedule(Notification notification, Date date)
        {
            // Duplicates are allowed, so the same notification can be scheduled more than once.
            scheduled.Add(new KeyValuePair<Notification, Date>(notification, date));
            Debug.LogFormat("Local notification \"{0}\" scheduled for {1}", notification.Message, date.Value);
        }

        public void ClearAndCancelAll()
        {
            scheduled.Clear();
        }
    }
}
