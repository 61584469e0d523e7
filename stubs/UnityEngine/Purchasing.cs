// Part of the Unity stand-in: UnityEngine.Purchasing, the billing stand-in (initializes, lists products, answers every purchase unpaid).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable = 0, NonConsumable = 1, Subscription = 2 }
    public enum PurchaseProcessingResult { Complete = 0, Pending = 1 }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum AppStore { NotSpecified, GooglePlay, AppleAppStore }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => s_Instance;
        public static StandardPurchasingModule Instance(AppStore androidStore) => s_Instance;
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> m_Dic = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) m_Dic[s] = id; }
        public void Add(string id, params AppStore[] stores) { foreach (var s in stores) m_Dic[s.ToString()] = id; }
        internal string For(string store) => m_Dic.TryGetValue(store, out var v) ? v : null;
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => m_Dic.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public bool enabled => true;
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        { localizedPriceString = priceString; localizedTitle = title; localizedDescription = description; isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice; }
        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition d, ProductMetadata m) { definition = d; metadata = m; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase => true;
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt => receipt != null;
    }

    public class ProductCollection
    {
        readonly Product[] m_All;
        internal ProductCollection(Product[] all) { m_All = all; }
        public Product[] all => m_All;
        public HashSet<Product> set => new HashSet<Product>(m_All);
        public Product WithID(string id) => m_All.FirstOrDefault(p => p.definition.id == id);
        public Product WithStoreSpecificID(string id) => m_All.FirstOrDefault(p => p.definition.storeSpecificId == id);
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
        void InitiatePurchase(string productId);
        void InitiatePurchase(Product product, string payload);
        void ConfirmPendingPurchase(Product product);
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
        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string store = Application.platform == RuntimePlatform.IPhonePlayer ? AppleAppStore.Name : GooglePlay.Name;
            m_Products.RemoveAll(p => p.id == id);
            m_Products.Add(new ProductDefinition(id, storeIDs?.For(store) ?? id, type));
            return this;
        }
        public HashSet<ProductDefinition> products => new HashSet<ProductDefinition>(m_Products);
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers listener.OnInitialized on the next frame with the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StandInStore.Controller(listener, builder.m_Products.Select(d =>
                new Product(d, new ProductMetadata(StandInStore.PriceOf(d.id), d.id, "", "USD", 0.99m))).ToArray());
            StandInStore.s_Current = controller;
            StandInStore.Post(listener, () => listener.OnInitialized(controller, controller));
        }
        public static void ClearTransactionLog() { }
    }

    /// <summary>The billing stand-in. Every purchase is answered unpaid (OnPurchaseFailed, PaymentDeclined);
    /// only a test's own call to CompletePurchaseForTest makes one paid.</summary>
    public static class StandInStore
    {
        /// <summary>localizedPriceString per product id; default "$0.99".</summary>
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
        /// <summary>Product ids passed to InitiatePurchase, in order.</summary>
        public static readonly List<string> PurchaseAttempts = new List<string>();
        internal static Controller s_Current;

        internal static string PriceOf(string id) => Prices.TryGetValue(id, out var p) ? p : "$0.99";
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
            p.transactionID = "standin-" + Guid.NewGuid().ToString("N");
            p.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + p.transactionID + "\"}";
            return c.m_Listener.ProcessPurchase(new PurchaseEventArgs(p));
        }

        internal sealed class Controller : IStoreController, IExtensionProvider
        {
            internal readonly IStoreListener m_Listener;
            readonly ProductCollection m_Products;
            internal Controller(IStoreListener listener, Product[] products) { m_Listener = listener; m_Products = new ProductCollection(products); }
            public ProductCollection products => m_Products;
            public void InitiatePurchase(Product product) => InitiatePurchase(product, "");
            public void InitiatePurchase(string productId) => InitiatePurchase(m_Products.WithID(productId), "");
            public void InitiatePurchase(Product product, string payload)
            {
                PurchaseAttempts.Add(product?.definition.id);
                var reason = product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined;
                Debug.Log("StandInStore: purchase of " + (product?.definition.id ?? "(unknown)") + " answered unpaid (" + reason + ")");
                Post(m_Listener, () => m_Listener.OnPurchaseFailed(product, reason));
            }
            public void ConfirmPendingPurchase(Product product) { }
        }
    }
}
