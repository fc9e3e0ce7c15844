/*
 * Wraps a purchasing service behind the IStore API and passes its callbacks on to handlers the
 * caller sets. The caller must set every required handler, then call Setup. Setup sends the
 * product ids and platform settings to the service, and OnInitialized or OnInitializedFailed
 * updates the query state and raises ProductsLoadedEvent. A purchase ends in ProcessPurchase,
 * which asks ShouldFinishTransactionEvent whether to confirm it. Product ids that pass that check
 * are kept in PlayerPrefs until OnTransactionSucceeded removes them, so a pending purchase seen
 * again is confirmed without a second check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using AlsanorInAppPurchase=Alsanor.Services.InAppPurchase;

namespace Alsanor.InAppPurchase
{
	public class LegacyStore : IStore, AlsanorInAppPurchase.IStoreListener , AlsanorInAppPurchase.IDeprecatedStoreListener
	{
		public const string VALIDATED_TRANSACTIONS_PREF_KEY = "ValidatedTransactions";

		/// <summary>
		/// Product ids whose transaction passed the finish check but has not yet been reported as
		/// succeeded. The list mirrors the PlayerPrefs value written by
		/// persistValidatedTransactions.
		/// </summary>
		protected List<string> _validatedTransactions;
		protected ProductsLoadedEventHandler _productsLoadedEvent;
		protected ShouldFinishTransactionEventEventHandler _shouldFinishTransactionEvent;
		protected LogNativeMessageEventHandler _LogNativeMessageEvent;
		protected TransactionSucceededEventHandler _transactionSucceededEvent;
		protected TransactionDeferredEventHandler _transactionDeferredEvent;
		protected TransactionCancelledEventHandler _transactionCancelledEvent;
		protected TransactionFailedEventHandler _transactionFailedEvent;

		/// <summary>
		/// Starts as None, becomes InProgress in Setup, and is then set by OnInitialized or
		/// OnInitializedFailed.
		/// </summary>
		protected ProductQueryState _queryState = ProductQueryState.None;
		private AlsanorInAppPurchase.IStoreController _storeController;
		private StoreInitData _configuration;

		public LegacyStore()
		{
		}

		public AlsanorInAppPurchase.Product[] products {
			get {
					// Stays null until OnInitialized has stored the controller.
					return (_storeController != null) ? _storeController.Products.ToArray() : null;
			}
		}

		public ProductQueryState queryState {
			get {
				return _queryState;
			}
		}

		protected List<string> validatedTransactions	 {
			get {
				if (_validatedTransactions == null) {
					// Loaded from PlayerPrefs on first use only, splitting the stored string on
					// '|'. Every later read and write goes through the cached list.
					string[] ids = PlayerPrefs.GetString (VALIDATED_TRANSACTIONS_PREF_KEY).Split (IDS_DELIMITER);
					_validatedTransactions = new List<string> (ids);
				}
				return _validatedTransactions;
			}
		}

		#region IStore implementation

		private const char IDS_DELIMITER = '|';

		public ProductsLoadedEventHandler ProductsLoadedEvent {
			set {
				_productsLoadedEvent = value;
			}
		}


		public ShouldFinishTransactionEventEventHandler ShouldFinishTransactionEvent {
			set {
				_shouldFinishTransactionEvent = value;
			}
		}


		protected virtual Promises.Promise<bool> OnShouldFinishTransaction (AlsanorInAppPurchase.Transaction transaction)
		{
			// A product already in the list passed the check earlier, for example before a
			// restart, so its purchase is confirmed at once without calling the handler.
			if (validatedTransactions.Contains (transaction.productId)) {
				return Promises.Promise.WithAction (() => {
					_storeController.ConfirmPendingPurchase (productWithId(transaction.productId));
					return true;
				});
			}
			// If the handler's promise resolves true, the id is saved to PlayerPrefs before the
			// purchase is confirmed, so the result of the check outlives the session. If it
			// resolves false, the purchase is not confirmed and a ValidationError failure is
			// raised.
			return _shouldFinishTransactionEvent (transaction).QueueOnMainThread(result => {
				if (result) {
					validatedTransactions.Add (transaction.productId);
					persistValidatedTransactions ();
					_storeController.ConfirmPendingPurchase (productWithId(transaction.productId));
				}else {
					OnTransactionFailed (transaction.productId, TransactionErrorCode.ValidationError, string.Empty);
				}
			});
		}


		public LogNativeMessageEventHandler LogNativeMessageEvent {
			set {
				_LogNativeMessageEvent = value;
			}
		}


		public TransactionSucceededEventHandler TransactionSucceededEvent	 {
			set {
				_transactionSucceededEvent = value;
			}
		}


		public void OnTransactionSucceeded (string productId)	 {
			// Succeeded purchases no longer need a cached check, so the id is dropped and the
			// stored list is rewritten.
			validatedTransactions.Remove (productId);
			persistValidatedTransactions ();
			_transactionSucceededEvent (productId);
		}
			

		public TransactionDeferredEventHandler TransactionDeferredEvent {
			set {
				_transactionDeferredEvent = value;
			}
		}


		protected virtual void OnTransactionDeferred (string productId)
		{
			_transactionDeferredEvent (productId);
		}


		public TransactionCancelledEventHandler TransactionCancelledEvent {
			set {
				_transactionCancelledEvent = value;
			}
		}


		protected virtual void OnTransactionCancelled (string productId, string message)
		{
			_transactionCancelledEvent (productId, message);
		}


		public TransactionFailedEventHandler TransactionFailedEvent {
			set {
				_transactionFailedEvent = value;
			}
		}


		protected virtual void OnTransactionFailed (string productId , TransactionErrorCode errorCode, string message)
		{
			_transactionFailedEvent (productId, errorCode, message);
		}


		public virtual void Setup (StoreInitData data)
		{
			// Every handler except LogNativeMessageEvent must be set first, because the callbacks
			// invoke them without null checks.
			if (_productsLoadedEvent == null 
				|| _shouldFinishTransactionEvent == null
				|| _transactionSucceededEvent == null
				|| _transactionFailedEvent == null
				|| _transactionDeferredEvent == null
				|| _transactionCancelledEvent == null)
			{
				throw new System.InvalidOperationException ("You have to set all event handlers before you can call Setup Method.");
			}

			_configuration = data;
			_queryState = ProductQueryState.InProgress;
			// With initialization disabled, the state stays InProgress, the service is never
			// called and ProductsLoadedEvent is not raised.
			if (data.disableInitialization) {
				return;
			}

			var builder = new AlsanorInAppPurchase.Configuration.ConfigurationBuilder();
			builder.AddConsumableProducts(data.productIds);
			// The Apple and Google settings are used only on a device build that is not forced to
			// the stub store. The editor, other platforms and forced stub runs get generated stub
			// products.
			if(!data.forceStubStore && (Application.platform == RuntimePlatform.IPhonePlayer) && !UnityEngine.Application.isEditor)
			{
				builder.Configure<AlsanorInAppPurchase.Configuration.IAppleStoreConfiguration>().SetApplicationUserName(data.appUserName);
			}else if(!data.forceStubStore && (Application.platform == RuntimePlatform.Android) && !UnityEngine.Application.isEditor)
			{
				builder.Configure<AlsanorInAppPurchase.Configuration.IGooglePlayConfiguration>().SetPublicKey(data.publicKey);
			}
			else{

				// Each id gets a made-up title, description and a price equal to its index. For
				// ids ["a","b"], "a" gets priceAmount 0 and "$0", and "b" gets priceAmount 1 and
				// "$1".
				var products = new List<AlsanorInAppPurchase.Product>();
				for(var i=0;i<data.productIds.Length;i++)
				{
					var productId = data.productIds[i];
					var product = new AlsanorInAppPurchase.Product();
					product.productId = productId;
					product.title = "Title" + productId;
					product.description = "Description" + productId;
					product.priceAmount = (float)(i * 1);
					product.priceText = "$" + i;
					products.Add(product);
				}
				builder.Configure<AlsanorInAppPurchase.Configuration.IStubStoreConfiguration>().SetProducts(products);
			}
			// This object is passed as the listener, so the result comes back through
			// OnInitialized or OnInitializedFailed.
			AlsanorInAppPurchase.AlsanorPurchasing.Initialize(this, builder);
		}


		public void Purchase (string productId)
		{

			// There are three outcomes: a known product starts a purchase; an unknown id with
			// loaded products raises ProductNotAvailable; anything before the products load
			// throws.
			var product = productWithId (productId);
			if (product != null) {
				_storeController.InitiatePurchase (product);
			} else if (_storeController != null && _storeController.Products != null) {
				OnTransactionFailed (productId, TransactionErrorCode.ProductNotAvailable, "product does not exist");
			} else {
				throw new InvalidOperationException ("You didn't wait for products to load, or didn't use a product id received from the store. QueryState: " + _queryState + " productId: " + productId);
			} 
		}

		private AlsanorInAppPurchase.Product productWithId (string productId)
		{
			// Returns null both before initialization and when no product matches.
			if (_storeController == null || _storeController.Products == null) {
				return null;
			}

			return _storeController.Products.Find (p => p.productId == productId);
		}

		private void persistValidatedTransactions ()
		{
			// For example, the ids ["x","y"] are stored as "x|y".
			string joinedIds = string.Join (IDS_DELIMITER.ToString (), validatedTransactions.ToArray ());
			PlayerPrefs.SetString (VALIDATED_TRANSACTIONS_PREF_KEY, joinedIds);
		}
		#endregion

		


		#region IStoreListener implementation

		public void OnInitialized(AlsanorInAppPurchase.IStoreController controller)
		{
			_storeController = controller;
			// If fewer products come back than were configured, for example 2 of 3 ids, the state
			// is LessThanExpected rather than Success.
			if (controller.Products.Count < _configuration.productIds.Length) {
				_queryState = ProductQueryState.LessThanExpected;
			} else {
				_queryState = ProductQueryState.Success;
			}
			_productsLoadedEvent (_storeController.Products.ToArray(), _queryState);
		}

		public void OnInitializedFailed(AlsanorInAppPurchase.InitializationFailureReason error)
		{
			switch(error){
			case AlsanorInAppPurchase.InitializationFailureReason.PurchasingUnavailable:
				_queryState = ProductQueryState.PaymentIsDisabled;
				break;
			case AlsanorInAppPurchase.InitializationFailureReason.AppNotKnown:
				_queryState = ProductQueryState.Failed;
				break;
			case AlsanorInAppPurchase.InitializationFailureReason.NoProductsAvailable:
				_queryState = ProductQueryState.Failed;
				break;
			}
			// After a failed initialization, handlers receive null instead of a product array.
			_productsLoadedEvent (null, _queryState);
		}

		public AlsanorInAppPurchase.PurchaseProcessingResult ProcessPurchase(AlsanorInAppPurchase.PurchaseEventArgs e)
		{
			// The purchase is reported as Pending, so the service waits. Confirmation happens
			// later through ConfirmPendingPurchase in OnShouldFinishTransaction.
			OnShouldFinishTransaction (e.transaction).QueueOnMainThread ((bool r ) => {
				//do nothing
			});
			return AlsanorInAppPurchase.PurchaseProcessingResult.Pending;
		}


		public void OnPurchaseFailed(AlsanorInAppPurchase.PurchaseFailedEventArgs e)
		{
			// Maps service failure reasons to TransactionErrorCode values. Only UserCancelled is
			// raised as a cancellation; all other reasons go to TransactionFailedEvent.
			switch (e.reason) {
			case AlsanorInAppPurchase.PurchaseFailureReason.UserCancelled:
				OnTransactionCancelled (e.purchasedProduct.productId, e.message);
				break;
			case AlsanorInAppPurchase.PurchaseFailureReason.ExistingPurchasePending:
			case AlsanorInAppPurchase.PurchaseFailureReason.ProductUnavailable:
			case AlsanorInAppPurchase.PurchaseFailureReason.PaymentDeclined:
				OnTransactionFailed (e.purchasedProduct.productId, TransactionErrorCode.PaymentNotAllowed, e.message);
				break;
			case AlsanorInAppPurchase.PurchaseFailureReason.PurchasingUnavailable:
				OnTransactionFailed (e.purchasedProduct.productId, TransactionErrorCode.ProductNotAvailable, e.message);
				break;
			case AlsanorInAppPurchase.PurchaseFailureReason.SignatureInvalid:
				OnTransactionFailed (e.purchasedProduct.productId, TransactionErrorCode.ValidationError, e.message);
				break;
			case AlsanorInAppPurchase.PurchaseFailureReason.Unknown:
			case AlsanorInAppPurchase.PurchaseFailureReason.UnknownTransaction:
			default:
				OnTransactionFailed (e.purchasedProduct.productId, TransactionErrorCode.Unknown, e.message); 
				break;
			}
		}
		#endregion
		#region IDeprecatedListener implementation

		public void OnLogNativeMessage(LogType type, string message)
		{
			// The log handler is optional, unlike the handlers that Setup requires.
			if (_LogNativeMessageEvent != null)
			{
				_LogNativeMessageEvent(type, message);
			}
		}


		public void OnPurchaseDeferred(string productId)
		{
			OnTransactionDeferred(productId);
		}

		#endregion
	}
}
