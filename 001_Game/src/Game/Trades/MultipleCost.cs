/*
 * Combines several costs. It is affordable only when every part is, it is applied by applying each
 * part, and Get returns the first part of the requested type.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game.Trades
{
	public class MultipleCost : Cost
	{
		public List<Cost> Costs { get; private set; }

		public MultipleCost(List<Cost> costs)
		{
			Costs = costs;
		}

		public override bool CanAfford()
		{
			return Costs.TrueForAll(cost => cost.CanAfford());
		}

		protected override void ApplyOnce()
		{
			Costs.ForEach(cost => cost.Apply());
		}

		public override T Get<T>()
		{
			return Costs.Select(cost => cost.Get<T>()).FirstOrDefault(cost => cost != null);
		}
	}
}
