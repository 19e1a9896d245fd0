/*
 * Adds Amount to soft currency on every Apply call, with no once-only guard.
 */
using Game.Facades;

namespace Game.Trades
{
	public class ScReward : Reward
	{
		public int Amount { get; private set; }

		public ScReward(int amount)
		{
			Amount = amount;
		}

		public override void Apply()
		{
            WalletFacade.Instance.UpdateSoftCurrency(Amount);
		}
	}
}
