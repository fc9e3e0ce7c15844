using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Routes a tap on a board cell by phase: in the editor it paints the current brush, while a
    /// boost waits for targets it goes to the boost effect (BoostInputSignal, which ends in
    /// IBoost.HandleInput), and during input it selects the cell or, next to the selected cell,
    /// swaps the two like a drag. Cells blocked for input (tutorial, companion marks) are ignored.
    /// The companion skill confirms its own target (ComfirmAutoReleaseSkillArg), so taps during
    /// ActivatingCompanion do nothing, and tapping a special selects it like any swappable item.
    /// </summary>
    public class HandleTapInput : Command
    {
        /// <summary>
        /// ICurrentMove.target while move.origin is a selected cell waiting for its partner.
        /// </summary>
        public const int SELECTED = -1;

        /// <summary>
        /// ICurrentMove.target after a selection was cleared.
        /// </summary>
        public const int NO_SELECTION = -2;

        [Inject]
        public int index { get; set; }

        [Inject]
        public IGamePhases phases { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        [Inject]
        public ICurrentMove move { get; set; }

        [Inject]
        public IBoost boost { get; set; }

        [Inject]
        public BoostInputSignal boostInput { get; set; }

        [Inject]
        public EmptySignal emptySignal { get; set; }

        [Inject]
        public SetSelectionSignal setSelection { get; set; }

        [Inject]
        public HandleDragInputSignal handleDragInput { get; set; }

        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public ILayerMap layerMap { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public ResetItemSignal resetItem { get; set; }

        [Inject]
        public AddNewItemStackSignal addNewItemStack { get; set; }

        public override void Execute()
        {
            // A drag start arrives here as a tap; it only selects and never swaps.
            bool fromDrag = move.dragStarted;
            move.dragStarted = false;

            if (index < 0 || index >= board.count)
            {
                return;
            }

            switch (phases.currentType)
            {
                case PhaseType.LevelEditor:
                    Paint();
                    break;
                case PhaseType.ActivatingBoost:
                    if (boost.type != BoostType.None && !IsInputBlocked(board, index))
                    {
                        boostInput.Dispatch(boost, index, emptySignal);
                    }
                    break;
                case PhaseType.ReceivingInput:
                    Select(fromDrag);
                    break;
            }
        }

        public static bool IsInputBlocked(IBoard board, int index)
        {
            IList<Entity> items = board.GetItemsAt(index);
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].HasComponent(CId.InputBlocking))
                {
                    return true;
                }
            }
            return false;
        }

        void Select(bool fromDrag)
        {
            if (!board.IsOnBoard(index) || IsInputBlocked(board, index))
            {
                return;
            }

            bool hasSelection = move.target == SELECTED;
            int selected = move.origin;

            if (hasSelection && !fromDrag && selected != index && board.AreNeighbors(selected, index) && itemHelper.IsSwappable(index))
            {
                handleDragInput.Dispatch(new PairData(selected, index, true));
                return;
            }

            if (hasSelection)
            {
                setSelection.Dispatch(selected, false);
                move.target = NO_SELECTION;
                // Tapping the selected cell again only clears the selection.
                if (selected == index && !fromDrag)
                {
                    return;
                }
            }

            if (itemHelper.IsSwappable(index))
            {
                move.origin = index;
                move.target = SELECTED;
                setSelection.Dispatch(index, true);
            }
        }

        /// <summary>
        /// Writes the brush into the level data and rebuilds the cell from it, as the board was
        /// built at the start.
        /// </summary>
        void Paint()
        {
            // The editor model is bound only where the editor runs.
            if (injectionBinder.GetBinding(typeof(ILevelEditor)) == null)
            {
                return;
            }
            BrushData brush = injectionBinder.GetInstance<ILevelEditor>().currentBrush;

            string layerName = layerMap.Get(brush.layerId);
            int x = board.GetGridX(index);
            int y = board.GetGridY(index) + board.scrollOffset;
            level.SetToLayer(layerName, "types", x, y, brush.typeId);
            level.SetToLayer(layerName, "colors", x, y, brush.color.ToString());
            level.SetToLayer(layerName, "hitpoints", x, y, brush.hitpoints.ToString());
            level.SetToLayer(layerName, "options", x, y, brush.options.ToString());

            LayerId[] layers = { LayerId.Fields, LayerId.Items, LayerId.Covers, LayerId.Tutorial };
            foreach (LayerId layerId in layers)
            {
                // Empty slots return the board's shared placeholder, which has no position.
                Entity old = board.GetItemAt(layerId, index);
                if (old.HasComponent(CId.BoardPosition))
                {
                    resetItem.Dispatch(old);
                }
            }
            addNewItemStack.Dispatch(index);

            Entity item = board.GetItemAt(LayerId.Items, index);
            ItemColor itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
            if (itemColor != null && itemColor.id == ColorId.Random)
            {
                InitRandomColors.ApplyColor(itemFactory, item, index, round.GetRandomColor(false));
            }
        }
    }
}
