/*
 * Swaps the items at the boost's first two selected cells. It dispatches a move for each item to
 * the other's cell, both over the configured swap duration, and always reports success, so the
 * boost is charged.
 */
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class AcceptItemSwapBoost : AcceptBoost
	{
		public AcceptItemSwapBoost() { }

		[Inject]
		public IBoard board { get; set; }
		[Inject]
		public ISettings settings { get; set; }
		[Inject]
		public MoveItemToSignal moveItemTo { get; set; }

		protected override BoostType boostType
		{
			get { return BoostType.ItemSwap; }
		}

		protected override bool ProcessBoost()
		{
			SwapItems(boost.GetSelectionAt(0), boost.GetSelectionAt(1));
			return true;
		}

		private void SwapItems(int originIndex, int targetIndex)
		{
			Entity originItem = board.GetItemAt(LayerId.Items, originIndex);
			// Both items are read before any move is dispatched, so each move still refers to the
			// item that started in that cell.
			Entity targetItem = board.GetItemAt(LayerId.Items, targetIndex);

			float duration = settings.swapItemBoostMoveDuration;
			moveItemTo.Dispatch(originItem, targetIndex, duration, false);
			moveItemTo.Dispatch(targetItem, originIndex, duration, false);
		}
	}
}
