/*
 * Turns an Amazon purchase payload into a Receipt by parsing it as JSON and taking its "receiptId"
 * as the identifier.
 */
using Game.Shop.Markets;
using Game.Shop.Transactions;
using SimpleJSON;

namespace Game.Shop.Adapters
{
    public class AmazonAppsAdapter : IStoreAdapter
    {
        public Market Market => Markets.Market.AmazonStore;

        public Receipt Parse(string payload)
        {
            var json = JSON.Parse(payload);
            var id = json["receiptId"].Value;
            // Passes the parsed node, the receipt id and a null third argument, where the Google
            // adapter passes a signature.
            return new Receipt(json, id, null);
        }
    }
}
