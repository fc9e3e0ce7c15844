/*
 * Adapts the Google Play store to IUnityStore. Requests go out through IAndroidNativeStore, and
 * native results come back through GooglePlayStoreBehaviour as JSON or '|'-joined strings.
 * pendingTransactions keeps at most one open transaction per product id. Consumption takes two
 * steps: FinishTransaction only asks the native side to consume, and the entry is removed when the
 * TransactionSucceeded callback arrives. RetrieveProducts is what initializes the native store, so
 * the public key and logging options must be set before it and Initialize.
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
	/// Provides access for Android store service.
	/// </summary>
	public class GooglePlayStore : IUnityStore, IGooglePlayConfiguration
	{
		private readonly IAndroidNativeStore _androidNativeStore;
		private IStoreCallback _storeCallback;
		/// <summary>
		/// Passed to the native Initialize in RetrieveProducts.
		/// </summary>
		internal string _publicKey;
		bool _verboseLogging;
		private bool _loggingRelay;

		/// <summary>
		/// Maps product id to its purchased but not yet consumed transaction. It is filled by
		/// PaymentSucceeded and emptied by TransactionSucceeded.
		/// </summary>
		Dictionary<string,Transaction> pendingTransactions = new Dictionary<string,Transaction>();

		public GooglePlayStore(IAndroidNativeStore androidNativeStore = null)
		{
			_androidNativeStore = androidNativeStore ?? new AndroidNativeStore();
		}

		public IGooglePlayConfiguration SetPublicKey (string key)
		{
			_publicKey = key;
			return this;
		}

		public IGooglePlayConfiguration EnableVeboseLogging()
		{
			_verboseLogging = true;
			return this;
		}

		public IGooglePlayConfiguration EnableRelayLoggingToUnity()
		{
			_loggingRelay = true;
			return this;
		}

		/// <summary>
		/// Register the callback object, which will receive responses from this store clas.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void Initialize (IStoreCallback callback)
		{
			_storeCallback = callback;
			// These options only switch native logging on. They are applied when the callback is
			// registered.
			if(_verboseLogging) { _androidNativeStore.SetForceInfoLog(true); }
			if (_loggingRelay) { _androidNativeStore.SetRelayLoggingToUnity(true);}
		}

		/// <summary>
		/// Ask the store to refresh products and transactions currently pending
		/// resulting in more callback calls.
		/// Should be used to trigger renewed callback calls for not processed
		/// events, e.g. transactions.
		/// </summary>
		public void RefreshProductsAndTransactions()
		{
		    // Asks the native side to restart, which results in fresh product and purchase
		    // callbacks.
		    _androidNativeStore.RefreshProductsAndTransactions();
		}

		/// <summary>
		/// Call to finish a given transaction.
		/// This will finish all pending transactions, which are related to the
		/// given product identifier.
		/// </summary>
		/// <param name="productId">Product id.</param>
		public void FinishTransaction (string productId)
		{
		    if(pendingTransactions.ContainsKey(productId))
		    {
				// The pending entry stays until native confirmation arrives in
				// TransactionSucceeded, so Purchase keeps refusing this product in the meantime.
				_androidNativeStore.ConsumePurchase(productId);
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
			// Only one purchase per product may be open, so a product bought but not yet consumed
			// is rejected.
			if(pendingTransactions.ContainsKey(productId))
			{
				_storeCallback.OnPurchaseFailed(new PurchaseFailureDescription {
					reason = PurchaseFailureReason.ExistingPurchasePending,
					productId = productId,
					message = "trying to purchase a transaction that is already pending"
				});

				return;
			}
			_androidNativeStore.MakePurchase(productId);
		}

		/// <summary>
		/// Retrieves the products.
		/// </summary>
		/// <param name="products">Products.</param>
		public void RetrieveProducts (string[] products)
		{
		    // Hands the native side the product ids, the game object name its callbacks target,
		    // and the public key.
		    _androidNativeStore.Initialize(products, AlsanorPurchasing.CompanionGameObjectName, _publicKey);
		}

		/// <summary>
		/// Products the query finished.
		/// </summary>
		/// <param name="productIds">Product identifier.</param>  
		public void ProductsLoaded (string productIds)
		{
			// Reads the query state from the native side at callback time. Failed maps to
			// AppNotKnown and PaymentIsDisabled maps to PurchasingUnavailable. Every other state,
			// including LessThanExpected, goes on to build products.
			switch(getInternalQueryState())
		    {
				case QueryState.Failed:
					_storeCallback.OnSetupFailed(InitializationFailureReason.AppNotKnown);
					break;
				case QueryState.PaymentIsDisabled:
					_storeCallback.OnSetupFailed(InitializationFailureReason.PurchasingUnavailable);
		            break;
		        default:
		            // A null or empty id list is reported as NoProductsAvailable.
		            if (string.IsNullOrEmpty (productIds)) 
		            {
		                _storeCallback.OnSetupFailed (InitializationFailureReason.NoProductsAvailable);
		                return;
		            }
		            _storeCallback.OnProductsRetrieved (GetProductsFromIds (productIds));
					break;
			}
		}

		/// <summary>
		/// Payment the succeeds.
		/// </summary>
		/// <param name="purchaseJSON">Purchase json.</param>
		public void PaymentSucceeded (string purchaseJson)
		{
			Transaction transaction = getTransaction(purchaseJson);

			// The entry is recorded before success is reported, so a FinishTransaction made inside
			// the callback finds it.
			pendingTransactions[transaction.productId] = transaction;

			_storeCallback.OnPurchaseSucceeded(transaction);
		}
		
		/// <summary>
		/// Transaction the succeeded.
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		public void TransactionSucceeded (string productId)
		{
			// Removing an id that is not pending leaves the dictionary unchanged.
			_storeCallback.OnTransactionConsumed(productId);
			pendingTransactions.Remove(productId);
		}

		/// <summary>
		/// Transaction have been cancelled.
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		public void TransactionCancelled (string productId)
		{
		    // Whatever the parameter name says, the input is JSON with "message" and "sku" fields.
		    JSONNode jErrorCodeJSON = JSON.Deserialize(productId);
			_storeCallback.OnPurchaseFailed(new PurchaseFailureDescription {
				message = jErrorCodeJSON.GetString("message"), 
				productId = jErrorCodeJSON.GetString("sku"), 
				reason = PurchaseFailureReason.UserCancelled
			});
		}

		/// <summary>
		/// Transaction have failed.
		/// </summary>
		/// <param name="productIdAndErrorCode">Product identifier and error code.</param>
		public void TransactionFailed (string productIdAndErrorCode)
		{
            
		    // Every native failure is reported as Unknown, and the native message is kept as the
		    // text.
		    JSONNode jErrorCodeJSON = JSON.Deserialize(productIdAndErrorCode);
            _storeCallback.OnPurchaseFailed(new PurchaseFailureDescription
            {
                message = jErrorCodeJSON.GetString("message"),
                productId = jErrorCodeJSON.GetString("sku"),
                reason = PurchaseFailureReason.Unknown
            });
		}

		public void LogNativeMessage (LogType type, String message)
		{
			_storeCallback.OnLogNativeMessage(type, message);
		}

		#region JSON mappings

		/// <summary>
		/// The values match the integers the native GetProductQueryState returns, which are cast
		/// straight to this enum.
		/// </summary>
		public enum QueryState
		{
			NotInitialized = -1,
			InProgress = 0,
			Success = 1,
			LessThanExpected = 2,
			PaymentIsDisabled = 3,
			Failed = 4
		}
		
		QueryState getInternalQueryState()
		{
		    return _androidNativeStore.GetProductQueryState();
		}
		
		/// <summary>
		/// purchaseJson holds "rawData", itself a JSON string, and "signature". The raw string is
		/// kept verbatim as the receipt.
		/// </summary>
		Transaction getTransaction(string purchaseJson)
		{
			JSONNode jPurchase = JSON.Deserialize(purchaseJson);
			JSONNode jRawData = JSON.Deserialize((string)jPurchase["rawData"]);
			Transaction transaction = new Transaction {
				productId = (string)jRawData["productId"],
				transactionId = (string)jRawData["orderId"],
				receiptInBase64 = (string)jPurchase["rawData"],
				signature = (string)jPurchase["signature"],
				storeId = StoreId.GooglePlayStore
			};

			// When there is no orderId, the id is built as purchaseTime followed by productId. For
			// example, "1500" and "coins" give "1500coins".
			if (string.IsNullOrEmpty (transaction.transactionId)) 
			{
			    var s = (string)jRawData["purchaseTime"] + transaction.productId;
			    transaction.transactionId = s;
			}

            // Fetches the product's details from the native side again, only to fill the tracking
            // data.
            Product product = GetProductById (transaction.productId);
			
			if (product != null)
			{
				var culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
				culture.NumberFormat.NumberGroupSeparator = string.Empty;
				
				transaction.trackingData["price"] = product.priceAmount.ToString(culture);
                transaction.trackingData["currency"] = product.currencyCode;
                transaction.trackingData["price_currency_code"] = product.currencyCode;
                // Micros come as text from the native product data, or "0" when it had none.
                transaction.trackingData["price_amount_micros"] = product.priceAmountMicros.ToString();
			}
			
			return transaction;
		}

		/// <summary>
		/// Virtual, so a subclass can supply product data differently. The price is derived from
		/// the micros text. For example, "990000" becomes 0.99, and missing micros give 0.
		/// priceText is the store's display string.
		/// </summary>
		protected virtual Product productFromJsonString(string jsonData)
		{
			JSONNode jProduct = JSON.Deserialize(jsonData);
			string priceAmmountMicrosString = "0";
			if (jProduct.HasKey("price_amount_micros"))
			{
				priceAmmountMicrosString = jProduct["price_amount_micros"].AsString();
			}
			
			Product product = new Product {
				currencyCode = (String)jProduct["price_currency_code"],
				productId = (String)jProduct["productId"],
				title = (String)jProduct["title"],
				description = (String)jProduct["description"],
				priceText = (String)jProduct["price"],
				priceAmountMicros = priceAmmountMicrosString,
				priceAmount = float.Parse(priceAmmountMicrosString)/1000000f
			};
			return product;
		}


		
        #endregion
        #region getting products from productIdentifiers

        Product GetProductById(string productId)
        {
            var productDetailsJsonString = _androidNativeStore.GetProductData(productId);
            return productFromJsonString(productDetailsJsonString);
        }

        /// <summary>
        /// Splits the '|'-joined id list and fetches each product's details from the native side.
        /// </summary>
        List<Product> GetProductsFromIds(string productIds)
        {
            var productIdsArray = SplitIds(productIds);
            return productIdsArray.Select(GetProductById).ToList();
        }

        string[] SplitIds(string productsIdsString)
        {
            // A null or empty string gives an empty array.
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
