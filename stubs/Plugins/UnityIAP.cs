// Stand-in for the Unity IAP plug-in (UnityEngine.Purchasing, UnityEngine.Purchasing.Security):
// a local store that answers unpaid. InitiatePurchase ends in OnPurchaseFailed unless a test has
// called StandInStore.MarkPaid for that product; then ProcessPurchase gets a receipt that only
// this store issues and CrossPlatformValidator accepts. The store has no price list: a price is
// blank unless a test has listed one with StandInStore.SetPrice. GooglePlayTangle/AppleTangle
// hold no key.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    // The stand-in store never fails to initialize.
    public enum InitializationFailureReason { }

    public enum PurchaseFailureReason { PaymentDeclined, ProductUnavailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason error);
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
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public void AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id));
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StandInStore.Controller(listener, builder.definitions);
            listener.OnInitialized(controller, controller);
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        internal ProductDefinition(string id) { this.id = id; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public decimal localizedPrice { get; } = 0m;
        public string isoCurrencyCode { get; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public string receipt { get; internal set; }
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata.localizedPriceString = StandInStore.PriceOf(definition.id);
        }
    }

    public class ProductCollection
    {
        readonly List<Product> all = new List<Product>();
        internal ProductCollection(List<ProductDefinition> definitions)
        {
            foreach (var d in definitions) all.Add(new Product(d));
        }

        // null for an id the builder did not add.
        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    /// <summary>
    /// Not a Unity IAP type: the stand-in store. MarkPaid and SetPrice are the test hooks; nothing in
    /// the game, the host or a setting calls them.
    /// </summary>
    public static class StandInStore
    {
        static readonly List<string> payments = new List<string>();
        // Every receipt this store has issued, with its product and transaction ids.
        internal static readonly Dictionary<string, (string productId, string transactionId)> issued =
            new Dictionary<string, (string productId, string transactionId)>();
        static int lastTransaction;

        /// <summary>Pays for the next purchase of this product (one call, one purchase).</summary>
        public static void MarkPaid(string productId)
        {
            payments.Add(productId);
        }

        static readonly Dictionary<string, string> prices = new Dictionary<string, string>();

        /// <summary>Lists a price for this product; the store reads it when it is initialized.</summary>
        public static void SetPrice(string productId, string localizedPrice)
        {
            prices[productId] = localizedPrice;
        }

        internal static string PriceOf(string productId)
        {
            return prices.TryGetValue(productId, out string price) ? price : "";
        }

        internal class Controller : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }

            public Controller(IStoreListener listener, List<ProductDefinition> definitions)
            {
                this.listener = listener;
                products = new ProductCollection(definitions);
            }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null)
                {
                    listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!payments.Remove(productId))
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                string transactionId = "standin-" + (++lastTransaction);
                product.receipt = "{\"Store\":\"StandInStore\",\"TransactionID\":\"" + transactionId
                                  + "\",\"ProductID\":\"" + productId + "\"}";
                issued[product.receipt] = (productId, transactionId);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        string transactionID { get; }
    }

    class StandInReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public string transactionID { get; set; }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        // Accepts only a receipt the stand-in store issued for a paid purchase.
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (unityIAPReceipt == null || !StandInStore.issued.TryGetValue(unityIAPReceipt, out var ids))
                throw new IAPSecurityException("receipt not issued by the stand-in store");
            return new IPurchaseReceipt[] { new StandInReceipt { productID = ids.productId, transactionID = ids.transactionId } };
        }
    }

    // Key classes a real project generates; here they hold no key.
    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
