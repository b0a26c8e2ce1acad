// Stand-in for Unity IAP (UnityEngine.Purchasing): the store. It initialises at once with the
// products it was given; a purchase always answers unpaid (OnPurchaseFailed).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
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

    public class ProductCollection
    {
        readonly List<Product> all;

        internal ProductCollection(List<Product> all)
        {
            this.all = all;
        }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public static class UnityPurchasing
    {
        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, List<Product> list)
            {
                this.listener = listener;
                products = new ProductCollection(list);
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                Debug.Log("Store: purchase of " + product.definition.id + " not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(object)this;
            }

            // No purchase was ever paid, so there is nothing to restore.
            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("Store: restore finished, no purchases to restore");
                callback(true);
            }
        }

        /// <summary>
        /// Unity IAP initialises asynchronously and marks products available from the store's
        /// answer. Here OnInitialized runs before Initialize returns, with every product available
        /// to purchase.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                Debug.Log("Store: initialisation failed, no products");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            List<Product> list = builder.products.Select(d => new Product(d, true)).ToList();
            Debug.Log("Store: initialised with products " + string.Join(", ", list.Select(p => p.definition.id)));
            Store store = new Store(listener, list);
            listener.OnInitialized(store, store);
        }
    }
}
