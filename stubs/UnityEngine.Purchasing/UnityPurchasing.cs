// Stand-in for Unity IAP's UnityEngine.Purchasing (UnityPurchasing, ConfigurationBuilder, IStoreListener, IStoreController, Product and their types):
// initialisation lists the products the store sells (PlayStore) with their prices and hands the unfinished purchases to the listener again; a
// purchase answers on a following frame through the listener, declined unless the store pays (Unity IAP stand-in, see README).
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string priceString, decimal price, string currencyCode)
        {
            localizedPriceString = priceString;
            localizedPrice = price;
            isoCurrencyCode = currencyCode;
        }

        public string localizedPriceString { get; private set; }
        public decimal localizedPrice { get; private set; }
        public string isoCurrencyCode { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase => metadata != null;
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> products;

        internal ProductCollection(List<Product> products)
        {
            this.products = products;
        }

        public Product WithID(string id)
        {
            return products.FirstOrDefault(product => product.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder() { }

        /// <summary>
        /// The modules are ignored in this stub, so every builder behaves the same. In Unity IAP,
        /// the modules passed here supply the store implementation that purchasing talks to.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener, builder.products.Select(PlayStore.Listing).ToList());
            SdkCallbacks.NextFrame(() =>
            {
                if (controller.all.All(product => !product.availableToPurchase))
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                listener.OnInitialized(controller, controller);
                foreach (var unfinished in PlayStore.Unconfirmed.ToList())
                {
                    var product = controller.products.WithID(unfinished.definition.id);
                    if (product == null) continue;
                    product.transactionID = unfinished.transactionID;
                    product.receipt = unfinished.receipt;
                    controller.Deliver(product);
                }
            });
        }

        private sealed class StoreController : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;
            internal readonly List<Product> all;

            internal StoreController(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                all = products;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                SdkCallbacks.NextFrame(() =>
                {
                    if (product == null || !product.availableToPurchase)
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    else if (!PlayStore.Charge(product))
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    else
                        Deliver(product);
                });
            }

            internal void Deliver(Product product)
            {
                if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                    ConfirmPendingPurchase(product);
            }

            public void ConfirmPendingPurchase(Product product)
            {
                PlayStore.Unconfirmed.RemoveAll(paid => paid.transactionID == product.transactionID);
            }
        }
    }
}
