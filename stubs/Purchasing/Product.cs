// Stand-in for UnityEngine.Purchasing.Product, ProductDefinition, ProductMetadata and ProductType
// (Unity IAP): a product the game configured, as the stand-in store lists it. The store has no
// price list, so the metadata names no price: price 0, currency "XXX" (the ISO code for "no
// currency"), title = the product id. A product has a receipt only after a paid purchase
// (StandInStore.Paid), never otherwise.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        internal ProductType type { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string title)
        {
            localizedTitle = title;
        }

        public string localizedPriceString { get { return "0"; } }
        public decimal localizedPrice { get { return 0m; } }
        public string localizedTitle { get; }
        public string isoCurrencyCode { get { return "XXX"; } }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata(definition.id);
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }
}
