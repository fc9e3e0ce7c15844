/*
 * A cell is selectable when itemHelper reports it swappable. SwapItems dispatches moves that send
 * two Items-layer entities to each other's cell over the configured swap duration; it updates no
 * board slots itself.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class HandleItemSwapBoost : HandleBoost
	{
		public HandleItemSwapBoost()
		{
		}

		[Inject] public IItemHelper itemHelper { get; set; }
		[Inject] public MoveItemToSignal moveItemTo { get; set; }
		[Inject] public ISettings settings { get; set; }

		protected override bool IsSelectable(int index)
		{
			return itemHelper.IsSwappable(index);
		}

		protected void SwapItems(int originIndex, int targetIndex)
		{
			Entity itemOrigin = board.GetItemAt(LayerId.Items, originIndex);
			Entity itemTarget = board.GetItemAt(LayerId.Items, targetIndex);
			float duration = settings.swapItemBoostMoveDuration;
			moveItemTo.Dispatch(itemOrigin, targetIndex, duration, false);
			moveItemTo.Dispatch(itemTarget, originIndex, duration, false);
		}
	}
}
