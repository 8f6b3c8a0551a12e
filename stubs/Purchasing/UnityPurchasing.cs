// Stand-in for UnityEngine.Purchasing.UnityPurchasing (Unity IAP): initialises the stand-in store
// with the products the builder holds and reports it to the listener at once: OnInitialized with
// the store (which is also its extension provider), or OnInitializeFailed(NoProductsAvailable)
// when the game configured no product.
namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new StandInStoreController(listener, builder.products);
            listener.OnInitialized(store, store);
        }
    }
}
