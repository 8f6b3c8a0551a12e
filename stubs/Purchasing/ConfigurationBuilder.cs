// Stand-in for UnityEngine.Purchasing.ConfigurationBuilder, IPurchasingModule and
// StandardPurchasingModule (Unity IAP): collects the products the game configures. The standard
// module stands for the device's store, Google Play (the game is an Android build), so a product's
// store-specific id is its Google Play id, or its own id where it has none.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule instance;

        private StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance()
        {
            return instance ?? (instance = new StandardPurchasingModule());
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>Adds a product; adding an id again replaces the earlier one.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = (storeIDs != null ? storeIDs.For(GooglePlay.Name) : null) ?? id;
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }
}
