/*
 * Stores the injected identity conflict in the UI state and reads the target screen name from its
 * NewStateId, using an empty string when that holds no value.
 */
using Alsanor.Lambda;
using Alsanor.Lambda.Control.Monad;
using Alsanor.Services.Identity;

namespace Alsanor.Hex4
{
    public class ResolveIdentityConflict : strange.extensions.command.impl.Command
    {
        [Inject]
        public IdentityConflict identityConflict { get; set; }

        [Inject]
        public ManagedViewEventSignal managedViewEvent { get; set; }

        [Inject]
        public IUIState uiState { get; set; }

        public override void Execute()
        {
            uiState.identityConflictState.identityConflict = identityConflict;
            string screenName = uiState.identityConflictState.identityConflict.NewStateId.ValueOr(string.Empty);

            if (screenName != string.Empty)
            {
            }

        }
    }
}
