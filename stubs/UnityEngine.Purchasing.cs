// Stand-in for Unity In-App Purchasing: the store. It answers unpaid: a purchase fails and a restore
// finds nothing. Only a test's own call to Store.PayForTests makes it take payment.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }

    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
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
            products.Add(new ProductDefinition { id = id });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products);
            // OnInitialized runs inside Initialize here, so the store is usable as soon as
            // Purchaser.Start returns; Unity IAP calls it later, once the store answers.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The store: keeps what was bought, for this run of the program only.</summary>
    public class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static bool pays;
        static readonly HashSet<string> owned = new HashSet<string>();
        readonly IStoreListener listener;
        readonly List<ProductDefinition> products;

        internal Store(IStoreListener listener, List<ProductDefinition> products)
        {
            this.listener = listener;
            this.products = products;
        }

        /// <summary>For tests only: true makes purchases go through; false also forgets them.</summary>
        public static void PayForTests(bool pay)
        {
            pays = pay;
            if (!pay) owned.Clear();
        }

        Product Find(string id) => new Product { definition = products.First(p => p.id == id) };

        public void InitiatePurchase(string productId)
        {
            // Without PayForTests(true), every purchase is declined, and the answer comes before
            // InitiatePurchase returns, unlike a real store.
            if (!pays)
            {
                listener.OnPurchaseFailed(Find(productId), PurchaseFailureReason.PaymentDeclined);
                return;
            }
            owned.Add(productId);
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = Find(productId) });
        }

        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (var p in products.Where(p => owned.Contains(p.id)))
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = Find(p.id) });
            callback(true);
        }
    }
}
