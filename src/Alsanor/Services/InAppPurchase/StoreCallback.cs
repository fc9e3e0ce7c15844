/*
 * Turns store events into listener calls and uses the controller to hold the product list.
 * Retrieval stores the products and then reports initialization. Purchase failures and successes
 * look up the matching product by id, and a success is finished on the store only when the
 * listener returns Complete; otherwise nothing is confirmed here.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alsanor.Services.InAppPurchase
{
    public class StoreCallback : IStoreCallback
    {
        private IStoreController _storeController;
        private IStoreListener _storeListener;

        public StoreCallback(IStoreController controller, IStoreListener listener)
        {
            _storeController = controller;
            _storeListener = listener;
        }

        public void OnProductsRetrieved(List<Product> products)
        {
            // Products must be set before OnInitialized so that the listener sees a populated
            // controller.
            _storeController.Products = products;
            _storeListener.OnInitialized(_storeController);
        }

        public void OnPurchaseFailed(PurchaseFailureDescription desc)
        {
            // purchasedProduct is null when the failed id is not in Products.
            var arg = new PurchaseFailedEventArgs()
            {
                message = desc.message,
                purchasedProduct = GetProductForId(desc.productId),
                reason = desc.reason
            };
            _storeListener.OnPurchaseFailed(arg);
        }

        public void OnPurchaseSucceeded(Transaction transaction)
        {
            var product = GetProductForId(transaction.productId);
            var args = new PurchaseEventArgs()
            {
                purchasedProduct = product,
                transaction = transaction
            };

            var result = _storeListener.ProcessPurchase(args);
            // Only Complete triggers ConfirmPendingPurchase; any other result confirms nothing
            // here.
            if (result == PurchaseProcessingResult.Complete)
            {
                _storeController.ConfirmPendingPurchase(product);
            }
        }

        public void OnSetupFailed(InitializationFailureReason reason)
        {
            _storeListener.OnInitializedFailed(reason);
        }

        public void OnLogNativeMessage(LogType type, string message)
        {
            _storeListener.OnLogNativeMessage(type,message);
        }

        public void OnPurchaseDeferred(string productId)
        {
            _storeListener.OnPurchaseDeferred(productId);
        }

        public void OnTransactionConsumed(string productId)
        {
            // Only listeners that also implement IDeprecatedStoreListener are told; others get no
            // call.
            var deprecationHandle = _storeListener as IDeprecatedStoreListener;
            if (deprecationHandle != null)
            {
                deprecationHandle.OnTransactionSucceeded(productId);
            }
        }

        /// <summary>
        /// Returns the first product with a matching id, or null when none matches. A null Products
        /// list makes FirstOrDefault throw ArgumentNullException.
        /// </summary>
        private Product GetProductForId(string productId)
        {
            return _storeController.Products.FirstOrDefault(p => p.productId == productId);
        }
    }

    public class PurchaseFailedEventArgs
    {
        public string message;
        public Product purchasedProduct;
        public PurchaseFailureReason reason;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
        public Transaction transaction;
    }

    public class PurchaseFailureDescription
    {
        public string message;
        public string productId;
        public PurchaseFailureReason reason;
    }
}
