using UnityEngine;
using Alsanor;

namespace Alsanor.Services.InAppPurchase.Stores
{
    /// <summary>
    /// Android store native class.
    /// </summary>
    public class AndroidNativeStore : IAndroidNativeStore
    {
        #region Android Store
        /// <summary>
        /// Both Java classes are looked up when the store is constructed, so this type can only be
        /// created on Android.
        /// </summary>
        AndroidJavaClass androidNative = new AndroidJavaClass("com.alsanor.androidstore.UnityBridge");
        AndroidJavaClass iabHelper = new AndroidJavaClass("com.alsanor.androidstore.utils.IabHelper");
        
        #endregion

        #region IAndroidNativeStore
        /// <summary>
        /// Consume transaction with given product identifier
        /// </summary>
        /// <param name="productId">Product id.</param>
        public void ConsumePurchase(string productId)
        {
            androidNative.CallStatic("ConsumePurchase", productId);
        }

        /// <summary>
        /// Make Purchase of given productId
        /// </summary>
        /// <param name="productId">Product identifier.</param>
        public void MakePurchase(string productId)
        {
            androidNative.CallStatic("MakePurchase", productId);
        }

        /// <summary>
        /// Initialize the store for given products, gameobject and public key.
        /// </summary>
        /// <param name="productIds">Product identifiers.</param>
        /// <param name="companionGameObjectName">Companion game object name.</param>
        /// <param name="publicKey">Public key.</param>
        public void Initialize(string[] productIds, string companionGameObjectName, string publicKey)
        {
            androidNative.CallStatic("Initialize", productIds, companionGameObjectName, publicKey);
        }

        public GooglePlayStore.QueryState GetProductQueryState()
        {
            // The int from Java is cast directly, so its values must match the QueryState numbers.
            return (GooglePlayStore.QueryState) androidNative.CallStatic<int>("GetProductQueryState");
        }

        /// <summary>
        /// Gets the product data.
        /// </summary>
        /// <returns>The product data.</returns>
        /// <param name="productId">Product identifier.</param>
        public string GetProductData(string productId)
        {
            return androidNative.CallStatic<string>("GetProductData", productId);
        }

        /// <summary>
        /// Sets the force info log.
        /// </summary>
        /// <param name="status">If set to <c>true</c> status.</param>
        public void SetForceInfoLog(bool status)
        {
            iabHelper.SetStatic<bool>("ForceInfoLog", status);
        }

        public void RefreshProductsAndTransactions()
        {
            // The refresh restarts the native bridge rather than running a separate query.
            androidNative.CallStatic("Restart");
        }
        
        public void SetRelayLoggingToUnity(bool status)
        {
            iabHelper.SetStatic<bool>("RelayLogMessagesToUnity", status);
        }

        #endregion
        
    }
}
