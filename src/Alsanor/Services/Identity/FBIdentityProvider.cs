/*
 * Lists four identity conflict kinds and declares a state provider that associates a primary or
 * secondary identity, returning either a result or a conflict with its continuation.
 */
using Alsanor.Lambda.Control.Monad;
using Promises;

namespace Alsanor.Services.Identity
{
	public enum ConflictType
	{
		OldIdStateVsNewIdState,
		OldIdStateVsNewId,
		OldStateVsNewIdState,
		None
	}

	public interface IStateProvider
	{
		Either<IdentityResult, IdentityConflictWithContinuation> AssociatePrimaryIdentity (PassBook passbook, Identity identity);
		Either<IdentityResult, IdentityConflictWithContinuation> AssociateSecondaryIdentity (PassBook passbook, Identity identity);
	}
}
