namespace Alsanor.Services.InAppPurchase.Stores
{
	/// <summary>
	/// The Android side of GooglePlayStore. Its results arrive as messages to the companion game
	/// object named in Initialize.
	/// </summary>
	public interface IAndroidNativeStore
	{
		void Initialize(string[] productIds, string companionGameObjectName, string publicKey);

		void MakePurchase(string productId);

		void ConsumePurchase(string productId);

		string GetProductData(string productId);

		GooglePlayStore.QueryState GetProductQueryState();

		void RefreshProductsAndTransactions();

		void SetForceInfoLog(bool status);

		void SetRelayLoggingToUnity(bool status);
	}
}
