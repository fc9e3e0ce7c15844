/*
 * Lists product kinds; Consumable is the only member, with value zero.
 */
namespace Alsanor.Services.InAppPurchase.Configuration
{
	public enum ProductType {

		Consumable
	}
}
