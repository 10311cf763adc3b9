// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service. It answers unpaid: every
// purchase fails, unless a test's own call has approved purchases. Products have no store price.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
    }

    public class ProductMetadata
    {
        public string localizedPriceString = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Set only by a test's own call: purchases go through instead of failing.</summary>
        internal static bool purchasesApproved;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            store.products.all.AddRange(builder.products.Select(d => new Product { definition = d }));
            // OnInitialized is called at once, before Initialize returns, whereas Unity IAP calls
            // back later, after it has fetched the products from the store.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public Store(IStoreListener listener) { this.listener = listener; }
            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product product)
            {
                // The value that ProcessPurchase returns is ignored here, whereas Unity IAP keeps
                // a purchase answered with Pending and offers it again until it is confirmed.
                if (purchasesApproved) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
            /// <summary>
            /// Reports success at once and replays no purchase, whereas Apple's restore sends each
            /// earlier non-consumable purchase back through ProcessPurchase.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) => callback(true);
        }
    }
}
