/*
 * Immutable offer to extend a time limit: the extra time, its cost and an ads flag.
 * TimeLimitRule.CreateExtension builds it from JSON.
 */
using System;
using Game.Trades;

namespace Game.Logic.Gameplay.GameRules
{
    public class TimeExtension
    {
        public TimeExtension(TimeSpan time, Cost cost, bool ads)
        {
            Time = time;
            Cost = cost;
            Ads = ads;
        }

        public TimeSpan Time { get; private set; }
        public Cost Cost { get; private set; }
        public bool Ads { get; private set; }
    }
}
