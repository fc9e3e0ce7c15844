/*
 * Moves the companion to Ready when ShouldCharge reports true; otherwise the companion's state is
 * left as it was.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4 {
    public class BoostActivateCompanionCharge : Command {

        public BoostActivateCompanionCharge ()
        {
        }

        [Inject]
        public ICompanion companion { get; set; }

        [Inject]
        public EnterReceivingInputSignal enterReceivingInput { get; set; }

        public override void Execute()
        {
            if (companion.ShouldCharge()) {
              companion.state = CompanionState.Ready;
            }
        }
    }
}
