namespace Alsanor.Services.InAppPurchase
{
	/// <summary>
	/// Product contains the relevant information to display a product.
	/// Is is assembled from the Android/iOS specific product json response.
	/// </summary>
	public class Product
	{
		public string productId;
		public string title;
		public string description;
		public float priceAmount;
		public string currencyCode;
		public string priceText;
		/// <summary>
		/// Kept as a string exactly as the store sent it; Apple products leave it null.
		/// </summary>
		public string priceAmountMicros;
	}
}
