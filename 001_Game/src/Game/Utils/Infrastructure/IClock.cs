/*
 * Time source abstraction, so wall-clock time, timestamp conversion and fixed time can be
 * substituted.
 */
using System;

namespace Game.Utils.Infrastructure
{
    public interface IClock
    {
        DateTime Now();
        DateTime GetDateTime(long timestamp);
        float FixedTime();
    }
}
