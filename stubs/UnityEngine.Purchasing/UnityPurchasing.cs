// Stand-in for Unity IAP's UnityEngine.Purchasing store flow (UnityPurchasing, ConfigurationBuilder, IStoreListener, IStoreController and the purchase answers): the store initialises as Unity's fake store and answers unpaid — a purchase fails with PaymentDeclined unless a test sets UnityStandIn.Store.PaysPurchases (Unity IAP stand-in, see README).
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityStandIn;

namespace UnityEngine.Purchasing
{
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

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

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
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public class ConfigurationBuilder
    {
        private ConfigurationBuilder() { }

        public HashSet<ProductDefinition> products { get; } = new HashSet<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveWhere(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var definitions = builder.products.ToList();
            SdkCallbacks.NextFrame(() =>
            {
                if (definitions.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                var controller = new FakeStoreController(listener, definitions);
                listener.OnInitialized(controller, controller);
            });
        }

        private sealed class FakeStoreController : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;
            private readonly HashSet<Product> pending = new HashSet<Product>();
            private bool purchasing;

            public FakeStoreController(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
            {
                this.listener = listener;
                products = new ProductCollection(definitions.Select(d => new Product(d,
                    new ProductMetadata("$0.01", "Fake title for " + d.id, "Fake description", "USD", 0.01m))));
            }

            public ProductCollection products { get; private set; }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return default(T);
            }

            public void InitiatePurchase(string productId)
            {
                InitiatePurchase(products.WithID(productId));
            }

            public void InitiatePurchase(Product product)
            {
                if (product == null || !product.availableToPurchase)
                {
                    SdkCallbacks.NextFrame(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                if (purchasing || pending.Contains(product))
                {
                    SdkCallbacks.NextFrame(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                    return;
                }
                purchasing = true;
                SdkCallbacks.NextFrame(() =>
                {
                    purchasing = false;
                    if (!Store.PaysPurchases)
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    product.transactionID = Guid.NewGuid().ToString("N");
                    product.receipt = new JSONClass { { "Store", "fake" }, { "TransactionID", product.transactionID }, { "Payload", "ThisIsFakeReceiptData" } }.ToString();
                    if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                        pending.Add(product);
                });
            }

            public void ConfirmPendingPurchase(Product product)
            {
                pending.Remove(product);
            }
        }
    }
}
