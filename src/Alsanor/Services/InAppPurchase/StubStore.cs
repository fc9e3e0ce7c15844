/*
 * Fakes a store without any platform service, answering from a product list set through
 * SetProducts. Every request except Initialize does its work in an Async started with
 * StartOnMainThread, so callbacks come after the call returns. Initialize and SetProducts must
 * come first, since those closures use both the callback and the product list. Purchases succeed
 * instantly for any configured product and wait in pendingTransactions until finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.ThreadSafe.Async;
using Alsanor.Lambda.Data;
using Alsanor.Services.InAppPurchase.Configuration;

namespace Alsanor.Services.InAppPurchase
{

	internal class StubStore :
		Stores.IUnityStore,
		IStubStoreConfiguration
	{
		IStoreCallback _callback;
		List<Product> _products;
		/// <summary>
		/// Maps product id to its fake transaction until FinishTransaction removes it.
		/// </summary>
		Dictionary<string,Transaction> pendingTransactions = new Dictionary<string,Transaction>();

		public StubStore() {
		}

		public IStubStoreConfiguration SetProducts(List<Product> products)
		{
		    _products = products;
		    return this;
		}

		public void FinishTransaction (string productId)
		{
		    Lambda.Control.Concurrent.Async<Unit> async = () =>
		    {
		        // A product with no pending transaction is ignored silently, with no failure
		        // callback.
		        if(pendingTransactions.ContainsKey(productId))
		        {
		            pendingTransactions.Remove(productId);
		            _callback.OnTransactionConsumed(productId);
		        }

		        return Unit.Default;
		    };

		    async.StartOnMainThread();
		}

		public void Purchase (string productId, string developerPayload)
		{
		    Lambda.Control.Concurrent.Async<Unit> async = () =>
		    {
		        // Only products in the configured list can be bought. Any other id fails as
		        // ProductUnavailable.
		        var product = _products.Find(p => p.productId == productId);
		        if(product == null)
		        {
		            _callback.OnPurchaseFailed(new PurchaseFailureDescription
		            {
		                message = "Product not available",
		                productId = productId,
		                reason = PurchaseFailureReason.ProductUnavailable
		            });
		            return Unit.Default;
		        }

		        var fakeTransaction = new Transaction();
		        fakeTransaction.productId = productId;
		        fakeTransaction.storeId = StoreId.UnknownStore;
		        // Gets a fresh GUID as its id, with no receipt or signature and an unknown store
		        // id.
		        fakeTransaction.transactionId = Guid.NewGuid().ToString();

		        // An earlier pending purchase of the same product is replaced rather than refused.
		        pendingTransactions[fakeTransaction.productId] = fakeTransaction;
		        _callback.OnPurchaseSucceeded(fakeTransaction);

		        return Unit.Default;
		    };

		    async.StartOnMainThread();
		}

		public void RetrieveProducts (string[] products)
		{
		    Lambda.Control.Concurrent.Async<Unit> async = () =>
		    {
		        // The requested ids are ignored, and the whole configured list is reported.
		        _callback.OnProductsRetrieved(_products);
		        return Unit.Default;
		    };
		    async.StartOnMainThread();
		}


		public void Initialize (Alsanor.Services.InAppPurchase.IStoreCallback callback)
		{
			_callback = callback;
		}

		public void RefreshProductsAndTransactions()
		{
		    Lambda.Control.Concurrent.Async<Unit> async = () =>
		    {
		        // Sends the product list again, then replays each pending transaction as a success
		        // so unfinished ones can be handled again.
		        _callback.OnProductsRetrieved(_products);
		        foreach (var transaction in pendingTransactions.Values)
		        {
		            _callback.OnPurchaseSucceeded(transaction);
		        }

		        return Unit.Default;
		    };
		    async.StartOnMainThread();
		}
	}
}
