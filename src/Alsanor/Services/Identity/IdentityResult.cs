/*
 * Enumerates the seven outcomes of checking a primary identity, from none through verified to the
 * changed variants.
 */
using UnityEngine;
using Alsanor.Lambda.Control.Monad;
using Alsanor.Services.Core.Storage;

namespace Alsanor.Services.Identity
{
	public enum IdentityResult
	{
		NoPrimaryIdentity,
		IdentityUnverified,
		IdentityVerified,
		IdentityVerifiedFirstTime,
		IdentityChanged,
		IdentityChangedToNew,
		IdentityChangedFromNone
	}

}
