using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Swaps the two items of a drag (or of a tap next to the selected cell) and lets
    /// RenderSnappingIn show it; its finish runs checkSwapping, which keeps or reverts the swap.
    /// Both cells must be neighbours, swappable and free of input blocking, otherwise nothing
    /// happens. The first valid pair of a drag swaps, whether it is a step or the end.
    /// </summary>
    public class HandleDragInput : Command
    {
        [Inject]
        public PairData pair { get; set; }

        [Inject]
        public IGamePhases phases { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        [Inject]
        public ICurrentMove move { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public MoveItemToSignal moveItemTo { get; set; }

        [Inject]
        public SetSelectionSignal setSelection { get; set; }

        public override void Execute()
        {
            int origin = pair.originIndex;
            int target = pair.targetIndex;

            if (phases.currentType != PhaseType.ReceivingInput || !IsValidSwap(origin, target))
            {
                return;
            }

            // The hint stays: checkSwapping clears it when the swap is kept, a reverted swap
            // leaves the board as hinted.
            if (move.target == HandleTapInput.SELECTED)
            {
                setSelection.Dispatch(move.origin, false);
            }

            // Both items are read before either moves, so each goes to the other's cell.
            Entity originItem = board.GetItemAt(LayerId.Items, origin);
            Entity targetItem = board.GetItemAt(LayerId.Items, target);

            move.origin = origin;
            move.target = target;
            moveItemTo.Dispatch(originItem, target, settings.snapInDuration, false);
            moveItemTo.Dispatch(targetItem, origin, settings.snapInDuration, false);

            phases.Enter(PhaseType.RenderSnappingIn);
        }

        bool IsValidSwap(int origin, int target)
        {
            if (origin == target || origin < 0 || target < 0 || origin >= board.count || target >= board.count)
            {
                return false;
            }
            return board.AreNeighbors(origin, target) &&
                itemHelper.IsSwappable(origin) && itemHelper.IsSwappable(target) &&
                !HandleTapInput.IsInputBlocked(board, origin) && !HandleTapInput.IsInputBlocked(board, target);
        }
    }
}
