// Stand-in for the store purchasing library's entry point. The store answers through StandInStore.Current.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The listener hears back before Initialize returns, unlike Unity's purchasing
            // library, whose store answers later and asynchronously.
            StandInStore store = StandInStore.Current;
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.Products)
            {
                products.Add(new Product(definition, new ProductMetadata(store.PriceFor(definition)), true));
            }
            StandInController controller = new StandInController(listener, new ProductCollection(products));
            store.Initialize(listener, controller, controller);
        }

        // Puts the unpaid store back (a test may have swapped in another).
        public static void Reset()
        {
            StandInStore.Current = new StandInStore();
        }
    }

    /// <summary>
    /// The store's answers. The default store is unpaid: every purchase is cancelled and restore
    /// answers false. A test may assign a subclass to Current that answers otherwise.
    /// </summary>
    public class StandInStore
    {
        public static StandInStore Current = new StandInStore();

        public virtual string PriceFor(ProductDefinition definition)
        {
            // Every product gets this fixed price string.
            return "$0.99";
        }

        public virtual void Initialize(IStoreListener listener, IStoreController controller, IExtensionProvider extensions)
        {
            listener.OnInitialized(controller, extensions);
        }

        public virtual void Purchase(IStoreListener listener, Product product)
        {
            Console.WriteLine("StandInStore: purchase of '" + product.definition.id + "' cancelled (unpaid store)");
            // The failure callback runs inside InitiatePurchase; in Unity the purchase outcome
            // arrives later.
            listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
        }

        public virtual void RestoreTransactions(IStoreListener listener, Action<bool> callback)
        {
            callback(false);
        }
    }

    sealed class StandInController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;

        public StandInController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            StandInStore.Current.Purchase(listener, product);
        }

        public T GetExtension<T>()
        {
            if (this is T)
            {
                return (T)(object)this;
            }
            return default(T);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            StandInStore.Current.RestoreTransactions(listener, callback);
        }
    }
}
