// Part of the Unity stand-in: UnityEngine.Purchasing, the billing stand-in (initializes, lists products, answers every purchase unpaid).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Imitates Unity IAP with a fake store: UnityPurchasing.Initialize builds a Controller from
    /// the builder's products and posts OnInitialized to the next frame through Engine.s_NextFrame,
    /// skipping the call once a listener that is an Object is destroyed.
    /// </summary>
    public enum ProductType { Consumable = 0 }
    public enum PurchaseProcessingResult { Complete = 0 }
    public enum PurchaseFailureReason { ProductUnavailable = 2, PaymentDeclined = 5 }
    public enum InitializationFailureReason { }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => s_Instance;
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> m_Dic = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) m_Dic[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => m_Dic.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id) { this.id = id; }
        public string id { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString) { localizedPriceString = priceString; }
        public string localizedPriceString { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition d, ProductMetadata m) { definition = d; metadata = m; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true here, unlike a real store, which reports per product whether it can be
        /// bought.
        /// </summary>
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        readonly Product[] m_All;
        internal ProductCollection(Product[] all) { m_All = all; }
        public Product[] all => m_All;
        public Product WithID(string id) => m_All.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
        ConfigurationBuilder() { }
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        /// <summary>
        /// Only the id is kept here; type and store ids are ignored, and adding an id again
        /// replaces the earlier entry.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            m_Products.RemoveAll(p => p.id == id);
            m_Products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers listener.OnInitialized on the next frame with the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Every product gets the fixed price string $0.99 here, unlike real stores, which
            // return localized prices; OnInitializeFailed is never called.
            var controller = new StandInStore.Controller(listener, builder.m_Products.Select(d =>
                new Product(d, new ProductMetadata("$0.99"))).ToArray());
            StandInStore.s_Current = controller;
            StandInStore.Post(listener, () => listener.OnInitialized(controller, controller));
        }
    }

    /// <summary>The billing stand-in. Every purchase is answered unpaid (OnPurchaseFailed, PaymentDeclined);
    /// only a test's own call to CompletePurchaseForTest makes one paid.</summary>
    public static class StandInStore
    {
        /// <summary>Product ids passed to InitiatePurchase, in order.</summary>
        public static readonly List<string> PurchaseAttempts = new List<string>();
        internal static Controller s_Current;

        internal static void Post(IStoreListener listener, Action a)
        {
            Engine.s_NextFrame.Add(() => { if (listener is Object o && o.IsDead) return; a(); });
        }
        internal static void ResetState() { s_Current = null; PurchaseAttempts.Clear(); }

        /// <summary>For tests only: calls ProcessPurchase on the current listener at once; null if no such product.</summary>
        public static PurchaseProcessingResult? CompletePurchaseForTest(string productId)
        {
            var c = s_Current;
            var p = c?.products.WithID(productId);
            if (p == null) return null;
            return c.m_Listener.ProcessPurchase(new PurchaseEventArgs(p));
        }

        internal sealed class Controller : IStoreController, IExtensionProvider
        {
            internal readonly IStoreListener m_Listener;
            readonly ProductCollection m_Products;
            internal Controller(IStoreListener listener, Product[] products) { m_Listener = listener; m_Products = new ProductCollection(products); }
            public ProductCollection products => m_Products;
            public void InitiatePurchase(Product product)
            {
                PurchaseAttempts.Add(product?.definition.id);
                var reason = product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined;
                Debug.Log("StandInStore: purchase of " + (product?.definition.id ?? "(unknown)") + " answered unpaid (" + reason + ")");
                Post(m_Listener, () => m_Listener.OnPurchaseFailed(product, reason));
            }
        }
    }
}
