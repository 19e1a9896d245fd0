/*
 * IClock backed by DateTime.Now, Unity's Time.fixedTime and TimeHelper.
 */
using System;
using UnityEngine;

namespace Game.Utils.Infrastructure
{
    public class SystemClock : IClock
    {
        public DateTime Now()
        {
            return DateTime.Now;
        }

        public DateTime GetDateTime(long timestamp)
        {
            // TimeHelper builds a UTC DateTime from epoch milliseconds, which is converted to
            // local time here.
            return TimeHelper.GetDateTime(timestamp).ToLocalTime();
        }

        public float FixedTime()
        {
            return Time.fixedTime;
        }
    }
}
