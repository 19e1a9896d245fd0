/*
 * Adds Amount to hard currency on every Apply call, with no once-only guard.
 */
using Game.Facades;

namespace Game.Trades
{
	public class HcReward : Reward
	{
		public int Amount { get; private set; }

		public HcReward(int amount)
		{
			Amount = amount;
		}

		public override void Apply()
		{
            WalletFacade.Instance.UpdateHardCurrency(Amount);
		}
	}
}
