/*
 * Delivers queued item events to the view and then drops the ItemEvents component.
 */
namespace Alsanor.Hex4
{
	// doesn't own anything
	public class RenderItemEventsSystem : Hex4System
	{
		public RenderItemEventsSystem ()
		{
		}

		protected override int[] GetTypeIds() {
			return new int[] { CId.ViewComponent, CId.ItemEvents };
		}
		
		protected override void Process(Entitas.Entity item) {
			var comp = item.GetComponent<ViewComponent>(CId.ViewComponent);
			// Without a view, the events stay queued for a later pass.
			if (comp.view == null) {
				return;
			}

			var evts = item.GetComponent<ItemEvents>(CId.ItemEvents);

			float delay = 0f;
			delay = comp.view.HandleItemEvents(evts.events);

			// A positive delay returned by the view is stored in DelayFinishingPhase and
			// overwrites any earlier value.
			if (delay > 0f) {
				var delayFinish = item.EnsureComponent<Delay>(CId.DelayFinishingPhase);
				delayFinish.delay = delay;
			}
			item.RemoveComponent(CId.ItemEvents);

			item.PreventComponent(CId.ItemEventsBaseDelay);
		}
	}
}
