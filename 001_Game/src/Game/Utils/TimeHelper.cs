/*
 * UTC time utilities: Unix-millisecond timestamps, ISO-style formatting, and a server clock kept
 * as an offset from the device's UTC time.
 */
using System;
using System.Globalization;

namespace Game.Utils
{
    public static class TimeHelper
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Shared static state: setting ServerTime stores only its difference from DateTime.UtcNow,
        /// so server time then advances with the device clock.
        /// </summary>
        private static TimeSpan serverOffset = TimeSpan.Zero;

        public static DateTime ServerTime
        {
            get { return DateTime.UtcNow + serverOffset; }
            // If the server reports 12:00:05 while the device reads 12:00:00 UTC, the offset
            // becomes +5 s and every later read adds it.
            set { serverOffset = ToUtc(value) - DateTime.UtcNow; }
        }

        public static void Reset()
        {
            serverOffset = TimeSpan.Zero;
        }

        public static DateTime GetDateTime(long timestamp)
        {
            return Epoch.AddMilliseconds(timestamp);
        }

        public static long GetTimestamp(DateTime date)
        {
            return (long)(ToUtc(date) - Epoch).TotalMilliseconds;
        }

        public static TimeSpan GetZoneOffset()
        {
            return TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
        }

        public static string ToString(DateTime date)
        {
            return ToUtc(date).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }

        private static DateTime ToUtc(DateTime date)
        {
            // Unspecified kinds are relabelled as UTC without shifting the clock value, while
            // Local values are actually converted.
            return date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : DateTime.SpecifyKind(date, DateTimeKind.Utc);
        }
    }
}
