using System.Runtime.InteropServices;

namespace Alsanor.Services.InAppPurchase.Stores
{
    /// <summary>
    /// Apple store native class.
    /// </summary>
    public class NativeAppleStore : INativeAppleStore
    {
        #region iOS Store
        /// <summary>
        /// Check if Apple store can make payments.
        /// </summary>
        /// <returns>The to make payments.</returns>
        [DllImport("__Internal")]
        public static extern bool canMakePayments ();

    	/// <summary>
        /// Adds the payment to transaction queue.
        /// </summary>
        /// <param name="productId">Product id.</param>
        /// <param name="quantity">Quantity.</param>
		/// <param name="appUserName">Store user name.</param>
        [DllImport("__Internal")]
        public static extern void addPayment (string productId, int quantity, string appUserName);

        /// <summary>
        /// Finish existing transaction.
        /// </summary>
        /// <param name="transactionId">Transaction identifier.</param>
        [DllImport("__Internal")]
        public static extern void finishTransaction (string transactionId);

        /// <summary>
        /// Gets the products from iTunes.
        /// </summary>
        /// <param name="productIds">Product identifiers.</param>
        /// <param name="count">Count.</param>
        [DllImport("__Internal")]
        public static extern void getProducts (string[] productIds, int count);

    	/// <summary>
        /// Retrieves the product with given identifier.
        /// </summary>
        /// <returns>The for identifier.</returns>
        /// <param name="productId">Product id.</param>
        [DllImport("__Internal")]
        public static extern string productForId (string productId);

    	/// <summary>
    	/// Retrieves the data for the given transaction id.
    	/// </summary>
    	/// <returns>The data for identifier.</returns>
    	/// <param name="transactionId">transaction id.</param>
        [DllImport("__Internal")]
        public static extern string transactionDataForId (string transactionId);
        
        /// <summary>
        /// Set the relay target for all native iOS store messages to the
        /// specified game object name.
        /// </summary>
        /// <param name="gameObjectName">Game object name.</param>
        [DllImport("__Internal")]
        public static extern void setGameObjectName (string gameObjectName);
        
        /// <summary>
        /// Set verbose logging.
        /// If set to true the native store will log more details for every
        /// received event.
        /// This is mainly for debugging purpose and can be helpful to
        /// identify problems.
        /// </summary>
        /// <param name="verbose">verbose logging.</param>
        [DllImport("__Internal")]
        public static extern void ios_setVerboseLogging (bool verbose);
        #endregion
    	
        #region INativeAppleStore
        /// <summary>
        /// Explicit interface members let AppleStore be given a test double in place of these
        /// native imports.
        /// </summary>
        void INativeAppleStore.AddPayment (string productId, int quantity, string appUserName)
        {
            addPayment(productId, quantity, appUserName);
        }

        void INativeAppleStore.FinishTransaction (string transactionId)
        {
            finishTransaction(transactionId);
        }

        void INativeAppleStore.GetProducts (string[] productIds, int count)
        {
            getProducts(productIds, count);
        }

        string INativeAppleStore.ProductForId (string productId)
        {
            return productForId(productId);
        }

        string INativeAppleStore.TransactionDataForId (string transactionId)
        {
            return transactionDataForId(transactionId);
        }

        void INativeAppleStore.SetGameObjectName (string gameObjectName)
        {
            setGameObjectName(gameObjectName);
        }
    	
    	void INativeAppleStore.SetVerboseLogging (bool verbose)
        {
            ios_setVerboseLogging(verbose);
        }

        bool INativeAppleStore.CanMakePayments ()
        {
            return canMakePayments();
        }
        #endregion
    }
}
