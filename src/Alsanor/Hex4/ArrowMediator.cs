/*
 * Drives the hint arrow view from tutorial and companion state. OnRegister and OnRemove both
 * refresh the score/objective and moves UI through the injected helpers, then add or remove
 * listeners on the tutorial step and hide signals; the removals mirror the additions so those
 * signals stop calling into a removed mediator. Both listeners end in UpdateArrow, which reads the
 * current tutorial step, companion state, game phase, round stats and settings.
 */
using Alsanor.Hex4;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{

    public class ArrowMediator : Mediator<IArrowView>
    {

        [Inject]
        public ShowTutorialStepSignal showTutorialStep { get; set; }

        [Inject]
        public HideTutorialSignal hideTutorial { get; set; }

        [Inject]
        public ICompanion companion { get; set; }

        [Inject]
        public IGamePhases gamePhases { get; set; }

        [Inject]
        public ITutorial tutorial { get; set; }

        [Inject]
        public IRoundStats roundStats { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public UpdateMovesUIHelper updateMovesUIHelper { get; set; }

        [Inject]
        public UpdateScoreAndObjectivesUIHelper updateScoreAndObjectivesUIHelper { get; set; }

        public override void OnRegister() {
            updateScoreAndObjectivesUIHelper.Execute();
            updateMovesUIHelper.Execute();

            showTutorialStep.AddListener(UpdateTutorialArrow);
            hideTutorial.AddListener(UpdateArrow);

            base.OnRegister();
        }

        public override void OnRemove()
        {
            updateScoreAndObjectivesUIHelper.Execute();
            updateMovesUIHelper.Execute();

            showTutorialStep.RemoveListener(UpdateTutorialArrow);
            hideTutorial.RemoveListener(UpdateArrow);

            base.OnRemove();
        }

        /// <summary>
        /// The step payload is ignored; the current step is read again from tutorial.
        /// </summary>
        private void UpdateTutorialArrow(TutorialViewData data)
        {
            UpdateArrow();
        }

        private void UpdateArrow()
        {
            TutorialStep step = tutorial.GetCurrentStep();

            bool isTutorialArrowVisible = (step != null && step.showArrow);

            bool isCompanionArrowVisible = (
                companion.state == CompanionState.Ready &&
                gamePhases.currentType == PhaseType.ReceivingInput &&
                roundStats.movesCompanionCharged >= settings.companionReminderArrowMovesAmount
            );

            // When the step shows no arrow but the companion condition holds, neither branch runs
            // and the view keeps its last state; e.g. companion Ready, phase ReceivingInput, 3
            // charged moves against a setting of 3.
            if (isTutorialArrowVisible)
            {
                view.Set(true, step.arrowPosition);
            }
            else if (!isCompanionArrowVisible)
            {
                view.Set(false, ArrowPostion.None);
            }
        }
    }
}
