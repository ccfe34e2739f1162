// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store with its own price table; purchases fail unpaid unless a test sets StandInStore.PayNextPurchase.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString; localizedTitle = title; localizedDescription = description;
            isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice;
        }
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
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products) { all = products; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
        public Product purchasedProduct { get; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> defs = new List<ProductDefinition>();
        /// <summary>
        /// The modules are ignored here, where Unity IAP uses them to choose the store it talks to.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            defs.RemoveAll(d => d.id == id);
            defs.Add(new ProductDefinition(id, type));
            return this;
        }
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

    /// <summary>
    /// This interface has no members here, where Unity IAP's offers GetExtension for store-specific
    /// features.
    /// </summary>
    public interface IExtensionProvider { }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) => StandInStore.Initialize(listener, builder);
    }

    // host side: the store's stand-in; it answers on the next frame (Engine.FrameTick)
    public static class StandInStore
    {
        // test switches: the next purchase is paid / cancelled by the user; each is used up by one purchase; both reset on Engine.OnReset
        public static bool PayNextPurchase, CancelNextPurchase;

        // yen, by the product's place among the products of its type
        static readonly decimal[] consumable = { 120, 200, 720 }, nonConsumable = { 360, 240, 480, 720 }, subscription = { 480 };
        static readonly Queue<Action> nextFrame = new Queue<Action>();

        static StandInStore()
        {
            Engine.FrameTick += () => { for (int n = nextFrame.Count; n > 0; n--) nextFrame.Dequeue()(); };
            Engine.OnReset += () => { PayNextPurchase = CancelNextPurchase = false; nextFrame.Clear(); };
        }

        internal static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var defs = builder.defs.ToList();
            nextFrame.Enqueue(() =>
            {
                if (defs.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else { var s = new Store(listener, defs.Select(d => new Product(d, Price(d, defs))).ToArray()); listener.OnInitialized(s, s); }
            });
        }

        static ProductMetadata Price(ProductDefinition d, List<ProductDefinition> defs)
        {
            var table = d.type == ProductType.Consumable ? consumable : d.type == ProductType.NonConsumable ? nonConsumable : subscription;
            var price = table[Math.Min(defs.Where(x => x.type == d.type).ToList().IndexOf(d), table.Length - 1)];
            // The title is the product id and the description is empty, where Unity IAP gives the
            // store's own text.
            return new ProductMetadata("¥" + price.ToString("#,0"), d.id, "", "JPY", price);
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;
            bool busy;
            public Store(IStoreListener l, Product[] all) { listener = l; products = new ProductCollection(all); }
            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                bool pay = PayNextPurchase, cancel = CancelNextPurchase, wasBusy = busy;
                PayNextPurchase = CancelNextPurchase = false;
                busy = true;
                nextFrame.Enqueue(() =>
                {
                    if (!wasBusy) busy = false;
                    if (wasBusy) listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                    else if (product == null) listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                    else if (cancel) listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    else if (!pay) listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    else
                    {
                        Engine.Write("[store] paid " + product.definition.id + " " + product.metadata.localizedPriceString);
                        // The returned result is ignored, so Pending changes nothing here, unlike
                        // Unity IAP, which keeps a pending purchase open until it is confirmed.
                        listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                });
            }
        }
    }
}
