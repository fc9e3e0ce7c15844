using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Shuffles the swappable, uncovered normal gems among their cells until the board holds no
    /// combo and at least one possible move, then slides them there. With moves left the shuffled
    /// board is rendered and PrepareNextMove runs again; out of moves it goes on to the loss as
    /// HandleEndOfMoveHelper does, now with a playable board to continue on. When no arrangement
    /// works within the attempts, the round is lost with NoMovePossible.
    /// </summary>
    public class CreatePossibleMoves : Command
    {
        const int ATTEMPTS = 1000;

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        [Inject]
        public FindCombosHelper findCombos { get; set; }

        [Inject]
        public IFindPossibleMovesHelper findPossibleMoves { get; set; }

        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IGamePhases phases { get; set; }

        [Inject]
        public IUIState uiState { get; set; }

        [Inject]
        public MoveItemToSignal moveItemTo { get; set; }

        [Inject]
        public RespawnMagnetsSignal respawnMagnets { get; set; }

        [Inject]
        public HandleLossSignal handleLoss { get; set; }

        public override void Execute()
        {
            List<int> indices = new List<int>();
            List<Entity> gems = new List<Entity>();
            foreach (int index in board.allIndices)
            {
                Entity item = board.GetItemAt(LayerId.Items, index);
                if (item.HasComponent(CId.Normal_Gem) && itemHelper.IsSwappable(index) && !itemHelper.IsCoverConstrain(index))
                {
                    indices.Add(index);
                    gems.Add(item);
                }
            }

            List<Entity> order = new List<Entity>(gems);
            bool found = false;
            for (int attempt = 0; attempt < ATTEMPTS && !found && gems.Count > 1; attempt++)
            {
                order.Shuffle();
                Place(indices, order);
                found = !HasCombo() && HasPossibleMove();
            }

            bool outOfMoves = level.maxMoves > 0 && round.moves >= round.maxMoves;
            if (found)
            {
                // The board already holds the new order; each gem now slides from its old cell.
                for (int i = 0; i < indices.Count; i++)
                {
                    moveItemTo.Dispatch(order[i], indices[i], settings.moveDuration, false);
                }
            }
            else
            {
                Place(indices, gems);
            }

            if (outOfMoves)
            {
                respawnMagnets.Dispatch();
                phases.Enter(PhaseType.RenderMagnetBeforeLose);
            }
            else if (found)
            {
                phases.Enter(PhaseType.RenderResultingBoard);
            }
            else
            {
                uiState.defeatViewState.lossReason = LossReasonId.NoMovePossible;
                handleLoss.Dispatch(LossReasonId.NoMovePossible);
            }
        }

        void Place(List<int> indices, List<Entity> gems)
        {
            for (int i = 0; i < indices.Count; i++)
            {
                board.SetItemAt(LayerId.Items, gems[i], indices[i]);
            }
        }

        bool HasCombo()
        {
            List<Combo> combos = new List<Combo>();
            findCombos.Execute(combos, board.allIndices, true);
            return combos.Count > 0;
        }

        bool HasPossibleMove()
        {
            List<PossibleMove> moves = new List<PossibleMove>();
            findPossibleMoves.Execute(moves, board.allIndices, true, true);
            return moves.Count > 0;
        }
    }
}
