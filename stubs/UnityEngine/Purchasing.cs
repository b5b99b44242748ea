// Stand-in for the Unity engine: UnityEngine.Purchasing. No store is reached: every purchase answers unpaid, unless a test itself calls TestPay.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable = 0,
        NonConsumable = 1,
        Subscription = 2
    }

    public enum PurchaseProcessingResult
    {
        Complete = 0,
        Pending = 1
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable = 0,
        NoProductsAvailable = 1,
        AppNotKnown = 2
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable = 0,
        ExistingPurchasePending = 1,
        ProductUnavailable = 2,
        SignatureInvalid = 3,
        UserCancelled = 4,
        PaymentDeclined = 5,
        DuplicateTransaction = 6,
        Unknown = 7
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId ?? id; this.type = type; }
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public string localizedTitle { get; internal set; } = "";
        public string localizedDescription { get; internal set; } = "";
        public string isoCurrencyCode { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(); }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// availableToPurchase is always true in this stub, while Unity takes it from the store's
        /// answer and gives false for a product the store does not offer.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        readonly List<Product> m_Products;
        internal ProductCollection(List<Product> products) { m_Products = products; }

        public Product[] all { get { return m_Products.ToArray(); } }

        public Product WithID(string id)
        {
            foreach (Product p in m_Products) if (p.definition.id == id) return p;
            return null;
        }

        public Product WithStoreSpecificID(string id)
        {
            foreach (Product p in m_Products) if (p.definition.storeSpecificId == id) return p;
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; private set; }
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
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IPurchasingModule { }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        /// <summary>
        /// The modules passed in are ignored here, so no store is set up and the products come only
        /// from AddProduct.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public HashSet<ProductDefinition> products { get { return new HashSet<ProductDefinition>(m_Products); } }

        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            m_Products.RemoveAll(p => p.id == id);
            // The storeIDs argument is ignored, so storeSpecificId always equals id; Unity instead
            // takes the ID that storeIDs maps to the active store.
            m_Products.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> m_Ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) m_Ids[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_Ids.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return m_Ids.GetEnumerator(); }
    }

    public enum AppStore
    {
        NotSpecified = 0,
        GooglePlay = 1,
        AppleAppStore = 2
    }

    /// <summary>
    /// The store module. It reaches no store: each purchase is answered unpaid (OnPurchaseFailed, PaymentDeclined).
    /// TestPay is for a test's own use only: it makes the next purchase of that product pay.
    /// </summary>
    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly object s_Lock = new object();
        static readonly Dictionary<string, int> s_Paid = new Dictionary<string, int>();
        static int s_Transaction;

        /// <summary>Transaction ids passed to ConfirmPendingPurchase, in order.</summary>
        public static readonly List<string> ConfirmedTransactions = new List<string>();

        StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
        /// <summary>
        /// The store argument is ignored, and appStore always answers NotSpecified, while Unity
        /// reports the store of the platform it runs on.
        /// </summary>
        public static StandardPurchasingModule Instance(AppStore store) { return new StandardPurchasingModule(); }

        public AppStore appStore { get { return AppStore.NotSpecified; } }
        public bool useFakeStoreAlways { get; set; }

        /// <summary>Test hook: the next InitiatePurchase of <paramref name="productId"/> is paid (ProcessPurchase) instead of failing.</summary>
        public static void TestPay(string productId)
        {
            lock (s_Lock)
            {
                int n;
                s_Paid.TryGetValue(productId, out n);
                s_Paid[productId] = n + 1;
            }
        }

        /// <summary>Test hook: drops TestPay payments not yet used and the confirmed list.</summary>
        public static void TestReset()
        {
            lock (s_Lock) { s_Paid.Clear(); ConfirmedTransactions.Clear(); }
        }

        internal static bool TakePayment(string productId)
        {
            lock (s_Lock)
            {
                int n;
                if (!s_Paid.TryGetValue(productId, out n) || n <= 0) return false;
                if (n == 1) s_Paid.Remove(productId); else s_Paid[productId] = n - 1;
                return true;
            }
        }

        internal static string NextTransactionId() { lock (s_Lock) return "TEST-" + (++s_Transaction).ToString("D6"); }
    }

    public static class UnityPurchasing
    {
        /// <summary>Initialises with the builder's products; OnInitialized is called on the next frame.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition d in builder.m_Products) products.Add(new Product(d));
            StandController controller = new StandController(listener, new ProductCollection(products));
            Engine.RunOnMainThread(() => listener.OnInitialized(controller, controller));
        }

        /// <summary>
        /// This does nothing here, while in Unity it clears the log of processed transactions.
        /// </summary>
        public static void ClearTransactionLog() { }
    }

    sealed class StandController : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
    {
        readonly IStoreListener m_Listener;
        readonly ProductCollection m_Products;

        internal StandController(IStoreListener listener, ProductCollection products) { m_Listener = listener; m_Products = products; }

        public ProductCollection products { get { return m_Products; } }

        public void InitiatePurchase(string productId)
        {
            Product p = m_Products.WithID(productId);
            if (p == null) { Engine.RunOnMainThread(() => m_Listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable)); return; }
            InitiatePurchase(p);
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null) return;
            if (StandardPurchasingModule.TakePayment(product.definition.id))
            {
                string tid = StandardPurchasingModule.NextTransactionId();
                product.transactionID = tid;
                product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + tid + "\",\"Payload\":\"" + product.definition.id + "\"}";
                // The PurchaseProcessingResult that ProcessPurchase returns is discarded here; in
                // Unity, Pending keeps the transaction open until ConfirmPendingPurchase, and
                // Complete finishes it.
                Engine.RunOnMainThread(() => m_Listener.ProcessPurchase(new PurchaseEventArgs(product)));
            }
            else
                Engine.RunOnMainThread(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product == null) return;
            // This only records the transaction id for tests to read back; unlike Unity, it closes
            // no transaction with a store.
            lock (StandardPurchasingModule.ConfirmedTransactions) StandardPurchasingModule.ConfirmedTransactions.Add(product.transactionID);
        }

        public T GetExtension<T>() where T : IStoreExtension { return this is T ? (T)(object)this : default(T); }

        /// <summary>
        /// This always reports success without asking a store or calling ProcessPurchase again,
        /// while a restore in Unity redelivers the user's earlier non-consumable and subscription
        /// purchases.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) { if (callback != null) Engine.RunOnMainThread(() => callback(true)); }
    }
}

namespace UnityEngine.Purchasing.Security
{
    internal static class NamespaceMarker { }
}
