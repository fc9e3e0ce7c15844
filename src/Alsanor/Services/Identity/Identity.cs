/*
 * Declares the authentication callback that receives an optional Identity, a three-valued Google
 * Play validation result, and the provider interface exposing an Id and Authenticate.
 */
using UnityEngine;
using Alsanor.Lambda.Control.Monad;
using Promises;
using Alsanor.Services.Core.Storage;
using Alsanor.Services.Core.Network;
using Alsanor.Services.Core.Network.SSL;

namespace Alsanor.Services.Identity
{
	public delegate void AuthenticationResultHandler (Maybe<Identity> identity);

	internal enum GooglePlayValidationResult
	{
		Error,
		Invalid,
		Valid
	}

	public interface IIdentityProvider
	{
		string Id { get; }
		void Authenticate(AuthenticationResultHandler resultHandler);
	}
}
