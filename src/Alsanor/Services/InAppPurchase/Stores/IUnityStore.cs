namespace Alsanor.Services.InAppPurchase.Stores
{
	/// <summary>
	/// A store the purchasing system drives; every answer comes back through the IStoreCallback
	/// given to Initialize.
	/// </summary>
	public interface IUnityStore
	{
		void Initialize(IStoreCallback callback);

		void RetrieveProducts(string[] products);

		void Purchase(string productId, string developerPayload);

		void FinishTransaction(string productId);

		void RefreshProductsAndTransactions();
	}
}
