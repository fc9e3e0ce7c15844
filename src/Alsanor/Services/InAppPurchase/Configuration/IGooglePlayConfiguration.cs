namespace Alsanor.Services.InAppPurchase.Configuration {
	public interface IGooglePlayConfiguration : IStoreConfiguration {

		/// <summary>
		/// Sets the public key.
		/// </summary>
		/// <param name="key">Key used to decrypt the signature.</param>
		IGooglePlayConfiguration SetPublicKey(string key);

		/// <summary>
		/// Turn on verbose logging when native impl exists for their platform
		/// </summary>
		IGooglePlayConfiguration EnableVeboseLogging();


		/// <summary>
		/// Returns the configuration like the other setters, so it can be chained after
		/// EnableVeboseLogging.
		/// </summary>
		IGooglePlayConfiguration EnableRelayLoggingToUnity();

	}
}
