using System.Collections.Generic;

namespace Alsanor.Services.InAppPurchase
{
	/// <summary>
	/// Transaction contains the transaction details, which are necessary for further in game processing.
	/// </summary>
	public class Transaction
	{
		public StoreId storeId;
		public string transactionId;
		public string productId;
		public string receiptInBase64 = null;
		public string signature = null;
        /// <summary>
        /// Filled only when product data is found; otherwise it stays empty.
        /// </summary>
        public Dictionary<string, object> trackingData = new Dictionary<string, object>();
    }
	
	
}
