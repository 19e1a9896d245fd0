/*
 * Reads the stored details and rebuilds a Hypercube at the clock's current time, so elapsed
 * refills are applied on every read. It writes the changed details back after a try is spent or
 * added. ChallengeStarted listeners are told after each successful spend has been stored.
 */
using System;
using Assets.Scripts.Game.Hypercube.Details;
using Garvotor.Utils;
using Game.Metrics;
using Game.Utils.Infrastructure;

namespace Assets.Scripts.Game.Hypercube
{
    public class HypercubeService
    {
        private const int FIRST_TRIES_BONUS = 2;

        private readonly HypercubeDefinition _hypercubeDefinition;
        private readonly IClock _clock;
        private readonly HypercubeStorage _storage;

        public HypercubeService(HypercubeDefinition hypercubeDefinition, IClock clock, HypercubeStorage storage)
        {
            _hypercubeDefinition = hypercubeDefinition;
            _clock = clock;
            _storage = storage;
        }

        public event EventHandler<EventArgs> ChallengeStarted;

        public HypercubeStatus Get()
        {
            return GetFromDetails().Status();
        }

        public HypercubeStatus StartChallenge()
        {
            // Hypercube throws when no tries are left, so in that case nothing is stored, sent or
            // raised.
            var hypercube = GetFromDetails().StartChallenge(_clock.Now());
            if (hypercube.Tries == 0)
            {
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NO_MORE_HYPERCUBE);
            }
            _storage.Put(new HypercubeDetails(hypercube.Tries, hypercube.StartLoadingDate));
            if (ChallengeStarted != null)
            {
                ChallengeStarted(this, EventArgs.Empty);
            }
            return hypercube.Status();
        }

        public void AddTry()
        {
            var hypercube = GetFromDetails();
            // Adds on top of the refilled count and keeps the refill start, so the count may go
            // past MaxTries. The next rebuild then clears the start time.
            _storage.Put(new HypercubeDetails(hypercube.Tries + 1, hypercube.StartLoadingDate));
        }

        private Hypercube GetFromDetails()
        {
            var details = _storage.Get();
            if (details == null)
            {
                // With no saved data the player starts above the cap, for example 5 + 2 = 7 tries
                // with the default definition, and no refill is running.
                details = new HypercubeDetails(_hypercubeDefinition.MaxTries + FIRST_TRIES_BONUS, null);
            }

            return Hypercube.Create(details, _hypercubeDefinition, _clock.Now());
        }

        public float RemainingTimeToFull()
        {
            return Get().RemainingTimeToFull(_clock.Now());
        }
    }
}
