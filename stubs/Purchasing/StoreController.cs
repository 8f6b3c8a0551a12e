// Stand-in for UnityEngine.Purchasing.IStoreController, ProductCollection, IExtensionProvider,
// IStoreExtension and IAppleExtensions (Unity IAP): the initialised store. A purchase is never paid
// here: InitiatePurchase reports OnPurchaseFailed(product, PaymentDeclined) to the listener, at once,
// unless a test's own code has set StandInStore.Paid, in which case the product gets a receipt and
// the listener's ProcessPurchase runs (the receipt of a consumable is used up once it returns
// Complete). Restoring Apple transactions answers false: there is nothing to restore.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public class ProductCollection
    {
        private readonly Product[] products;

        internal ProductCollection(IEnumerable<Product> products)
        {
            this.products = products.ToArray();
        }

        public Product[] all { get { return (Product[])products.Clone(); } }

        /// <summary>The product with that id (the game's own id or the store-specific one), or null.</summary>
        public Product WithID(string id)
        {
            return products.FirstOrDefault(p => p.definition.id == id)
                ?? products.FirstOrDefault(p => p.definition.storeSpecificId == id);
        }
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

    internal class StandInStoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener listener;
        private int transactions;

        internal StandInStoreController(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions.Select(d => new Product(d)));
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !products.all.Contains(product))
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!StandInStore.Paid)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            transactions++;
            product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"stand-in-" + transactions
                + "\",\"Payload\":\"\"}";
            PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
            if (result == PurchaseProcessingResult.Complete && product.definition.type == ProductType.Consumable)
                product.receipt = null;
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            if (this is T) return (T)(object)this;
            throw new ArgumentException("The stand-in store has no extension " + typeof(T).Name);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }
}
