using System.Security.Cryptography.X509Certificates;

namespace Alsanor.Services.Core.Network.SSL
{
	/// <summary>
	/// Represents SBS implementation of ISbsCertificateValidator interface.
	/// </summary>
	public class SbsCertificateValidator : ISbsCertificateValidator
	{
		/// <summary>
		/// Instantiates SbsCertificateValidator.
		/// </summary>
		public SbsCertificateValidator()
		{
		}

		/// <summary>
		/// Method for checking SSL certificate validity. Accepts any certificate that was presented;
		/// chain validation is left to the platform.
		/// </summary>
		public bool IsCertificateValid(X509Certificate certificate)
		{
			// Rejects only a null certificate. The SbsNetworking callback checks for
			// SslPolicyErrors.None before calling this.
			return certificate != null;
		}
	}
}
