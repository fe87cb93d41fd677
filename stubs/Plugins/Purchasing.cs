// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service that is not on this machine. It initializes
// with the products that the ConfigurationBuilder names and answers every purchase, on the next frame, unpaid
// through IStoreListener.OnPurchaseFailed. The store has no price list: each product's metadata is its id as
// title and a price of 0.00 USD.
// StandInStore.Paid (default false, and false again after Runtime.Reset) is the one hook that makes it pay,
// for tests alone: when a test sets it, a purchase goes to ProcessPurchase with a receipt that, like every
// receipt here, CrossPlatformValidator cannot verify.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandInPlugins;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled,
        PaymentDeclined, DuplicateTransaction, Unknown
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    /// <summary>The billing stand-in's one test hook: false (unpaid) unless a test sets it.</summary>
    public static class StandInStore
    {
        public static bool Paid;

        static StandInStore() => Runtime.onReset += () => Paid = false;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => instance;
    }

    /// <summary>A product's store ids, one per store: filled by collection initializers { id, store }.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores) byStore[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata
            {
                localizedTitle = definition.id, localizedDescription = "", isoCurrencyCode = "USD",
                localizedPrice = 0m, localizedPriceString = "0.00"
            };
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) => this.all = all;

        public Product[] all { get; }

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;

        public Product purchasedProduct { get; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            var storeId = storeIDs.FirstOrDefault(s => s.Key == GooglePlay.Name).Value ?? id;
            products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers the listener on the next frame with a controller over the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new Controller(listener, builder.products.Select(d => new Product(d)).ToArray());
            Later.Run(0, () => listener.OnInitialized(controller, controller));
        }

        class Controller : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;
            int transactions;

            public Controller(IStoreListener listener, Product[] all)
            {
                this.listener = listener;
                products = new ProductCollection(all);
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                Later.Run(0, () =>
                {
                    if (product == null) listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                    else if (!StandInStore.Paid) listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                    else
                    {
                        product.transactionID = "stand-in-" + ++transactions;
                        product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID +
                                          "\",\"Payload\":\"\"}";
                        listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                });
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        string transactionID { get; }
        DateTime purchaseDate { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    /// <summary>Checks a receipt's signature against the store keys it was built with. This machine has no
    /// store keys (the generated tangles are empty), so it can verify no receipt and rejects each one.</summary>
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt) =>
            throw new IAPSecurityException("no store key here to verify the receipt with");
    }

    /// <summary>Stand-in for the generated Google Play key data: empty, no key is here.</summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data() => new byte[0];
    }

    /// <summary>Stand-in for the generated Apple root certificate data: empty, no certificate is here.</summary>
    public static class AppleTangle
    {
        public static byte[] Data() => new byte[0];
    }
}
