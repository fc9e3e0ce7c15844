/*
 * Forwards purchase, confirmation and refresh requests to one store, addressing products by
 * productId. Products is filled in by StoreCallback when the store reports the products it
 * retrieved.
 */
using System.Collections.Generic;
using Alsanor.Services.InAppPurchase.Stores;

namespace Alsanor.Services.InAppPurchase.Controller
{
    class StoreController : IStoreController
    {
        private IUnityStore _store;

        public StoreController(IUnityStore store)
        {
            _store = store;
        }

        public void InitiatePurchase(Product product)
        {
            InitiatePurchase(product.productId);
        }

        public void InitiatePurchase(string productId)
        {
            // The second argument to Purchase is always null here.
            _store.Purchase(productId, null);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            _store.FinishTransaction(product.productId);
        }
            
        public void ReinitializeProductsAndTransactions()
        {
            _store.RefreshProductsAndTransactions();
        }
            
        public List<Product> Products { get; set; }
    }
}
