namespace Alsanor.Services.InAppPurchase
{
	/// <summary>
	/// UnknownStore is zero, so an unset store id reads as unknown.
	/// </summary>
	public enum StoreId {

    	/// <summary>
    	/// Unknown store.  The store should usually be set to a specific store.
    	/// </summary>
    	UnknownStore,

    	/// <summary>
    	/// The Apple App Store, including Apple App Store sandboxes.
    	/// </summary>
    	AppleStore,

    	/// <summary>
    	/// The Android Google Play Store, including Google Play sandboxes.
    	/// </summary>
    	GooglePlayStore,

	}
}
