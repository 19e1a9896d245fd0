/*
 * Immutable holder for the placement and mediator sequences that AdsService searches on every
 * lookup.
 */
using System.Collections.Generic;

namespace Garvotor.Ads.Framework
{
	public class Config
	{
		public Config(IEnumerable<Placement> placements, IEnumerable<Mediator> mediators)
		{
			Placements = placements;
			Mediators = mediators;
		}

		public IEnumerable<Mediator> Mediators { get; private set; }

		public IEnumerable<Placement> Placements { get; private set; }
	}
}
