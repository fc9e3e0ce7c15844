/*
 * Undoes the hint set by PrepareHint, but only when a move is suggested. Each hinted item that has
 * a view gets an Idle event, and its finishing-phase delay is zeroed. The list and the suggestion
 * are then cleared.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class ResetHintHelper
	{
		[Inject]
		public IBoard board { get; set; }
		[Inject]
		public IHint hint { get; set; }

		public void Execute() {
			if (hint.suggestedMove != null) {
				for(int i = 0; i < hint.hintedItems.Count; i++) {
					Entity item = hint.hintedItems [i];
					ResetEffects (item);
				}
				hint.hintedItems.Clear();
				hint.suggestedMove = null;
			}
		}

		private void ResetEffects(Entity item) {
			// remove hint animation
			ViewComponent viewComponent = item.GetComponent<ViewComponent>(CId.ViewComponent);
			if (viewComponent != null && viewComponent.view != null) {
				ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
				ItemEvents.Event idleEvent = new ItemEvents.Event { id = ItemEventId.Idle };
				itemEvents.events.Add(idleEvent);
			}

			// Only items carrying a DelayFinishingPhase component have a delay to zero.
			Delay delay = item.GetComponent<Delay>(CId.DelayFinishingPhase);
			if (delay != null) {
				delay.delay = 0;
			}
		}
	}
}
