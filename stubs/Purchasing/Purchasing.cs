// Stand-in for Unity IAP (UnityEngine.Purchasing) as a billing service: initialisation answers with the
// configured products, none owned; a purchase fails as cancelled unless a test approved the product
// (StandardPurchasingModule.ApprovePurchases); Apple restore finds nothing new. Answers come on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
#pragma warning disable CA2255 // [ModuleInitializer] hooks Host.Reset; the stand-ins belong to the application

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { UserCancelled }
    public enum InitializationFailureReason { PurchasingUnavailable }

    /// <summary>The game's side of the store: told about initialisation and purchases.</summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    /// <summary>The initialised store: its products and purchases.</summary>
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    /// <summary>Store-specific extensions (IAppleExtensions).</summary>
    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    /// <summary>Apple's restore of earlier purchases.</summary>
    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    /// <summary>Store-specific product ids: id by store name.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> _byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) _byStore[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => _byStore.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    /// <summary>A product of the store; receipt is set once it is owned.</summary>
    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id) ?? all.FirstOrDefault(p => p.definition.storeSpecificId == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    /// <summary>The stores Unity provides; here the stand-in billing service and its test switch.</summary>
    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();
        internal static readonly HashSet<string> _approved = new HashSet<string>();
        internal static readonly HashSet<string> _owned = new HashSet<string>();
        public static StandardPurchasingModule Instance() => _instance;

        /// <summary>Test only: purchases of these product ids (or store-specific ids) are paid, until Host.Reset.</summary>
        public static void ApprovePurchases(params string[] productIds) => _approved.UnionWith(productIds);

        [ModuleInitializer]
        internal static void HookReset() => Host.ResetHooks += () => { _approved.Clear(); _owned.Clear(); StoreRunner.Clear(); };
    }

    /// <summary>The products to ask the store for.</summary>
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> _products = new List<ProductDefinition>();
        ConfigurationBuilder() { }
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            var specific = storeIDs?.Select(p => p.Value).FirstOrDefault() ?? id;
            _products.RemoveAll(p => p.id == id);
            _products.Add(new ProductDefinition(id, specific, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Connects to the store; on the next frame the listener gets OnInitialized with the configured products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder._products.Select(d => new Product(d)).ToArray());
            StoreRunner.Later(() => listener.OnInitialized(store, store));
        }
    }

    /// <summary>The stand-in billing service behind one Initialize.</summary>
    sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener _listener;
        public Store(IStoreListener listener, Product[] products)
        {
            _listener = listener;
            foreach (var p in products) if (StandardPurchasingModule._owned.Contains(p.definition.id)) p.receipt = Receipt(p);
            this.products = new ProductCollection(products);
        }
        public ProductCollection products { get; }
        public T GetExtension<T>() => this is T ext ? ext : default;

        public void InitiatePurchase(Product product) => StoreRunner.Later(() =>
        {
            var approved = StandardPurchasingModule._approved;
            if (!approved.Contains(product.definition.id) && !approved.Contains(product.definition.storeSpecificId))
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                return;
            }
            StandardPurchasingModule._owned.Add(product.definition.id);
            product.receipt = Receipt(product);
            _listener.ProcessPurchase(new PurchaseEventArgs(product));
        });

        public void RestoreTransactions(Action<bool> callback) => StoreRunner.Later(() => callback(true));

        static string Receipt(Product p) => "{\"Store\":\"stub\",\"TransactionID\":\"stub-" + p.definition.storeSpecificId + "\"}";
    }

    /// <summary>Runs the store's answers on the next frame, from a hidden object kept across scenes.</summary>
    sealed class StoreRunner : MonoBehaviour
    {
        static StoreRunner _runner;
        static readonly List<(int frame, Action action)> _queue = new List<(int, Action)>();

        internal static void Later(Action action)
        {
            _queue.Add((Time.frameCount, action));
            if (_runner) return;
            var go = new GameObject("UnityPurchasing") { hideFlags = HideFlags.HideAndDontSave };
            DontDestroyOnLoad(go);
            _runner = go.AddComponent<StoreRunner>();
        }
        internal static void Clear() { _queue.Clear(); _runner = null; }

        void Update()
        {
            var due = _queue.Where(q => q.frame < Time.frameCount).ToList();
            _queue.RemoveAll(due.Contains);
            foreach (var (_, action) in due)
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
