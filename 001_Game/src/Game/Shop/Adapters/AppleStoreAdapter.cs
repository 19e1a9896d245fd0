/*
 * Wraps an Apple store payload in a Receipt unchanged, using the raw string both as payload and
 * identifier.
 */
using Game.Shop.Markets;
using Game.Shop.Transactions;
using SimpleJSON;

namespace Game.Shop.Adapters
{
    public class AppleStoreAdapter : IStoreAdapter
    {
        public Market Market => Markets.Market.AppleStore;

        public Receipt Parse(string payload)
        {
            return new Receipt(payload, payload, null);
        }
    }
}
