/*
 * Collects product ids and lazily picks one store configuration based on the requested type; that
 * same object then also serves as the store instance.
 */
using System.Collections.Generic;
using Alsanor.Services.InAppPurchase.Stores;

namespace Alsanor.Services.InAppPurchase.Configuration
{
    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;

        public ProductDefinition(string id, ProductType type)
        {
            // The store-specific id starts out equal to the generic id.
            storeSpecificId = this.id = id;
            this.type = type;
        }
    }

    public class ConfigurationBuilder
    {
        private IStoreConfiguration _configuration;

        public List<string> products = new List<string>();

        public ConfigurationBuilder()
        {
        }

        /// <summary>
        /// Appends the id to products, duplicates included, and returns the builder for chaining.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(id);
            return this;
        }

        public ConfigurationBuilder AddConsumableProducts(IEnumerable<string> products)
        {
            foreach (var p in products)
            {
                AddProduct(p, ProductType.Consumable);
            }

            return this;
        }

        /// <summary>
        /// The first call fixes the object: AppleStore if T is assignable from it, else
        /// GooglePlayStore, else StubStore. So Configure&lt;IStoreConfiguration&gt;() yields
        /// AppleStore, because the first check matches. Later calls reuse that object, and the cast
        /// throws if it does not implement the new T.
        /// </summary>
        public T Configure<T>() where T : IStoreConfiguration
        {
            if (_configuration == null)
            {
                if (typeof(T).IsAssignableFrom(typeof(AppleStore)))
                {
                    _configuration = new AppleStore(null);
                }
                else if(typeof(T).IsAssignableFrom(typeof(GooglePlayStore)))
                {
                    _configuration = new GooglePlayStore(null);
                }
                else
                {
                    _configuration = new StubStore();
                }
            }

            return (T)_configuration;
        }

        /// <summary>
        /// Before Configure has run, this returns null.
        /// </summary>
        public IUnityStore InstantiateStore()
        {
            return (IUnityStore)_configuration;
        }
    }
}
