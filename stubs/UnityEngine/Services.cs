// Stand-in for the Unity engine, written from what the game calls: analytics that log each event,
// a store that answers unpaid unless the host lets it pay, and ads that report a result at once.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }
    public enum AdvertisingNetwork { StandardUnityAds }
    public enum StoreType { Soft }
    public enum AcquisitionType { Soft }

    public static class AnalyticsEvent
    {
        /// <summary>
        /// Events are only logged and always reported as Ok here; Unity's AnalyticsEvent sends them
        /// to the Unity Analytics service and can return other results.
        /// </summary>
        static AnalyticsResult Send(string line)
        {
            Debug.Log("Analytics: " + line);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Custom(string customEventName) => Send("Custom name=" + customEventName);
        public static AnalyticsResult GameStart() => Send("GameStart");
        public static AnalyticsResult AdComplete(bool rewarded, AdvertisingNetwork network) => Send("AdComplete rewarded=" + rewarded + " network=" + network);
        public static AnalyticsResult AdSkip(bool rewarded, AdvertisingNetwork network) => Send("AdSkip rewarded=" + rewarded + " network=" + network);
        public static AnalyticsResult StoreOpened(StoreType storeType) => Send("StoreOpened type=" + storeType);
        public static AnalyticsResult AchievementUnlocked(string achievementId) => Send("AchievementUnlocked id=" + achievementId);
        public static AnalyticsResult ItemAcquired(AcquisitionType currencyType, string transactionContext, float amount, string itemId, string itemType) =>
            Send(string.Format(CultureInfo.InvariantCulture, "ItemAcquired currency={0} context={1} amount={2} item={3} type={4}",
                currencyType, transactionContext, amount, itemId, itemType));
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined }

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

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }
    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule { }
    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        /// <summary>
        /// The product type is dropped here; Unity's ConfigurationBuilder keeps it in the product's
        /// definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(new ProductDefinition(id)));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id) { this.id = id; }

        public string id { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }

        public ProductDefinition definition { get; }
        /// <summary>
        /// Every product counts as purchasable in this stub; in Unity this follows what the store
        /// returned for the product.
        /// </summary>
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        readonly List<Product> all;

        internal ProductCollection(List<Product> products) { all = products; }

        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Answers at once with a store that holds the products added.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store { listener = listener, products = new ProductCollection(builder.products) };
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// Pays only when the host has set EngineHost.BillingPays.
        /// </summary>
        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener listener;

            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product product)
            {
                if (EngineHost.BillingPays) listener.ProcessPurchase(new PurchaseEventArgs(product));
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() => this is T extension ? extension : default;
            /// <summary>
            /// Restoring always answers false at once here, while Unity's Apple extension reports
            /// the store's restore outcome.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) => callback(false);
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>
    /// No ad network: Show reports EngineHost.AdResult at once.
    /// </summary>
    public static class Advertisement
    {
        /// <summary>
        /// Always ready in this stub; Unity reports whether an ad has loaded.
        /// </summary>
        public static bool IsReady() => true;
        public static void Show(ShowOptions showOptions) => showOptions?.resultCallback?.Invoke(EngineHost.AdResult);
    }
}
