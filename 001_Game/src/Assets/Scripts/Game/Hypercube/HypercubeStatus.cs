/*
 * Snapshot of the try count and refill start, used for display queries. Times are counted in whole
 * seconds from the definition's LoadingTime.
 */
using System;

namespace Assets.Scripts.Game.Hypercube
{
    public class HypercubeStatus
    {
        private readonly HypercubeDefinition _definition;

        public HypercubeStatus(int tries, DateTime? startLoadingDate, HypercubeDefinition definition)
        {
            Tries = tries;
            StartLoadingDate = startLoadingDate;
            _definition = definition;
        }

        public int Tries { get; private set; }

        public DateTime? StartLoadingDate { get; set; }

        public bool IsLoading
        {
            get { return StartLoadingDate.HasValue; }
        }

        public int GetRemainingLoadingTime(DateTime now)
        {
            if (!IsLoading)
            {
                return 0;
            }
            var remainingTime = StartLoadingDate.Value + TimeSpan.FromSeconds(_definition.LoadingTime) - now;
            // Rounds up and floors at zero, so a start 760 s ago with LoadingTime 1620 gives 860.
            return Math.Max((int) Math.Ceiling(remainingTime.TotalSeconds), 0);
        }

        public bool HasTries()
        {
            return Tries > 0;
        }

        public bool IsFull()
        {
            return Tries >= _definition.MaxTries;
        }

        public int RemainingTimeToFull(DateTime now)
        {
            // The current try's remainder plus one full period for each further try still missing
            // below MaxTries. For example, 2 of 5 with 860 s left gives 860 + 1620 × 2 = 4100.
            return GetRemainingLoadingTime(now) + _definition.LoadingTime * Math.Max(0, _definition.MaxTries - Tries - 1);
        }

        public float GetLoadingTime()
        {
            return _definition.LoadingTime;
        }
    }
}
