/*
 * Rebuilds hypercube state from stored details and the current time. Create credits one try for
 * every whole loading period that has passed since the refill start, stops at MaxTries, and clears
 * the start time once the cap is reached. StartChallenge spends a try and returns a new instance
 * instead of changing this one, and Status hands the result to callers as a HypercubeStatus.
 */
using System;
using Assets.Scripts.Game.Hypercube.Details;
using Newtonsoft.Json;

namespace Assets.Scripts.Game.Hypercube
{
    class Hypercube
    {
        private readonly HypercubeDefinition _definition;

        private Hypercube(int tries, DateTime? startLoadingDate, HypercubeDefinition definition)
        {
            Tries = tries;
            StartLoadingDate = startLoadingDate;
            _definition = definition;
        }

        public int Tries { get; private set; }

        public DateTime? StartLoadingDate { get; set; }

        public static Hypercube Create(HypercubeDetails details, HypercubeDefinition definition,
            DateTime now)
        {
            var tries = details.tries;
            // With no stored start time, a refill begins now, unless the count is already at the
            // cap.
            DateTime? startLoadingDate = details.startLoadingDate ?? now;
            var loadingTime = TimeSpan.FromSeconds(definition.LoadingTime);
            // Example with MaxTries 5 and LoadingTime 1620: 2 tries with a start 4000 s ago become
            // 4 tries, and the start moves forward 3240 s, leaving 760 s elapsed toward the next
            // try.
            while(!HasMaxTries(definition, tries) && (now - startLoadingDate) >= loadingTime)
            {
                tries++;
                startLoadingDate = startLoadingDate + loadingTime;
            }
            if (HasMaxTries(definition, tries))
            {
                startLoadingDate = null;
            }

            return new Hypercube(tries, startLoadingDate, definition);
        }

        private static bool HasMaxTries(HypercubeDefinition definition, int tries)
        {
            return tries >= definition.MaxTries;
        }

        public Hypercube StartChallenge(DateTime now)
        {
            if (Tries == 0)
            {
                throw new Exception("Hypercube does not have tries");
            }

            var startLoadingDate = GetStartLoadingDate(now);
            return new Hypercube(Tries - 1, startLoadingDate, _definition);
        }

        /// <summary>
        /// If the count is still above the cap after the spend, nothing refills, so the result is
        /// null. Otherwise it keeps the running refill or starts one now, so spending from 5 of 5
        /// starts loading at now.
        /// </summary>
        private DateTime? GetStartLoadingDate(DateTime now)
        {
            if (Tries > _definition.MaxTries)
            {
                return null;
            }

            return StartLoadingDate ?? now;
        }

        public HypercubeStatus Status()
        {
            return new HypercubeStatus(Tries, StartLoadingDate, _definition);
        }
    }
}
