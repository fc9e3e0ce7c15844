/*
 * Declares the callbacks a store implementation reports through: retrieved products, purchase
 * success with its transaction, purchase or setup failure, deferred purchases, consumed
 * transactions and native log messages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Alsanor.Services.InAppPurchase {
	public interface IStoreCallback {
		void OnProductsRetrieved(List<Product> products);

		void OnPurchaseFailed(PurchaseFailureDescription desc);

		void OnPurchaseSucceeded(Transaction transaction);

		void OnSetupFailed(InitializationFailureReason reason);

		void OnLogNativeMessage(UnityEngine.LogType type, string message);

		void OnPurchaseDeferred(String productId);

		void OnTransactionConsumed(String productId);
	}
}
