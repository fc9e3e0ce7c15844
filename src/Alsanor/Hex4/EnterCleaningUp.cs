/*
 * Enters the cleaning-up phase when executed and does nothing else.
 */
using Entitas;

namespace Alsanor.Hex4 {
	public class EnterCleaningUp : EnterPhase {
		public override void Execute() {
			Enter(PhaseType.CleaningUp);
		}
	}
}
