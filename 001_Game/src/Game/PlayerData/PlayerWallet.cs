/*
 * Tracks soft and hard currency read from the "sc" and "hc" JSON keys, raising a per-currency
 * event and then the general Changed event on each update.
 */
using SimpleJSON;

namespace Game.PlayerData
{
    public class PlayerWallet
    {
        public delegate void ChangedEventHandler();

        public event ChangedEventHandler Changed;
        public event ChangedEventHandler SoftCurrencyChanged;
        public event ChangedEventHandler HardCurrencyChanged;

        public int SoftCurrency { get; private set; }
        public int HardCurrency { get; private set; }

        public PlayerWallet(JSONNode data)
        {
            SoftCurrency = data["sc"].AsInt;
            HardCurrency = data["hc"].AsInt;
        }

        public void UpdateSoftCurrency(int delta)
        {
            // A negative delta spends; the amount is added as given.
            SoftCurrency += delta;
            if (SoftCurrencyChanged != null)
                SoftCurrencyChanged();
            if (Changed != null)
                Changed();
        }

        public void UpdateHardCurrency(int delta)
        {
            HardCurrency += delta;
            if (HardCurrencyChanged != null)
                HardCurrencyChanged();
            if (Changed != null)
                Changed();
        }

        public void CopyDataFrom(PlayerWallet other)
        {
            // Routes through the update methods with the difference, so only changed currencies
            // raise events: 100 soft becoming 150 calls UpdateSoftCurrency(50). Changed fires
            // twice if both differ.
            if (other.SoftCurrency != SoftCurrency)
                UpdateSoftCurrency(other.SoftCurrency - SoftCurrency);
            if (other.HardCurrency != HardCurrency)
                UpdateHardCurrency(other.HardCurrency - HardCurrency);
        }

        public void ClearAll()
        {
            // Resets without raising any event.
            SoftCurrency = 0;
            HardCurrency = 0;
        }
    }
}
