using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Services.InAppPurchase.Stores;

namespace Alsanor.Services.InAppPurchase.Stores
{
	/// <summary>
	/// Kept alive across scenes so Android callbacks always find their target object.
	/// </summary>
	public class GooglePlayStoreBehaviour : MonoBehaviour
	{
		public GooglePlayStore store;

		void Awake ()
		{
			DontDestroyOnLoad(transform.gameObject);
		}

		/// <summary>
		/// Products the query finished.
		/// </summary>
		/// <param name="productsIds">Product identifier.</param>  
		public void ProductsLoaded(string productsIds)
		{
			store.ProductsLoaded(productsIds);
		}

		/// <summary>
		/// Payment the succeeds.
		/// </summary>
		/// <param name="purchaseJson">Purchase json.</param>
		public void PaymentSucceeded(string purchaseJson)
		{
			store.PaymentSucceeded(purchaseJson);
		}

		/// <summary>
		/// Transaction the succeeded.
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		public void TransactionSucceeded(string productId)
		{
			store.TransactionSucceeded(productId);
		}

		/// <summary>
		/// Transaction have been cancelled.
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		public void TransactionCancelled(string productId)
		{
			store.TransactionCancelled(productId);
		}

		/// <summary>
		/// Transaction have failed.
		/// </summary>
		/// <param name="productIdAndErrorCode">Product identifier and error code.</param>
		public void TransactionFailed(string productIdAndErrorCode)
		{
			store.TransactionFailed(productIdAndErrorCode);
		}
	    
	    public void LogNativeMessage(string message)
		{
		    // Expects JSON with an int "level" and a string "message".
		    var packet = JSON.Deserialize(message);
		    store.LogNativeMessage(AndroidLogLevelToUnityLogType(packet.GetInt("level")), packet.GetString("message"));
		}

	    /// <summary>
	    /// Uses Android log priorities 2 to 7; any unknown level logs as LogType.Log.
	    /// </summary>
	    private LogType AndroidLogLevelToUnityLogType(int androidLogLevel)
	    {
	        switch (androidLogLevel)
	        {
	            case 7 :
	                return LogType.Assert;
	            case 3 :
	                return LogType.Log;
	            case 6 :
                    return LogType.Error;
	            case 4 :
	                return LogType.Log;
	            case 2 :
	                return LogType.Log;
	            case 5 :
	                return LogType.Warning;
                default:
	                return LogType.Log;
	        }
	    }
	}
}
