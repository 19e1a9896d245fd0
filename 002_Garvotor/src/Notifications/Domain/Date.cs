/*
 * Wraps a DateTime taken as an offset from the local current time, and FromCustom is the only way
 * to create one.
 */
using System;

namespace Garvotor.Notifications.Domain
{
    public class Date
    {
        public DateTime Value { get; private set; }

        private Date(DateTime value)
        {
            Value = value;
        }

        public static Date FromCustom(TimeSpan fromNow)
        {
            return new Date(DateTime.Now + fromNow);
        }
    }
}
