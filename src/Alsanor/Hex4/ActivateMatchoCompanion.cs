/*
 * Runs the Matcho companion over several moves. Activation sets remainingMoves from the settings,
 * marks the companion Running and refreshes the score and move displays. After each swap,
 * PostSwapMatchoCompanion looks for a combo at the swap's target cell and then at its origin, but
 * only while the companion is Running or Activated. A combo passes that cell's colour to the
 * solve-colours helper and spends one remaining move. An Activated companion with no combo falls
 * back to Ready.
 */
using Entitas;
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
	class ActivateMatchoCompanion : ActivateCompanion
	{
		[Inject] public ISettings settings { get; set; }
		[Inject] public UpdateMovesUIHelper updateMovesUIHelper{ get; set; }
		[Inject] public UpdateScoreAndObjectivesUIHelper updateScoreAndObjectivesUIHelper { get;set;}

		public override void Execute()
		{
			companion.remainingMoves = settings.colorLimiterCompanionMovesActive;
			ActivatedCompanion();
			companion.state = CompanionState.Running;
			updateScoreAndObjectivesUIHelper.Execute ();
			updateMovesUIHelper.Execute ();
		}
	}

	class PostSwapMatchoCompanion : PostSwapCompanionHelper
	{
		[Inject] public ICurrentMove move { get; set; }
		[Inject] public FindCombosHelper findCombosHelper { get; set; }
		[Inject] public IBoard board { get; set; }
		[Inject] public SolveColorsHelper solveColors { get; set; }
		[Inject] public ISettings settings { get; set; }
		[Inject] public ActivateCompanionSignal activateCompanion { get; set; }
		[Inject] public UpdateMovesUIHelper updateMovesUIHelper{ get; set; }
		[Inject] public UpdateScoreAndObjectivesUIHelper updateScoreAndObjectivesUIHelper { get;set;}

		public void Execute()
		{
			if (companion.state != CompanionState.Running && companion.state != CompanionState.Activated)
			{
				return;
			}

			// The target cell wins over the origin; -1 means neither swapped cell forms a combo.
			int usableIndex = HasCombo(move.target) ? move.target : HasCombo(move.origin) ? move.origin : -1;
			if (usableIndex > -1)
			{
				// In the Activated state, the first combo dispatches the activation signal for
				// that cell.
				if (companion.state == CompanionState.Activated)
				{
					activateCompanion.Dispatch (usableIndex);
				}

				Entity item = board.GetItemAt (LayerId.Items, usableIndex);
				var colorId = item.GetComponent<ItemColor> (CId.ItemColor).id;
				var luckyIndices = new System.Collections.Generic.List<int>();
				var returnValue = new ReturnValue<ColorId>() {value = colorId};

				solveColors.Execute (returnValue, luckyIndices, 0.0f);
				DecreaseRemainingMoves();
			}
			else
			{
				if (companion.state == CompanionState.Activated)
				{
					companion.state = CompanionState.Ready;
					updateScoreAndObjectivesUIHelper.Execute ();
					updateMovesUIHelper.Execute ();
				}
			}
		}

		/// <summary>
		/// Checks a single cell by running the combo finder on a one-entry update list; only
		/// whether any combo comes back matters.
		/// </summary>
		bool HasCombo(int index)
		{
			var combos = new System.Collections.Generic.List<Combo> ();
			var updateIndices = new System.Collections.Generic.List<int> ();
			updateIndices.Add (index);
			findCombosHelper.Execute (combos, updateIndices, false);
			return combos.Count > 0;
		}
	}
}
