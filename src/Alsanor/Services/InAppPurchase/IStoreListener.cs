using UnityEngine;

namespace Alsanor.Services.InAppPurchase {
	public enum InitializationFailureReason
	{
    	/// <summary>
    	/// This enum is separate from PurchaseFailureReason. A cast between the two maps by number,
    	/// not by name.
    	/// </summary>
    	PurchasingUnavailable,
    	NoProductsAvailable,
    	AppNotKnown
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		UnknownTransaction,
		Unknown,
		/// <summary>
		/// This is the last member, with value 8. Its name says the purchase may be retried later.
		/// </summary>
		ServerSideValidationFailedTryAgainLater,

    }

    /// <summary>
    /// Returned by ProcessPurchase. Complete is zero and Pending is one.
    /// </summary>
    public enum PurchaseProcessingResult
	{
    	Complete,
    	Pending,
	}


	/// <summary>
	/// Defines an interface for getting notifications about the initialization of, and purchases made with, the in-app
	/// purchasing system.
	/// </summary>
	public interface IStoreListener
	{
  		/// <summary>
  		/// Called when Unity IAP is ready to make purchases.
  		/// <param name="controller">The store controller</param>
  		/// </summary>
 		void OnInitialized(IStoreController controller);

   		/// <summary>
   		/// Called when Unity IAP encounters an unrecoverable initialization error.
   		///
   		/// Note that this will not be called if Internet is unavailable; Unity IAP will attempt initialization until it becomes available.
   		/// <param name="error">The initialization error</param>
   		/// </summary>
   		void OnInitializedFailed(InitializationFailureReason error);

   		/// <summary>
   		/// Called when a purchase completes.
   		///
   		/// May be called more than once for a single purchase, e.g. for cloud purchases, or if a purchase is delivered while the Application is running.
   		/// <param name="e">Contains the transaction `product id` describing the associated product
   		/// and the associated receipt (if any).</param>
   		/// </summary>
   		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

   		/// <summary>
   		/// Called when a purchase fails.
   		/// <param name="e">Contains the `exception` describing the reason and the associated `product id`.</param>
   		/// </summary>
   		void OnPurchaseFailed(PurchaseFailedEventArgs e);

		/// <summary>
		/// Forwards native store log lines together with their Unity log level.
		/// </summary>
		void OnLogNativeMessage(UnityEngine.LogType type, string message);

		/// <summary>
		/// Deferred purchases arrive by product id only, with no event arguments.
		/// </summary>
		void OnPurchaseDeferred(string productId);

	}

}
