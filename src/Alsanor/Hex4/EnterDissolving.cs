/*
 * Dispatches the signal for adding score texts before entering the RenderDissolving phase.
 */
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4 {
	public class EnterDissolving : EnterPhase {
		[Inject] public IRound round { get; set; }
		[Inject] public AddScoreTextsSignal addScoreText { get; set; }
		
		public override void Execute() {
			addScoreText.Dispatch ();
			Enter(PhaseType.RenderDissolving);
		}
	}
}
