// Stand-in for Unity IAP (UnityEngine.Purchasing) ConfigurationBuilder, StandardPurchasingModule, UnityPurchasing:
// a local store with no billing: it initialises with the products the game defines, none owned; every purchase fails
// (PurchasingUnavailable) and restore finds nothing. Only a test's call to StandardPurchasingModule.TestApprovePurchase
// lets the next purchase of that product succeed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        ConfigurationBuilder() { }
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule instance;
        static readonly HashSet<string> approved = new HashSet<string>();
        // Kept as set; the stand-in store is never a paying fake store.
        public bool useFakeStoreAlways { get; set; }
        public static StandardPurchasingModule Instance() => instance ??= new StandardPurchasingModule();

        // Test hook (tests only): the next InitiatePurchase of productId succeeds.
        public static void TestApprovePurchase(string productId) { approved.Add(productId); }
        internal static bool TakeApproval(string productId) => approved.Remove(productId);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.ConvertAll(d => new Product(d));
            if (products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new LocalStore(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }

        class LocalStore : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }
            public LocalStore(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

            public void InitiatePurchase(Product product)
            {
                if (product == null || !StandardPurchasingModule.TakeApproval(product.definition.id))
                {
                    Debug.Log("IAP stand-in: no billing here, purchase fails");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                    return;
                }
                product.transactionID = Guid.NewGuid().ToString("N");
                product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + product.transactionID + "\"}";
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;

            // Replays owned products (only ever owned through the test hook); with none, restore fails.
            public void RestoreTransactions(Action<bool> callback)
            {
                var owned = Array.FindAll(products.all, p => p.hasReceipt && p.definition.type != ProductType.Consumable);
                foreach (var p in owned) listener.ProcessPurchase(new PurchaseEventArgs(p));
                callback?.Invoke(owned.Length > 0);
            }
        }
    }
}
