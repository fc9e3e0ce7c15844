/*
 * Takes a product list for a stub store and returns the configuration interface for chaining.
 */
using System.Collections.Generic;

namespace Alsanor.Services.InAppPurchase.Configuration {
	public interface IStubStoreConfiguration : IStoreConfiguration {

		IStubStoreConfiguration SetProducts(List<Product> products);
	}
}
