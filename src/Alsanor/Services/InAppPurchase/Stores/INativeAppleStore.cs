namespace Alsanor.Services.InAppPurchase.Stores
{
	/// <summary>
	/// The iOS side of AppleStore. Its results arrive as messages to the game object named with
	/// SetGameObjectName.
	/// </summary>
	public interface INativeAppleStore
	{
		void SetGameObjectName(string gameObjectName);

		void SetVerboseLogging(bool verbose);

		bool CanMakePayments();

		void GetProducts(string[] productIds, int count);

		void AddPayment(string productId, int quantity, string appUserName);

		void FinishTransaction(string transactionId);

		string ProductForId(string productId);

		string TransactionDataForId(string transactionId);
	}
}
