/*
 * Decides whether an X509 certificate is accepted, returning true or false.
 */
using System.Security.Cryptography.X509Certificates;

namespace Alsanor.Services.Core.Network.SSL
{
	public interface ISbsCertificateValidator
	{
		bool IsCertificateValid (X509Certificate certificate);
	}
}
