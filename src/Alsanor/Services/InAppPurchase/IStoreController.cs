using System.Collections.Generic;

namespace Alsanor.Services.InAppPurchase {
	/// <summary>
	/// The interface through which the stores can talk to other parts of Unity Purchasing and request services
	/// such as purchasing.
	/// </summary>
	public interface IStoreController
	{

    	/// <summary>
    	/// A representation of all products and their associated metadata and transactional information.
    	/// </summary>
   		List<Product> Products {
     		// Products has a setter, so the whole list can be replaced at once.
     		get;
      		set;
   		}

		void InitiatePurchase (Product product);

		/// <summary>
  		/// Initiates the purchase of a product with this specific productId, if it can be found in the Products collection.
  		/// </summary>
  		/// <param name="productId"></param>
  		void InitiatePurchase(string productId);

		/// <summary>
		/// Takes a Product object rather than a product id string.
		/// </summary>
		void ConfirmPendingPurchase(Product product);

		void ReinitializeProductsAndTransactions();

	}
}
