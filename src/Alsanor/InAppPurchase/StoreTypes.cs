/*
 * Defines the store's transaction error codes, which start at one, its product query states, and
 * the delegate signatures IStore events use. ShouldFinishTransactionEventEventHandler returns a
 * promise of bool for a transaction, and the products-loaded handler receives the product array
 * together with its query state.
 */
using Promises;
using UnityEngine;

namespace Alsanor.InAppPurchase {
	public enum TransactionErrorCode
	{
		ProductNotAvailable = 1,
		PaymentNotAllowed = 2,
		ValidationError = 3,
		Unknown = 4
	}

	public enum ProductQueryState {
		InProgress,
		Success,
		LessThanExpected,
		PaymentIsDisabled,
		Failed,
		None

	}

	public delegate void TransactionSucceededEventHandler(string productId);
	public delegate void TransactionDeferredEventHandler(string productId);
	public delegate void TransactionCancelledEventHandler(string productId, string message);
	public delegate void TransactionFailedEventHandler(string productId, TransactionErrorCode errorCode, string message);

	public delegate Promise<bool> ShouldFinishTransactionEventEventHandler(Alsanor.Services.InAppPurchase.Transaction transaction);

	public delegate void ProductsLoadedEventHandler(Alsanor.Services.InAppPurchase.Product[] products, ProductQueryState state);

	public delegate void LogNativeMessageEventHandler(LogType level, string message);


}
