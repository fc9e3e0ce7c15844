/*
 * Adapts the Apple store to IUnityStore. Requests go out through INativeAppleStore, and native
 * results come back as strings through AppleStoreBehaviour and are turned into IStoreCallback
 * events. pendingTransactions keeps at most one open transaction per product id. An entry is added
 * on a successful transaction and removed by FinishTransaction, and Purchase is refused while one
 * is open. Initialize must run first, since every callback path uses the stored callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Services.InAppPurchase.Configuration;
using Alsanor.Services.InAppPurchase;

namespace Alsanor.Services.InAppPurchase.Stores
{
	/// <summary>
	/// Provides access for Apple AppStore Services.
	/// </summary>
	public class AppleStore : IUnityStore, IAppleStoreConfiguration
	{
		/// <summary>
		/// Set by Initialize and dereferenced by every result handler and failure path.
		/// </summary>
		IStoreCallback _storeCallback;
		INativeAppleStore _nativeAppleStore;
		/// <summary>
		/// Holds the ids from the last RetrieveProducts call, which RefreshProductsAndTransactions
		/// reuses.
		/// </summary>
		string[] _products;
		string _applicationUserName;
		bool _verboseLogging;
		/// <summary>
		/// Error codes matched against the second '|' field of the string TransactionFailed
		/// receives.
		/// </summary>
		const string TRANSACTION_ERROR_NOT_AVAILABLE = "1";
		const string TRANSACTION_ERROR_NOT_ALLOWED = "2";
		/// <summary>
		/// Maps product id to its unfinished transaction. A later success for the same product
		/// overwrites the earlier entry.
		/// </summary>
		Dictionary<string,Transaction> pendingTransactions = new Dictionary<string,Transaction>();

		public AppleStore(INativeAppleStore nativeAppleStore = null)
		{
			// Uses the real native bridge unless another implementation is injected.
			_nativeAppleStore = nativeAppleStore ?? new NativeAppleStore();
		}

		public IAppleStoreConfiguration SetApplicationUserName (string value)
		{
			// Passed with every AddPayment call from Purchase.
			_applicationUserName = value;
			return this;
		}

		public IAppleStoreConfiguration EnableVeboseLogging()
		{
			// Takes effect only in Initialize, so it must be called before the store is
			// initialized.
			_verboseLogging = true;
			return this;
		}

		/// <summary>
		/// Register the callback object, which will receive responses from this store clas.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void Initialize (IStoreCallback callback)
		{
			_storeCallback = callback;
			// Native iOS callbacks are sent by name to this game object, so it must match the
			// object AlsanorPurchasing creates.
			_nativeAppleStore.SetGameObjectName(AlsanorPurchasing.CompanionGameObjectName);
			if(_verboseLogging) { _nativeAppleStore.SetVerboseLogging(true); }
		}

		/// <summary>
		/// Ask the store to refresh products and transactions currently pending
		/// resulting in more callback calls.
		/// Should be used to trigger renewed callback calls for not processed
		/// events, e.g. transactions.
		/// </summary>
		public void RefreshProductsAndTransactions()
		{
			// Requests the same products again, which leads to another ProductsLoaded callback.
			RetrieveProducts(_products);
		}

		/// <summary>
		/// Call to finish a given transaction.
		/// This will finish all pending transactions, which are related to the
		/// given product identifier.
		/// </summary>
		/// <param name="productId">Product id.</param>
		public void FinishTransaction (string productId)
		{
		    // Finishes the native transaction by its id, reports consumption, then removes the
		    // entry so the product can be bought again. An id with no pending entry is reported as
		    // an UnknownTransaction failure.
		    if(pendingTransactions.ContainsKey(productId))
		    {
				_nativeAppleStore.FinishTransaction(pendingTransactions[productId].transactionId);
				_storeCallback.OnTransactionConsumed(productId);
				pendingTransactions.Remove(productId);
			}
			else
			{
				_storeCallback.OnPurchaseFailed(new PurchaseFailureDescription {
					reason = PurchaseFailureReason.UnknownTransaction,
					productId = productId,
					message = "trying to consume a transaction that is not pending"
				});
			}
		}

		/// <summary>
		/// Purchase the specified productId and developerPayload.
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		/// <param name="developerPayload">Developer payload.</param>
		public void Purchase (string productId, string developerPayload)
		{
			if(pendingTransactions.ContainsKey(productId))
			{
				_storeCallback.OnPurchaseFailed(new PurchaseFailureDescription {
					reason = PurchaseFailureReason.ExistingPurchasePending,
					productId = productId,
					message = "trying to purchase a transaction that is already pending"
				});
				return;
			}
			// Always requests a quantity of 1.
			_nativeAppleStore.AddPayment(productId, 1, _applicationUserName);
		}

		/// <summary>
		/// Retrieves the products.
		/// </summary>
		/// <param name="products">Products.</param>
		public void RetrieveProducts (string[] products)
		{
			_products = products;
			// When payments are not possible, setup failure is reported and no product request is
			// made.
			if(!_nativeAppleStore.CanMakePayments())
			{
				_storeCallback.OnSetupFailed(InitializationFailureReason.PurchasingUnavailable);
				return;
			}
			_nativeAppleStore.GetProducts(products, products.Length);
		}

		/// <summary>
		/// productIds is a '|'-joined list. For example, "gems|coins" gives two products, each
		/// built from the native JSON for its id. A null or empty list gives zero products and a
		/// NoProductsAvailable setup failure.
		/// </summary>
		public void ProductsLoaded(string productIds)
		{
			List<Product> products = GetProductsFromIds(productIds);
			
			if (products.Count > 0)
			{
				_storeCallback.OnProductsRetrieved(products);
			}
			else
			{
				_storeCallback.OnSetupFailed(InitializationFailureReason.NoProductsAvailable);
			}
		}

		public void TransactionSucceeded(string transactionId)
		{
			// The transaction is recorded as pending before success is reported, so a
			// FinishTransaction made during the callback finds it.
			Transaction transaction = jsonToTransaction(_nativeAppleStore.TransactionDataForId(transactionId));
			pendingTransactions[transaction.productId] = transaction;
			_storeCallback.OnPurchaseSucceeded(transaction);
		}

		public void TransactionDeferred(string productId)
		{
			_storeCallback.OnPurchaseDeferred(productId);
		}

		public void TransactionCancelled(string productId)
		{
			_storeCallback.OnPurchaseFailed(new PurchaseFailureDescription {
				productId = productId,
				message = "Transaction cancelled",
				reason = PurchaseFailureReason.UserCancelled
			});
		}

		public void TransactionFailed(string productIdAndErrorCode)
		{
			string reason;
			// The input has the form "productId|code". For example, "coins|1" gives
			// ProductUnavailable, "coins|2" gives PaymentDeclined, and any other code gives
			// Unknown with the whole raw string in the message.
			string[] split = productIdAndErrorCode.Split('|');
			string productId = split[0];
			PurchaseFailureReason purchaseFailureReason;
			
			if(split[1].Equals(TRANSACTION_ERROR_NOT_AVAILABLE))
			{
				purchaseFailureReason = PurchaseFailureReason.ProductUnavailable;
				reason = "Product not available";
			}
			else if(split[1].Equals(TRANSACTION_ERROR_NOT_ALLOWED))
			{
				purchaseFailureReason = PurchaseFailureReason.PaymentDeclined;
				reason = "Payment not allowed";
			}
			else
			{
				purchaseFailureReason = PurchaseFailureReason.Unknown;
				reason = "Unknown reason (" + productIdAndErrorCode + ")";
			}
			
			_storeCallback.OnPurchaseFailed(new PurchaseFailureDescription {
				productId = productId,
				message = reason,
				reason = purchaseFailureReason
			});
		}

		public void LogNativeMessage (LogType type, String message)
		{
			_storeCallback.OnLogNativeMessage(type, message);
		}

		#region JSON mappings

		/// <summary>
		/// Builds a transaction from the native transaction JSON, then adds price tracking data
		/// taken from the product's native JSON.
		/// </summary>
		Transaction jsonToTransaction(string transactionJson)
		{
			JSONNode jTransaction = JSON.Deserialize(transactionJson);
			Transaction transaction = new Transaction {
				productId = jTransaction.GetString("productId"),
				transactionId = jTransaction.GetString("transactionId"),
				receiptInBase64 = jTransaction.GetString("receiptInBase64"),
				storeId = StoreId.AppleStore
			};
			
			Product product = jsonToProduct(_nativeAppleStore.ProductForId(transaction.productId));
			
			if (product != null)
			{
				// An en-US culture with no group separator makes the price text use '.' as the
				// decimal point on every device culture.
				var culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
				culture.NumberFormat.NumberGroupSeparator = string.Empty;
				
				transaction.trackingData["price"] = product.priceAmount.ToString(culture);
				transaction.trackingData["currency"] = product.currencyCode;
				transaction.trackingData["price_currency_code"] = product.currencyCode;
				// Micros are the price times one million, truncated to a whole number. For
				// example, 4.5 gives 4500000.
				transaction.trackingData["price_amount_micros"] = ((long)(product.priceAmount * 1000000)).ToString();
			}
			
			return transaction;
		}

		Product jsonToProduct(string productJson)
		{
			JSONNode jProduct = JSON.Deserialize(productJson);
			Product product = new Product {
				productId = jProduct.GetString("productId"),
				title = jProduct.GetString("title"),
				description = jProduct.GetString("description"),
				priceAmount = jProduct.GetFloat("priceAmount"),
				priceText = jProduct.GetString("priceText"),
				currencyCode = jProduct.GetString("currencyCode")
			};
			return product;
		}

		List<Product> GetProductsFromIds(string productIds)
		{
			var productIdsArray = SplitIds(productIds);
			return productIdsArray.Select(productId => jsonToProduct(_nativeAppleStore.ProductForId(productId))).ToList();
		}

		/// <summary>
		/// A null or empty string gives an empty array. Otherwise the string is split on '|'.
		/// </summary>
		string[] SplitIds(string productsIdsString)
		{
			string[] productIds = new string[0];
			if(!string.IsNullOrEmpty(productsIdsString))
			{
				productIds = productsIdsString.Split(new char[] { '|' });
			}
			return productIds;
		}

		#endregion
	}
}
