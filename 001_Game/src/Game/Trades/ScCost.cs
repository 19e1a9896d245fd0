/*
 * A soft-currency price that is affordable while the wallet holds at least Amount; applying it
 * subtracts Amount.
 */
using Game.Facades;

namespace Game.Trades
{
	public class ScCost : Cost
	{
		public int Amount { get; private set; }

		public ScCost(int amount)
		{
			Amount = amount;
		}

		public override bool CanAfford()
		{
			return WalletFacade.Instance.GetSoftCurrency() >= Amount;
		}

		protected override void ApplyOnce()
		{
			WalletFacade.Instance.UpdateSoftCurrency(-Amount);
		}
	}
}
