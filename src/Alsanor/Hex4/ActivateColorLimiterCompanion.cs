/*
 * Starts the colour-limiter companion, which excludes one colour from the round for a number of
 * moves. The excluded colour is the tapped item's colour, as possibly replaced by the
 * solve-colours helper. MoveEndColorLimiterCompanion lifts the exclusion once remainingMoves
 * reaches zero. Activation also plays a lightning effect to the cells the helper reports and
 * leaves the companion Running.
 */
using System.Collections.Generic;
using strange.extensions.injector.api;
using Entitas;

namespace Alsanor.Hex4
{
    public class ActivateColorLimiterCompanion : ActivateCompanion
    {
        [Inject] public SolveColorsHelper solveColors { get; set; }
		[Inject] public ISettings settings { get; set; }

        [Inject] public ShowLightningBoltEffectSignal showLightningBoltEffectSignal { get; set; }

        public override void Execute()
        {
            if (HasColor(activatedIndex))
            {
                skillType = CompanionTypeId.ColorLimiter;
                Entity targetItem = board.GetItemAt(LayerId.Items, activatedIndex);
                var targetColor = targetItem.GetComponent<ItemColor>(CId.ItemColor).id;
                var luckyIndices = new List<int>();
                var returnValue = new ReturnValue<ColorId>() {value = targetColor};
                solveColors.Execute(returnValue, luckyIndices, 0.0f);

                // The helper may change the colour in returnValue, so the returned colour, not the
                // tapped one, is excluded and stored.
                targetColor = returnValue.value;
				// This is one less than the setting: with a setting of 3, remainingMoves starts at
				// 2.
				companion.remainingMoves = settings.colorLimiterCompanionMovesActive - 1;
                round.AddExcludesColor(targetColor);
                companion.currentColor = targetColor;

                showLightningBoltEffectSignal.Dispatch(ItemEventId.ElectricBolt, targetItem, luckyIndices, targetColor);

                ActivatedCompanion();
                EnterHandleItemsPhase();
                companion.state = CompanionState.Running;
            }
        }
    }

    class MoveEndColorLimiterCompanion : MoveEndCompanionHelper
    {
        [Inject] public IRound round { get; set; }

        public void Execute()
        {
            base.Execute();
			// The exclusion is cleared only while a colour is stored. Resetting it to None means
			// later move ends with zero moves do not remove the exclusion again.
			if (companion.remainingMoves == 0 && companion.currentColor != ColorId.None) {
				round.RemoveExcludeColor (companion.currentColor);
                companion.currentColor = ColorId.None;
            }
        }
    }
}
