/*
 * Effect that takes a fixed amount of hard currency from the wallet by passing the negated
 * quantity to WalletFacade.
 */
using Game.Facades;

namespace Game.Api.Effects
{
    public class RemoveHardCurrency : Effect
    {
        public RemoveHardCurrency(int quantity)
        {
            Quantity = quantity;
        }

        public int Quantity { get; private set; }

        protected override void ApplyOnce()
        {
            // For a Quantity of 50 the wallet receives -50.
            AbstractFacade<WalletFacade>.Instance.UpdateHardCurrency(-Quantity);
        }
    }
}
