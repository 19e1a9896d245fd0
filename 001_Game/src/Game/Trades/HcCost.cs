/*
 * A hard-currency price that is affordable while the wallet holds at least Amount; applying it
 * subtracts Amount.
 */
using Game.Facades;

namespace Game.Trades
{
	public class HcCost : Cost
	{
		public int Amount { get; private set; }

		public HcCost(int amount)
		{
			Amount = amount;
		}

		public override bool CanAfford()
		{
			return WalletFacade.Instance.GetHardCurrency() >= Amount;
		}

		protected override void ApplyOnce()
		{
			WalletFacade.Instance.UpdateHardCurrency(-Amount);
		}
	}
}
