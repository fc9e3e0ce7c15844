namespace Alsanor.Services.InAppPurchase.Configuration
{
	/// <summary>
	/// What ConfigurationBuilder.Configure hands out: the store's own settings, one interface per
	/// store.
	/// </summary>
	public interface IStoreConfiguration
	{
	}
}
