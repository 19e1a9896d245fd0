/*
 * Wraps the player's wallet, taken from the player singleton when the facade is created, and
 * forwards reads, balance changes and event subscriptions to it. Currency changes pass through as
 * deltas that the wallet itself applies. Listeners added here stay on that wallet until they are
 * removed.
 */
using Game.PlayerData;
using UnityEngine;

namespace Game.Facades
{
    public class WalletFacade : AbstractFacade<WalletFacade>
    {
        /// <summary>
        /// Captured once, so this keeps pointing at the wallet the player had when the facade was
        /// built.
        /// </summary>
        private PlayerWallet wallet = Player.Instance.Wallet;

        public PlayerWallet GetWallet()
        {
            return this.wallet;
        }

        public int GetSoftCurrency()
        {
            return this.wallet.SoftCurrency;
        }

        public int GetHardCurrency()
        {
            return this.wallet.HardCurrency;
        }

        /// <summary>
        /// The delta is handed to the wallet as is; this method performs no range or balance check
        /// of its own.
        /// </summary>
        public void UpdateSoftCurrency(int delta)
        {
            this.wallet.UpdateSoftCurrency(delta);
        }

        public void UpdateHardCurrency(int delta)
        {
            this.wallet.UpdateHardCurrency(delta);
        }

        public void AddWalletChangedListener(PlayerWallet.ChangedEventHandler onWalletChanged)
        {
            this.wallet.Changed += onWalletChanged;
        }

        public void AddHardCurrencyChangedListener(PlayerWallet.ChangedEventHandler onHardCurrencyChanged)
        {
            this.wallet.HardCurrencyChanged += onHardCurrencyChanged;
        }

        public void AddSoftCurrencyChangedListener(PlayerWallet.ChangedEventHandler onSoftCurrencyChanged)
        {
            this.wallet.SoftCurrencyChanged += onSoftCurrencyChanged;
        }

        public void RemoveHardCurrencyChangedListener(PlayerWallet.ChangedEventHandler onHardCurrencyChanged)
        {
            this.wallet.HardCurrencyChanged -= onHardCurrencyChanged;
        }

        public void RemoveSoftCurrencyChangedListener(PlayerWallet.ChangedEventHandler onSoftCurrencyChanged)
        {
            this.wallet.SoftCurrencyChanged -= onSoftCurrencyChanged;
        }
    }
}
