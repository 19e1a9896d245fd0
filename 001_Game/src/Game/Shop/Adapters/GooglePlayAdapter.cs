/*
 * Splits a Google Play purchase payload, which is JSON, into the inner "json" data and its
 * "signature" to build a Receipt.
 */
using Game.Shop.Markets;
using Game.Shop.Transactions;
using SimpleJSON;

namespace Game.Shop.Adapters
{
    public class GooglePlayAdapter : IStoreAdapter
    {
        public Market Market => Markets.Market.GoogleStore;

        public Receipt Parse(string payload)
        {
            var json = JSON.Parse(payload);
            var rawData = json["json"].Value;
            var signature = json["signature"].Value;
            // The whole parsed node is kept alongside the extracted data and signature.
            return new Receipt(json, rawData, signature);
        }
    }
}
