// Stand-in for Unity IAP's store: Initialize hands the built products to the listener; a purchase answers unpaid (PaymentDeclined) unless a test has armed the next one.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Imitates Unity IAP's store: UnityPurchasing.Initialize builds a Product priced 0.99 USD for
    /// each definition and calls OnInitialized at once, and InitiatePurchase fails with
    /// PaymentDeclined unless TestSetNextPurchaseSucceeds armed that product id.
    /// </summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static string nextSucceeding;

        static StandardPurchasingModule()
        {
            Engine.OnReset += () => nextSucceeding = null;
        }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }

        // Test-only hook: the next purchase of productId reaches ProcessPurchase with a receipt (which the validator still refuses).
        public static void TestSetNextPurchaseSucceeds(string productId)
        {
            nextSucceeding = productId;
        }

        internal static bool TakeNextSucceeding(string productId)
        {
            if (nextSucceeding == null || nextSucceeding != productId)
                return false;

            nextSucceeding = null;
            return true;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module, params IPurchasingModule[] modules)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            foreach (ProductDefinition definition in builder.Definitions)
                store.products.Add(new Product(definition, new ProductMetadata(0.99m, "USD")));
            // OnInitialized runs before Initialize returns, whereas Unity IAP reports
            // initialization later, asynchronously.
            listener.OnInitialized(store, store);
        }

        private sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;
            private int transactions;

            public Store(IStoreListener listener)
            {
                this.listener = listener;
            }

            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product product)
            {
                if (!StandardPurchasingModule.TakeNextSucceeding(product.definition.id))
                {
                    Debug.Log("[Purchasing] " + product.definition.id + ": not paid");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }

                // The receipt carries no store signature, since there is no store.
                product.transactionID = "test-" + product.definition.id + "-" + (++transactions);
                product.receipt = "{\"Store\":\"none\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
                Debug.Log("[Purchasing] " + product.definition.id + ": test purchase " + product.transactionID);
                // The returned PurchaseProcessingResult is ignored here, so a Pending answer is
                // never followed up as Unity IAP would.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T extension ? extension : default(T);
            }

            // Nothing was ever paid for, so a restore replays nothing.
            public void RestoreTransactions(Action<bool> callback)
            {
                if (callback != null)
                    callback(true);
            }
        }
    }
}
