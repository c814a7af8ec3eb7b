// Plain stand-in for the app store's purchasing API (UnityEngine.Purchasing). Nothing is paid
// here: every purchase fails, unless a test's own call runs inside Store.PayDuring.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public enum PurchaseFailureReason { PaymentDeclined }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // The product type argument is dropped here, while Unity IAP keeps it on the product
            // definition.
            products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, builder.products);
            // Calls OnInitialized at once, in the same call, with the stub's Store as both
            // controller and extensions. Unity IAP reports initialization later, once the store
            // has answered.
            listener.OnInitialized(store, store);
        }
    }

    public class Store : IStoreController, IExtensionProvider
    {
        static bool paying;
        readonly IStoreListener listener;
        public ProductCollection products { get; }

        internal Store(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        /// <summary>For a test's own call only: the store takes payment while purchase runs.</summary>
        public static void PayDuring(Action purchase)
        {
            paying = true;
            try
            {
                purchase();
            }
            finally
            {
                paying = false;
            }
        }

        public void InitiatePurchase(Product product)
        {
            if (paying)
            {
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
            else
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
