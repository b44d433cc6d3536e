// Stand-in for Unity's in-app purchasing (billing is not rebuilt): the store answers unpaid unless a test's own call sets it to pay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Lets tests steer purchases: ConfigurationBuilder collects product definitions, and
    /// UnityPurchasing.Initialize makes each one a Product, priced only when StoreStandIn.prices
    /// has entries. It then hands the listener a StoreStandInController, which settles each
    /// purchase by reading StoreStandIn.pays.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, UserCancelled, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    /// <summary>
    /// What the store stand-in answers. Only a test's own call sets these: by default nothing is paid and no product has a
    /// price.
    /// </summary>
    public static class StoreStandIn
    {
        public static bool pays = false;
        /// <summary>
        /// Prices by product id; when any is set at Initialize, every product gets price metadata.
        /// </summary>
        public static Dictionary<string, decimal> prices = new Dictionary<string, decimal>();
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

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class IDs : IEnumerable
    {
        Dictionary<string, string> storeIds = new Dictionary<string, string>();

        public void Add(string id, string store)
        {
            storeIds[store] = id;
        }

        public IEnumerator GetEnumerator()
        {
            return storeIds.GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The storeIDs argument is ignored, while Unity keeps the store-specific ids on the
            // definition.
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; private set; }
        public string localizedPriceString { get; private set; }

        public ProductMetadata(decimal price)
        {
            localizedPrice = price;
            localizedPriceString = price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool hasReceipt { get; private set; }

        public Product(ProductDefinition definition, ProductMetadata metadata, bool hasReceipt)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.hasReceipt = hasReceipt;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; private set; }

        public ProductCollection(Product[] all)
        {
            this.all = all;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Hands the listener a controller at once, with one product per id the builder holds, none with a receipt.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Product[] products = builder.products.Select(d => new Product(d, PriceOf(d.id), false)).ToArray();
            StoreStandInController controller = new StoreStandInController(listener, new ProductCollection(products));
            // OnInitialized runs synchronously inside Initialize, while Unity calls it later, once
            // the store answers.
            listener.OnInitialized(controller, controller);
        }

        static ProductMetadata PriceOf(string id)
        {
            if (StoreStandIn.prices.Count == 0)
                return null;
            decimal price;
            StoreStandIn.prices.TryGetValue(id, out price);
            return new ProductMetadata(price);
        }
    }

    /// <summary>
    /// The store's side: a purchase fails unless StoreStandIn.pays is set, and restoring finds nothing.
    /// </summary>
    class StoreStandInController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        IStoreListener listener;

        public ProductCollection products { get; private set; }

        public StoreStandInController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.all.First(p => p.definition.id == productId);
            // The value ProcessPurchase returns is ignored, while Unity keeps a Pending purchase
            // open until it is confirmed.
            if (StoreStandIn.pays)
                listener.ProcessPurchase(new PurchaseEventArgs(new Product(product.definition, product.metadata, true)));
            else
                listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            // Reports false on every call, while Unity reports true when a restore succeeds.
            callback(false);
        }
    }
}
