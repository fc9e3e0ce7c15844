/*
 * Receives native iOS store messages, sent by method name to the companion game object, and hands
 * each string to the AppleStore assigned by AlsanorPurchasing. Awake keeps the object across scene
 * loads, and every native log line is forwarded at LogType.Log.
 */
using UnityEngine;
using Alsanor.Services.InAppPurchase.Stores;

namespace Alsanor.Services.InAppPurchase.Stores
{
	public class AppleStoreBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Must be assigned before native messages arrive. AlsanorPurchasing sets it right after
		/// adding the component.
		/// </summary>
		public AppleStore store;

		void Awake ()
		{
			DontDestroyOnLoad(transform.gameObject);
		}

		public void ProductsLoaded(string productsIds)
		{
			store.ProductsLoaded(productsIds);
		}

		public void TransactionSucceeded(string transactionId)
		{
			store.TransactionSucceeded(transactionId);
		}

		public void TransactionDeferred(string productId)
		{
			store.TransactionDeferred(productId);
		}

		public void TransactionCancelled(string productId)
		{
			store.TransactionCancelled(productId);
		}

		public void TransactionFailed(string productIdAndErrorCode)
		{
			store.TransactionFailed(productIdAndErrorCode);
		}

		public void LogNativeMessage(string message)
		{
			store.LogNativeMessage( LogType.Log, message );
		}
	}
}
