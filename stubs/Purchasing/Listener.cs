// Stand-in for UnityEngine.Purchasing.IStoreListener, PurchaseEventArgs, PurchaseProcessingResult,
// PurchaseFailureReason and InitializationFailureReason (Unity IAP): what the store reports to the
// game's listener.
namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        /// <summary>The product is not in the store's list.</summary>
        ProductUnavailable,
        /// <summary>Not paid: the stand-in store takes no payment unless a test set StandInStore.Paid.</summary>
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        /// <summary>The game configured no product.</summary>
        NoProductsAvailable
    }
}
