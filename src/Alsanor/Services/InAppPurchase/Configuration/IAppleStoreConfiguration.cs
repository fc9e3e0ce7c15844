namespace Alsanor.Services.InAppPurchase.Configuration {
	/// <summary>
	/// Each setter returns the interface itself, so calls can be chained one after another.
	/// </summary>
	public interface IAppleStoreConfiguration : IStoreConfiguration
	{
		/// <summary>
		/// Sets the opaque string which will allow the store to return u.
		/// THIS VALUE MUST NOT BE THE USER'S APPLE ID.  Opaquely obfuscate
		/// the user ID to an 8-32 character trimmed ASCII string (e.g. base-64 encoding).
		/// </summary>
		IAppleStoreConfiguration SetApplicationUserName(string value);

		/// <summary>
		/// Turn on verbose logging when native impl exists for their platform
		/// </summary>
		IAppleStoreConfiguration EnableVeboseLogging();

	}
}
