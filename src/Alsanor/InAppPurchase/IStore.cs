/*
 * Abstracts a platform store: callers assign write-only handlers for product loading, transaction
 * outcomes and native log messages, call Setup and Purchase, and read products and queryState.
 */
using Promises;

namespace Alsanor.InAppPurchase {
	public interface IStore {

		ProductsLoadedEventHandler ProductsLoadedEvent { set; }

		ShouldFinishTransactionEventEventHandler ShouldFinishTransactionEvent { set; }

		TransactionSucceededEventHandler TransactionSucceededEvent { set; }

		TransactionDeferredEventHandler TransactionDeferredEvent { set; }

		TransactionCancelledEventHandler TransactionCancelledEvent { set; }

		TransactionFailedEventHandler TransactionFailedEvent { set; }

		LogNativeMessageEventHandler LogNativeMessageEvent { set; }

		void Setup(StoreInitData data);

		void Purchase(string productId);

		Alsanor.Services.InAppPurchase.Product[] products { get; }

		ProductQueryState queryState { get; }

	}

}
