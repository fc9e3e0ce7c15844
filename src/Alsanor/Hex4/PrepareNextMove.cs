/*
 * Decides what follows a move: it resets companion targets, lets spider and cream spreading play
 * out, lets the boss act, and otherwise readies the board for input. A dispatched spread sets a
 * half-second wait in a field that each Execute ticks down by the frame delta, and Execute returns
 * early while that wait is positive. Only when no spread and no boss action happen does it respawn
 * magnets, spawn climbers, rotate cannons and run PrepareMove, which refills and counts possible
 * moves before creating moves or handing the turn to input.
 */
using System.Collections.Generic;
using Entitas;
using calmefen.Base;
using strange.extensions.command.impl;


namespace Alsanor.Hex4
{
    public class PrepareNextMove : Command
    {
        /// <summary>
        /// Seconds still to wait after a spread; zero on a new instance and set to 0.5 on each
        /// dispatched spread.
        /// </summary>
        float viralSpreadingTime;

        [Inject] public IRound round { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public IRoundStats roundStats { get; set; }
        [Inject] public ICreamSpread viralSpread { get; set; }
        [Inject] public RefillDropItemsSignal handleRefillDroppables { get; set; }
        [Inject] public HandleCreamSpreadingSignal handleViralSpreading { get; set; }
        [Inject] public HandleSpiderSpreadingSignal handleSpiderSpreading { get; set; }
        [Inject] public IFindPossibleMovesHelper findPossibleMovesHelper { get; set; }
        [Inject] public CheckForCreamSpreadingSignal checkForViralSpreading { get; set; }
        [Inject] public IGamePhases phases { get; set; }
        [Inject] public InitInputSignal initInput { get; set; }
        [Inject] public CreatePossibleMovesSignal createPossibleMoves { get; set; }
        [Inject] public HandleLossSignal handleLoss { get; set; }
        [Inject] public RespawnMagnetsSignal respawnMagnets { get; set; }
        [Inject] public HandleSpawnClimberSignal handleSpawnClimber { get; set; }
        [Inject] public IBoss boss { get; set; }
        [Inject] public MoveBossSignal moveBoss { get; set; }
        [Inject] public ActivateBossActionSignal activateBossAction { get; set; }
        [Inject] public ActivateBossStunnedActionSignal activateBossStunnedAction { get; set; }
        [Inject] public CheckCreatePossibleMovesSignal checkCreatePossibleMoves { get; set; }
        [Inject] public RotateCannonsSignal rotateCannons { get; set; }
        [Inject] public TurnEndSignal turnEndSignal { get; set; }
        [Inject] public ResetCompanionTargetsSignal resetCompanionTargets { get; set; }
        [Inject] public IItemHelper itemHelper { get; set; }
        [Inject] public ITimeTicker timeTicker { get; set; }
        
        public override void Execute()
        {
            var hasViralSpreading = false;
            GlobalUtility.BeginProfilerSample("resetCompanionTargets");
            resetCompanionTargets.Dispatch();
            GlobalUtility.EndProfilerSample("resetCompanionTargets");

            // Example: 0.5 left with a delta of 0.2 leaves 0.3, which is still positive, so
            // Execute returns below.
            if (viralSpreadingTime > 0f) {
                viralSpreadingTime -= timeTicker.delta;
            }

            // The spider flag is cleared only after a dispatch; if it is set but no usable spider
            // factory exists, it stays set.
            if (IsSpiderSpreading()) {
                GlobalUtility.BeginProfilerSample("IsSpiderSpreading");
                viralSpreadingTime = 0.5f;
                handleSpiderSpreading.Dispatch();
                hasViralSpreading = true;
                viralSpread.isSpiderSpreading = false;
                GlobalUtility.EndProfilerSample("IsSpiderSpreading");
            } 

            if (viralSpread.isSpreading) {
                GlobalUtility.BeginProfilerSample("viralSpread.isSpreading");
                viralSpreadingTime = 0.5f;
                handleViralSpreading.Dispatch();
                hasViralSpreading = true;
                GlobalUtility.EndProfilerSample("viralSpread.isSpreading");
            }

            // A spread dispatched above has just set the wait to 0.5, so this return covers that
            // case too; the boss and move steps resume once the wait reaches zero.
            if (viralSpreadingTime > 0f) {
                return;
            }

            if(hasViralSpreading)
            {
                return;
            }


            // Exactly one of three branches runs. Both boss branches need executedAction to be
            // false and then set it, so neither runs again while it stays set.
            if(ShouldExecuteBossStunnedAction())
            {
                boss.executedAction = true;
                activateBossStunnedAction.Dispatch(0);
                boss.hitNumInStunned++;
            }
            else if(ShouldExecuteBossAction())
            {
                boss.executedAction = true;

                // With an empty or null pattern the boss does nothing, and PrepareMove is skipped
                // as well.
                if (!string.IsNullOrEmpty(boss.currentBossData.pattern))
                {
                    // A to L dispatch action index 0 to 11 ('C' gives 2), X dispatches -1 and M
                    // moves the boss; any other character dispatches nothing but still uses up its
                    // step.
                    char ch = boss.currentBossData.pattern[boss.currentActionIndex];
                    if (ch >= 'A' && ch < 'M')
                    {
                        activateBossAction.Dispatch((int)(ch - 'A'));
                    }
                    else if (ch == 'X')
                    {
                        activateBossAction.Dispatch(-1);
                    }
                    else if (ch == 'M')
                    {
                        moveBoss.Dispatch();
                    }
                    // Wraps around: pattern "ABM" at index 2 moves to 3 % 3 = 0.
                    boss.currentActionIndex = (boss.currentActionIndex + 1) % boss.currentBossData.pattern.Length;
                }
            }
            else
            {
                GlobalUtility.BeginProfilerSample("respawnMagnets");
                respawnMagnets.Dispatch();
                handleSpawnClimber.Dispatch();
                rotateCannons.Dispatch();
                GlobalUtility.EndProfilerSample("respawnMagnets");
                PrepareMove();
            }
        }

        /// <summary>
        /// True only when the spider flag is set and some cover holds a SPIDER factory that
        /// IsCoverConstrain does not exclude.
        /// </summary>
        bool IsSpiderSpreading()
        {
            if (!viralSpread.isSpiderSpreading) {
                return false;
            }

            for (var i = 0; i < board.count; i++) {
                var entity = board.GetItemAt(LayerId.Covers, i);
                if (!entity.HasComponent(CId.Factory)|| itemHelper.IsCoverConstrain(i))
                    continue;
                var factoryType = entity.GetComponent<FactoryType>(CId.Factory);
                if (factoryType.type != FactoryType.SPIDER)
                    continue;
                
                return true;
            }

            return false;
        }

        private bool ShouldExecuteBossStunnedAction()
        {
            var retVal = boss.currentBossData != null &&
                         !boss.executedAction &&
                         boss.isStunned;

            return retVal;
        }
        /// <summary>
        /// The first time all conditions hold while the boss is asleep, it only marks the boss
        /// awake and returns false, so that turn falls through to PrepareMove.
        /// </summary>
        private bool ShouldExecuteBossAction()
        {
            var retVal = boss.currentBossData != null &&
                         (round.lastActionType == LastActionType.Swap) &&
                         !boss.executedAction && !boss.isStunned;
            
            if (retVal && !boss.isWake)
            {
                boss.isWake = true;
                return false;
            }
            return retVal;
        }

        /// <summary>
        /// Dispatches the refill before searching all board indices for possible moves. With none
        /// found it asks for moves to be created; otherwise it checks cream spreading, initializes
        /// input, enters TurnEndActions and dispatches the turn end.
        /// </summary>
        void PrepareMove()
        {
            GlobalUtility.BeginProfilerSample("findPossibleMovesHelper");


            handleRefillDroppables.Dispatch();
            var possibleMoves = new List<PossibleMove>();
            findPossibleMovesHelper.Execute(possibleMoves, board.allIndices, false, true);
            GlobalUtility.EndProfilerSample("findPossibleMovesHelper");
            

            // The count, zero included, is logged only when createPossibleMove is set on the
            // round.
            if (round.createPossibleMove) {
                roundStats.possibleMovesHistory.Add(possibleMoves.Count);
            }

            if (possibleMoves.Count == 0) {
                
                GlobalUtility.BeginProfilerSample("createPossibleMoves");
                createPossibleMoves.Dispatch();
                GlobalUtility.EndProfilerSample("createPossibleMoves");
                
            } else {
                GlobalUtility.BeginProfilerSample("checkForViralSpreading");
                checkForViralSpreading.Dispatch();
                GlobalUtility.EndProfilerSample("checkForViralSpreading");

                GlobalUtility.BeginProfilerSample("initInput");
                initInput.Dispatch();
                GlobalUtility.EndProfilerSample("initInput");

                GlobalUtility.BeginProfilerSample("TurnEndActions");
                phases.Enter(PhaseType.TurnEndActions);
                GlobalUtility.EndProfilerSample("initInput");

                GlobalUtility.BeginProfilerSample("turnEndSignal");
                turnEndSignal.Dispatch();
                GlobalUtility.EndProfilerSample("turnEndSignal");
            }
        }
    }
}
