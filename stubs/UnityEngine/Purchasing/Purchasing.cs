// Stand-in for Unity IAP (UnityEngine.Purchasing): an offline store that knows the configured products and declines every payment.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum AndroidStore
    {
        NotSpecified,
        GooglePlay
    }

    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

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
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    /// <summary>
    /// Empty here; Unity's IExtensionProvider offers GetExtension for store-specific extensions.
    /// </summary>
    public interface IExtensionProvider
    {
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

        StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return s_Instance;
        }

        /// <summary>
        /// Fixed at GooglePlay here, whatever the build, where Unity reports the store the app was
        /// built for.
        /// </summary>
        public AndroidStore androidStore
        {
            get { return AndroidStore.GooglePlay; }
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        ConfigurationBuilder()
        {
        }

        /// <summary>
        /// The module argument is ignored here.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.RemoveAll(p => p.id == id);
            m_Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }

        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string title)
        {
            localizedTitle = title;
            localizedPriceString = "";
            isoCurrencyCode = "";
        }

        public decimal localizedPrice { get; private set; }

        public string localizedPriceString { get; private set; }

        public string localizedTitle { get; private set; }

        public string isoCurrencyCode { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, bool available)
        {
            this.definition = definition;
            availableToPurchase = available;
            // The title is the product id and the price stays zero and empty here; Unity fills
            // metadata from the store.
            metadata = new ProductMetadata(definition.id);
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase { get; private set; }

        public string transactionID { get; internal set; }

        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Product[] m_Products;

        internal ProductCollection(Product[] products)
        {
            m_Products = products;
        }

        public Product[] all
        {
            get { return m_Products; }
        }

        public Product WithID(string id)
        {
            return Array.Find(m_Products, p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Reports to the listener on the next frame: the builder's products, each with metadata
        /// from its id alone (no price is known here), or NoProductsAvailable for an empty builder.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Every configured product is marked available here; in Unity, availability comes from
            // the store's product list.
            var products = builder.m_Products.ConvertAll(d => new Product(d, true)).ToArray();
            FakeStore.NextFrame(() =>
            {
                if (products.Length == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                }
                else
                {
                    listener.OnInitialized(new FakeStore.Controller(listener, new ProductCollection(products)), new FakeStore.Extensions());
                }
            });
        }
    }

    /// <summary>
    /// The store behind UnityPurchasing: no payment is ever taken, so a purchase of a known product
    /// fails as PaymentDeclined on the next frame, unless a test approved it beforehand.
    /// </summary>
    public static class FakeStore
    {
        static bool s_ApproveNext;
        static int s_Transactions;

        /// <summary>
        /// Test-only: the next InitiatePurchase of a known product is delivered to ProcessPurchase
        /// with a transaction id and a plain receipt instead of failing.
        /// </summary>
        public static void ApproveNextPurchaseForTest()
        {
            s_ApproveNext = true;
        }

        internal static void NextFrame(Action action)
        {
            PluginCallbacks.Post("[UnityPurchasing]", action);
        }

        internal sealed class Extensions : IExtensionProvider
        {
        }

        internal sealed class Controller : IStoreController
        {
            readonly IStoreListener m_Listener;
            readonly ProductCollection m_Products;
            Product m_Pending;

            internal Controller(IStoreListener listener, ProductCollection products)
            {
                m_Listener = listener;
                m_Products = products;
            }

            public ProductCollection products
            {
                get { return m_Products; }
            }

            public void InitiatePurchase(string productId)
            {
                Product product = m_Products.WithID(productId);
                if (product == null)
                {
                    Product unknown = new Product(new ProductDefinition(productId, ProductType.Consumable), false);
                    NextFrame(() => m_Listener.OnPurchaseFailed(unknown, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                if (m_Pending != null)
                {
                    NextFrame(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                    return;
                }
                m_Pending = product;
                bool approved = s_ApproveNext;
                s_ApproveNext = false;
                NextFrame(() =>
                {
                    if (!approved)
                    {
                        m_Pending = null;
                        m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    string id = "FAKE-" + (++s_Transactions);
                    product.transactionID = id;
                    product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + id + "\",\"Payload\":\"" + id + "\"}";
                    if (m_Listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                    {
                        m_Pending = null;
                    }
                });
            }

            public void ConfirmPendingPurchase(Product product)
            {
                if (product != null && m_Pending != null && product.definition.id == m_Pending.definition.id)
                {
                    m_Pending = null;
                }
            }
        }
    }
}
