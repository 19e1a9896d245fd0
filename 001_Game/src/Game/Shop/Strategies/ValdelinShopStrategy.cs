/*
 * Sells Valdelin store products for the hard currency in the player's wallet, with no external
 * market involved. Initialization keeps only the products whose market is this store and gives
 * each one a localized cost, which is the whole-number part of its value. Fetching a product
 * returns it unchanged. A purchase first checks the wallet balance. If the player can afford it,
 * the purchase builds a transaction whose receipt is a small JSON payload holding an id and the
 * server time; otherwise it shows a popup and fails the result once that popup's callback runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Facades;
using Game.Shop.Events;
using Game.Shop.Markets;
using Game.Shop.Products;
using Game.Shop.Transactions;
using Game.UI;
using Game.Utils;
using SimpleJSON;

namespace Game.Shop.Strategies
{
    public class ValdelinShopStrategy : IShopStrategy
    {
        public event EventHandler<PendingPurchaseEventArgs> pendingPurchase;

        private WalletFacade WalletFacade
        {
            get { return AbstractFacade<WalletFacade>.Instance; }
        }

        public bool Supports(Market market)
        {
            return market == Market.ValdelinStore;
        }

        protected PlayerFacade PlayerFacade
        {
            get { return AbstractFacade<PlayerFacade>.Instance; }
        }

        public AsyncResult<List<ShopProduct>> InitProducts(List<ShopProduct> products)
        {
            // ToList runs the lazy filter immediately, so the returned list is complete before the
            // caller sees it.
            return new AsyncResult<List<ShopProduct>>(SetupProducts(products).ToList());
        }

        private IEnumerable<ShopProduct> SetupProducts(List<ShopProduct> products)
        {
            foreach (var product in products)
            {
                if (Supports(product.Market))
                {
                    // The localized text is the value truncated toward zero, so a cost of 12.9
                    // shows as "12". decimal.ToInt32 throws if the value falls outside the int
                    // range.
                    product.LocalizedCost = new ProductCost(product.Cost.Currency, product.Cost.Value,
                        decimal.ToInt32(product.Cost.Value).ToString());
                    yield return product;
                }
            }
        }

        public AsyncResult<ShopProduct> FetchProduct(ShopProduct product)
        {
            return new AsyncResult<ShopProduct>(product);
        }

        public AsyncResult<Transaction> Purchase(ShopProduct product)
        {
            // A null cost counts as unaffordable and takes the popup path.
            if (CanAfford(product.Cost))
            {
                var transactionId = GenerateTransactionId();
                var productId = product.PurchaseId;
                var json = new JSONClass();
                json["transactionId"] = new JSONData(transactionId);
                // The purchase time comes from server time, while the transaction id uses the
                // device's UTC clock.
                json["purchaseTime"] = new JSONData(TimeHelper.GetTimestamp(TimeHelper.ServerTime));
                var payload = json.ToString();

                // The same JSON text is passed as both the receipt payload and the receipt data.
                var receipt = new Receipt(payload, payload);

                return new AsyncResult<Transaction>(new Transaction(Market.ValdelinStore, transactionId, productId,
                    receipt));
            }
            else
            {
                var result = new AsyncResult<Transaction>();

                var key = "NO_GEMS";
                // The result stays pending until the popup callback runs. The callback ignores its
                // result argument and always fails the purchase with a cancel error.
                MessagePopup.Show(key, key, (popup, res) => { result.SetError("cancel", "Cannot afford product"); });

                return result;
            }
        }

        private bool CanAfford(ProductCost cost)
        {
            if (cost == null)
            {
                return false;
            }

            // The product is affordable when the hard-currency balance is at least the cost: a
            // balance of 50 covers a cost of 50 but not 51.
            return WalletFacade.GetHardCurrency() >= cost.Value;
        }

        private string GenerateTransactionId()
        {
            // The id is "V-", the user id, "-", and the UTC timestamp in uppercase hex. For user
            // 42 at timestamp 255 this gives "V-42-FF".
            return "V-" + PlayerFacade.GetUserId() + "-" +
                   TimeHelper.GetTimestamp(DateTime.UtcNow).ToString("X");
        }

        public void Confirm(Transaction transaction)
        {
        }
    }
}
