/*
 * Holds one Apple product's id, title, description, price amount, currency code and price text.
 */
using UnityEngine;

namespace Alsanor.Services.InAppPurchase.Stores
{
	public struct AppleProduct
	{
		public string productId;
		public string title;
		public string description;
		public float priceAmount;
		public string currencyCode;
		public string priceText;
	}
}
