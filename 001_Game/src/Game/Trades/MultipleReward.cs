/*
 * Groups rewards so that applying it applies each one in list order. Get returns the first part
 * that is of the requested type.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game.Trades
{
	public class MultipleReward : Reward
	{
		public List<Reward> Rewards { get; private set; }

		public MultipleReward(List<Reward> rewards)
		{
			Rewards = rewards;
		}

		public override void Apply()
		{         
			Rewards.ForEach(reward => reward.Apply());
		}

		protected internal override T Get<T>()
		{
			return Rewards.Select(reward => reward.Get<T>()).FirstOrDefault(reward => reward != null);
		}
	}
}
