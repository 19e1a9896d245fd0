/*
 * Describes one store purchase and records in persistent game storage whether it has been claimed,
 * keyed by its transaction id.
 */
using Game.Shop.Markets;
using Game.Utils;

namespace Game.Shop.Transactions
{
    public class Transaction
    {
        public Transaction(Market market, string transactionId, string productId, Receipt receipt)
        {
            Market = market;
            TransactionId = transactionId;
            ProductId = productId;
            Receipt = receipt;
        }

        private string ClaimedKey
        {
            // The key is "claimed." plus the transaction id, so every Transaction object with the
            // same id shares one claim state.
            get { return "claimed." + TransactionId; }
        }

        public bool Claimed
        {
            // The transaction counts as claimed only when the stored int is exactly 1.
            get { return GameInstances.storage.GetInt(ClaimedKey) == 1; }
            set
            {
                // The setter writes the flag and saves storage at once rather than waiting for a
                // later save.
                GameInstances.storage.SetInt(ClaimedKey, 1);
                GameInstances.storage.Save();
            }
        }

        public Market Market { get; private set; }
        public string TransactionId { get; private set; }
        public string ProductId { get; private set; }
        public Receipt Receipt { get; private set; }
    }
}
