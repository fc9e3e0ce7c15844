/*
 * Runs the end-of-round bonus sequence as a small state machine keyed on lastHurrah.nextPhase.
 * Each execution handles one step, stores the step that follows in nextPhase and enters a phase.
 * Scoring first activates any activatable items still waiting. When none are left, it sets the
 * bonus score multiplier and moves on to fireworks. Fireworks refreshes the UI, adds score texts
 * and ends the turn. Clean-up counts a refill and leads to render-refilling, and any other value
 * finishes the sequence by dispatching the finished signal.
 */
using UnityEngine;
using Entitas;

namespace Alsanor.Hex4
{
    public class HandleLastHurrahPhase : HandleScreenFlow
    {
        [Inject]
        public ILastHurrah lastHurrah { get; set; }

        [Inject]
        public IScore score { get; set; }

        [Inject]
        public HandleLastHurrahFinishedSignal handleLastHurrahFinished { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public AddScoreTextsSignal addScoreText { get; set; }

        [Inject]
        public TurnEndSignal turnEndSignal { get; set; }
        [Inject]
        public UpdateMovesUIHelper updateMovesUIHelper { get; set; }

        [Inject]
        public UpdateScoreAndObjectivesUIHelper updateScoreAndObjectivesUIHelper { get; set; }

        [Inject]
        public EnterRenderRefillingSignal enterRenderRefillingSignal { get; set; }

        public override void Execute()
        {
            switch (lastHurrah.nextPhase)
            {
                case PhaseType.LastHurrahScoring:
                    // While items were newly activated, they are handled first and nextPhase stays
                    // at Scoring, so a later pass checks the board again.
                    if (LastHurrahHelper.ActivateItems(board, settings))
                    {
                        phases.Enter(PhaseType.LastHurrahHandleItems);
                    }
                    else
                    {
                        // The multiplier is set only once nothing is left to activate, so it
                        // applies to the scoring that follows the activations.
                        score.SetMultiplier(settings.lastHurrahScoreMultiplier);
                        lastHurrah.nextPhase = PhaseType.LastHurrahRenderFireworks;
                        phases.Enter(PhaseType.LastHurrahScoring);
                    }
                    break;
                case PhaseType.LastHurrahRenderFireworks:
                    updateScoreAndObjectivesUIHelper.Execute();
                    updateMovesUIHelper.Execute();
                    addScoreText.Dispatch();
                    lastHurrah.nextPhase = PhaseType.LastHurrahCleanUp;
                    phases.Enter(PhaseType.LastHurrahRenderFireworks);
                    // The turn-end signal is sent only after the fireworks phase has been entered.
                    turnEndSignal.Dispatch();
                    break;
                case PhaseType.LastHurrahCleanUp:
                    // Each clean-up pass adds one to lastRefillingCount before handing over to
                    // render-refilling.
                    lastHurrah.lastRefillingCount += 1;
                    lastHurrah.nextPhase = PhaseType.RenderRefilling;
                    phases.Enter(PhaseType.LastHurrahCleanUp);
                    break;
                case PhaseType.RenderRefilling:
                    enterRenderRefillingSignal.Dispatch();
                    break;
                // Any nextPhase value not listed above, including one set by other commands, ends
                // the sequence.
                default:
                    handleLastHurrahFinished.Dispatch();
                    break;
            }
        }
    }
}
