/*
 * Connects the game's shop to Unity IAP for the native market. InitProducts registers each product
 * as consumable and starts Unity's initialisation; OnInitialized or OnInitializeFailed then
 * settles the oldest queued request, keeping only products the store offers and stamping their
 * local prices. Purchase keeps one awaited result, which ProcessPurchase fills or OnPurchaseFailed
 * fails; a purchase arriving with none awaited goes out through the pendingPurchase event.
 * ProcessPurchase leaves each purchase Pending until Confirm is called with its transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Shop.Adapters;
using Game.Shop.Events;
using Game.Shop.Markets;
using Game.Shop.Products;
using Game.Shop.Strategies;
using Game.Shop.Transactions;
using Game.Utils;
using SimpleJSON;
using UnityEngine.Purchasing;

namespace Game.Shop
{
    public class NativeShopStrategy : IShopStrategy, IStoreListener
    {
        public event EventHandler<PendingPurchaseEventArgs> pendingPurchase;

        /// <summary>
        /// Receipt parsers per store; CreateTransaction picks the one whose Market is the native
        /// market, or a DefaultStoreAdapter when none matches.
        /// </summary>
        private readonly List<IStoreAdapter> _adapters = new List<IStoreAdapter>
        {
            new GooglePlayAdapter(), new AmazonAppsAdapter(), new AppleStoreAdapter()
        };

        private IStoreController _controller;
        /// <summary>
        /// Init requests in call order; each initialisation callback settles the front one, so
        /// callbacks must come back in the order of the InitProducts calls.
        /// </summary>
        private readonly Queue<KeyValuePair<List<ShopProduct>, AsyncResult<List<ShopProduct>>>> _pendingInits = new Queue<KeyValuePair<List<ShopProduct>, AsyncResult<List<ShopProduct>>>>();
        /// <summary>
        /// Only one purchase is tracked at a time; each Purchase call overwrites this field.
        /// </summary>
        private AsyncResult<Transaction> _purchaseResult;

        public bool Supports(Market market)
        {
            // Both must hold: the native market is refused when it isn't Profitable.
            return market.Profitable && market == MarketSettings.NativeMarket;
        }

        public AsyncResult<List<ShopProduct>> InitProducts(List<ShopProduct> products)
        {
            var initResult = new AsyncResult<List<ShopProduct>>();
            _pendingInits.Enqueue(new KeyValuePair<List<ShopProduct>, AsyncResult<List<ShopProduct>>>(products, initResult));
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // Every product is registered as Consumable, whatever it sells.
            products.ForEach(product => builder.AddProduct(product.PurchaseId, ProductType.Consumable));
            UnityPurchasing.Initialize(this, builder);
            return initResult;
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            var init = _pendingInits.Dequeue();
            // Keeps only products SetupProduct accepts, so the result lists those the store has
            // and can sell, with their prices set.
            init.Value.FillData(init.Key.Where(SetupProduct).ToList());
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            _pendingInits.Dequeue().Value.SetError("store.unavailable", error.ToString());
        }

        /// <summary>
        /// Returns false for a product unknown to the store or not available to purchase; otherwise
        /// copies the store's currency code and localized price into LocalizedCost as a side
        /// effect.
        /// </summary>
        private bool SetupProduct(ShopProduct product)
        {
            var storeProduct = _controller.products.WithID(product.PurchaseId);
            if (storeProduct == null || !storeProduct.availableToPurchase)
            {
                return false;
            }
            var metadata = storeProduct.metadata;
            product.LocalizedCost = new ProductCost(metadata.isoCurrencyCode, metadata.localizedPrice, metadata.localizedPriceString);
            return true;
        }

        public AsyncResult<ShopProduct> FetchProduct(ShopProduct product)
        {
            // Before initialisation there is no controller, so the product is reported unavailable
            // instead of being looked up.
            if (_controller == null || !SetupProduct(product))
            {
                return new AsyncResult<ShopProduct>("store.unavailable", "Product " + product.PurchaseId + " is not in the store");
            }
            return new AsyncResult<ShopProduct>(product);
        }

        public AsyncResult<Transaction> Purchase(ShopProduct product)
        {
            if (_controller == null)
            {
                return new AsyncResult<Transaction>("store.unavailable", "The store is not initialized");
            }
            _purchaseResult = new AsyncResult<Transaction>();
            // Returned through a local because a store callback run inside InitiatePurchase clears
            // the field, which would otherwise make this method return null.
            var result = _purchaseResult;
            _controller.InitiatePurchase(product.PurchaseId);
            return result;
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            var transaction = CreateTransaction(e.purchasedProduct);
            // Taken and cleared before filling, so a continuation of FillData that starts a new
            // Purchase doesn't have its result wiped afterwards.
            var purchase = _purchaseResult;
            _purchaseResult = null;
            if (purchase != null)
            {
                purchase.FillData(transaction);
            }
            else if (pendingPurchase != null)
            {
                // With no awaited purchase, the transaction goes to pendingPurchase listeners;
                // with no listeners it is dropped here but stays pending in the store.
                pendingPurchase(this, new PendingPurchaseEventArgs(transaction));
            }
            // Pending keeps the purchase open in the store until Confirm calls
            // ConfirmPendingPurchase.
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            var purchase = _purchaseResult;
            _purchaseResult = null;
            if (purchase != null)
            {
                // A user cancel maps to the "cancel" code, every other reason to
                // "purchase.failed"; with no awaited purchase the failure is ignored.
                purchase.SetError(reason == PurchaseFailureReason.UserCancelled ? "cancel" : "purchase.failed", reason.ToString());
            }
        }

        public void Confirm(Transaction transaction)
        {
            // Call only after initialisation; an id the store doesn't know confirms nothing.
            var product = _controller.products.WithID(transaction.ProductId);
            if (product != null)
            {
                _controller.ConfirmPendingPurchase(product);
            }
        }

        private Transaction CreateTransaction(Product product)
        {
            var market = MarketSettings.NativeMarket;
            var adapter = _adapters.FirstOrDefault(storeAdapter => storeAdapter.Market == market) ?? new DefaultStoreAdapter();
            // Takes the Payload field of the receipt JSON and passes its string to the adapter for
            // parsing.
            var payload = JSON.Parse(product.receipt)["Payload"].Value;
            return new Transaction(market, product.transactionID, product.definition.id, adapter.Parse(payload));
        }
    }
}
