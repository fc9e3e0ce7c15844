/*
 * Runs one pass of board resolution: it runs the recycler, scans the whole board for combos,
 * collects activated items, and lets droppables on exit cells leave. It then picks exactly one
 * follow-up. Combos take priority and are processed as a cascade. Otherwise, activated or exiting
 * items, or the caller's flag, lead to item handling. Otherwise, after a user drag, climbers are
 * handled and either item handling or the switcher phase follows; without a drag, the end-of-move
 * handler runs. Every pass ends by raising a combo-animation event with the cascade count.
 */
using System.Collections.Generic;
using Entitas;
using Prineza;
using calmefen;

namespace Alsanor.Hex4 {
    public class FindAndDissolveCombosHelper {
        [Inject]
        public FindCombosHelper findCombosHelper { get; set; }
        [Inject]
        public FindActivatedHelper findActivated { get; set; }
        [Inject]
        public IProcessCombosHelper processCombosHelper { get; set; }
        [Inject]
        public IGamePhases phases { get; set; }
        [Inject]
        public IBoard board { get; set; }
        [Inject]
        public HandleEndOfMoveHelper handleEndOfMove { get; set; }
        [Inject]
        public IRoundStats roundStats { get; set; }
        [Inject]
        public RecycleSystem recycler { get; set; }
        [Inject]
        public EnterHandleItemsSignal enterHandleItems { get; set; }
        [Inject]
        public HandleClimbingHelper handleClimbing { get; set; }
        [Inject]
        public SetCompanionCharacterAnimationSignal setCompanionCharacterAnimation { get; set; }
        [Inject]
        public ICompanion companion { get; set; }
        [Inject]
        public IClimber climber { get; set; }
        [Inject]
        public IRound round { get; set; }
        [Inject]
        public EnterSwitcherSystemSignal enterSwitchSystem { get; set; }
        [Inject]
        public UpdatePipeMoveSignal updatePipeMove { get; set; }
        [Inject]
        public HandleDroppableHelper handleDroppableHelper { get; set; }

        /// <summary>
        /// alwaysHandleItems forces the item-handling branch when no combo was found, even if
        /// nothing is activated or exiting.
        /// </summary>
        public void Execute(bool alwaysHandleItems) {
            recycler.Execute();

            // Find all combos.
            List<Combo> combos = new List<Combo>();
            // Searches every board index with quitEarly false, so every cluster of at least the
            // round's minimum length is collected, not only the first.
            findCombosHelper.Execute(combos, board.allIndices, false);

            // Find all the indices of the matchables that are activated.
            List<Entity> activatedIndices = new List<Entity>();
            findActivated.Execute(activatedIndices);

            List<Entity> exitingItems = new List<Entity>();
            // Droppables standing on an exit are removed here, before the branch choice, so that
            // their leaving can route the flow to item handling below.
            handleDroppableHelper.Execute(exitingItems);

            // Combos win over activated or exiting items: when both exist, only combos are handled
            // on this pass. The cascade counter incremented on entry to this branch feeds comboNum
            // at the end.
            if (combos.Count > 0) {
                // Handle combos.
                roundStats.amountCascades++;
                processCombosHelper.Execute(combos, false);

                // While the companion is in the "aseru" state the combo animation is skipped;
                // otherwise it is sent as a looping animation both through the signal and as an
                // avatar event.
                if (companion.currentState != "aseru") {
                    setCompanionCharacterAnimation.Dispatch("combo", true);
                    var avatarAnimationEventData = new GamingEventArgs.UpdateAvatarAnimationEventArg();
                    avatarAnimationEventData.animationName = "combo";
                    avatarAnimationEventData.isLoop = true;
                    this.InvokeEvent(avatarAnimationEventData);
                }
            }
            else if (activatedIndices.Count > 0 ||
                     exitingItems.Count > 0 ||
                     alwaysHandleItems) {
                // Handle items when needed.
                enterHandleItems.Dispatch();
            }
            else {
                // If the player has made a move and there are climbers they may have changed
                // position. Up position change means also need to check if new combos appeared.
                var isClimbing = new ReturnValue<bool>();
                // Climbers are handled only after a user drag; on other passes isClimbing stays
                // false.
                if (round.isUserDrag) {
                    handleClimbing.Execute(isClimbing);
                    // Rebuilds the top-reached climber list once climbing has been handled.
                    CheckTopClimbers();
                }
                else {
                    isClimbing.value = false;
                }

                // A climber that moved up may have formed new combos, so item handling runs again
                // instead of ending the move.
                if (isClimbing.value) {
                    enterHandleItems.Dispatch();
                }
                else if (round.isUserDrag) {
                    // Clearing the drag flag means the next pass that reaches this branch without
                    // combos, activations or climbing goes to handleEndOfMove instead of the
                    // switcher.
                    round.isUserDrag = false;

                    updatePipeMove.Dispatch();
                    enterSwitchSystem.Dispatch();
                }
                else {
                    handleEndOfMove.Execute();
                }
            }

            var evtArg = new GamingEventArgs.PlayCombosAnim();
            evtArg.comboNum = roundStats.amountCascades;
            // isLastCombo is true exactly when this pass found no combo; after two cascades, the
            // third, empty pass reports comboNum 2 with isLastCombo true.
            evtArg.isLastCombo = combos.Count <= 0;
            this.InvokeEvent(evtArg);
        }

        /// <summary>
        /// Drops every entity without a board position from climber.climbersReachedTop, keeping the
        /// others in order; the list is copied first because it is cleared and refilled in place.
        /// </summary>
        void CheckTopClimbers() {
            if (climber.climbersReachedTop.Count > 0) {
                List<Entity> climbersReachedTopCache = new List<Entity>(climber.climbersReachedTop);
                climber.climbersReachedTop.Clear();

                for (int i = 0; i < climbersReachedTopCache.Count; i++) {
                    Entity item = climbersReachedTopCache[i];
                    if (item.HasComponent(CId.BoardPosition)) {
                        climber.climbersReachedTop.Add(item);
                    }
                }
            }
        }
    }
}
