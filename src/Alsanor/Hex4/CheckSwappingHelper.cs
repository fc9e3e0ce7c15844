using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Runs when the swap animation (RenderSnappingIn) ends; both pieces already stand in their
    /// new cells. A swap is kept when it makes a combo or moves a special (AlwaysSwappable): it
    /// then counts as a move, the specials are activated and the round goes on through
    /// FindAndDissolveCombosHelper. Any other swap is snapped back.
    /// </summary>
    public class CheckSwappingHelper
    {
        [Inject]
        public ICurrentMove move { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IRoundStats roundStats { get; set; }

        [Inject]
        public ITutorial tutorial { get; set; }

        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game { get; set; }

        [Inject]
        public FindCombosHelper findCombos { get; set; }

        [Inject]
        public FindAndDissolveCombosHelper findAndDissolveCombos { get; set; }

        [Inject]
        public PostSwapCompanionHelper postSwapCompanion { get; set; }

        [Inject]
        public ReloadAfterSwap reloadAfterSwap { get; set; }

        [Inject]
        public TutorialGemSwapHappendHelper tutorialGemSwapHappend { get; set; }

        [Inject]
        public RevertSwappingSignal revertSwapping { get; set; }

        [Inject]
        public ResetHintHelper resetHint { get; set; }

        public void Execute()
        {
            // The dragged piece went from origin to target.
            Entity targetItem = board.GetItemAt(LayerId.Items, move.target);
            Entity originItem = board.GetItemAt(LayerId.Items, move.origin);

            bool specialSwap = IsSpecialSwap(originItem, targetItem);
            if (!specialSwap && !HasCombo())
            {
                round.illegalMoves++;
                revertSwapping.Dispatch();
                return;
            }

            // The hinted move may be gone after this one; InitInput hints again for the next.
            resetHint.Execute();

            round.moves++;
            roundStats.moves++;
            round.isUserDrag = true;
            round.lastActionType = LastActionType.Swap;
            // A freeze earned by an avatar buff makes this move free.
            passiveSkillDataPerRound_Game.FreezeMove(round, roundStats);

            reloadAfterSwap.Execute();
            if (tutorial.isActive)
            {
                tutorialGemSwapHappend.Execute();
            }

            if (specialSwap)
            {
                Activate(targetItem, move.origin, originItem);
                Activate(originItem, move.target, targetItem);
            }

            postSwapCompanion.Execute();

            findAndDissolveCombos.Execute(false);
        }

        bool HasCombo()
        {
            List<int> indices = new List<int> { move.origin, move.target };
            List<Combo> combos = new List<Combo>();
            findCombos.Execute(combos, indices, true);
            return combos.Count > 0;
        }

        /// <summary>
        /// A special fires when swapped with anything, except a rainbow swapped with a droppable
        /// or with dirt, which only counts if it makes a combo (as in FindPossibleMovesHelper).
        /// </summary>
        bool IsSpecialSwap(Entity originItem, Entity targetItem)
        {
            if (!originItem.HasComponent(CId.AlwaysSwappable) && !targetItem.HasComponent(CId.AlwaysSwappable))
            {
                return false;
            }

            if (IsType(originItem, ItemTypeId.RainbowBomb) || IsType(targetItem, ItemTypeId.RainbowBomb))
            {
                if (originItem.HasComponent(CId.Droppable) || targetItem.HasComponent(CId.Droppable)
                    || IsType(originItem, ItemTypeId.Dirt) || IsType(targetItem, ItemTypeId.Dirt))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The special fires in the direction it travelled (fromIndex is the cell it came from)
        /// and a rainbow solves the colour of the piece it was swapped with; with no colour there
        /// the colour systems pick one.
        /// </summary>
        void Activate(Entity item, int fromIndex, Entity partner)
        {
            if (!item.HasComponent(CId.AlwaysSwappable) || item.HasComponent(CId.Activated))
            {
                return;
            }

            Activated activated = item.AddComponent<Activated>(CId.Activated);
            activated.fromIndex = fromIndex;
            ItemColor partnerColor = partner.GetComponent<ItemColor>(CId.ItemColor);
            activated.color = partnerColor != null ? partnerColor.id : ColorId.None;
            item.PreventComponent(CId.ToActivateOnceOnHit);
        }

        bool IsType(Entity item, ItemTypeId type)
        {
            ItemType itemType = item.GetComponent<ItemType>(CId.ItemType);
            return itemType != null && itemType.id == type;
        }
    }
}
