/*
 * Result of a reward claim: the time the next claim opens and the effects that were granted. Both
 * fields are assigned once.
 */
using System;
using System.Collections.Generic;
using Game.Api.Effects;

namespace Game.PeriodicReward.Domain
{
	public class PeriodicReward
    {
        public readonly DateTime NextClaim;
        public readonly List<IEffect> Effects;

        public PeriodicReward(DateTime nextClaim, List<IEffect> effects)
        {
            NextClaim = nextClaim;
            Effects = effects;
        }
    }
}
