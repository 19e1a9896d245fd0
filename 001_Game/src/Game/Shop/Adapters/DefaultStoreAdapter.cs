/*
 * Fallback adapter that wraps the payload unchanged and reports whichever market the purchasing
 * module resolves to.
 */
using Game.Shop.Markets;
using Game.Shop.Transactions;
using SimpleJSON;

namespace Game.Shop.Adapters
{
    public class DefaultStoreAdapter : IStoreAdapter
    {
        /// <summary>
        /// Evaluated on every access, so it follows MarketSettings.NativeMarket.
        /// </summary>
        public Market Market => MarketSettings.NativeMarket;

        public Receipt Parse(string payload)
        {
            return new Receipt(payload, payload, null);
        }
    }
}
