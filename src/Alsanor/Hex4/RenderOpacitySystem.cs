/*
 * Turns a pending opacity change into an Update item event that carries the alpha and tween time.
 * RenderItemEventsSystem later hands this event to the view.
 */
namespace Alsanor.Hex4
{
	// doesn't own the view, so no additional components and no ownership flags
	public class RenderOpacitySystem : Hex4System
	{
		public RenderOpacitySystem ()
		{
		}

		protected override int[] GetTypeIds()
		{
			return new int[] { CId.ViewComponent, CId.Opacity, CId.UpdateOpacity };
		}
		
		protected override void Process(Entitas.Entity item)
		{
			var opacity = item.GetComponent<Opacity>(CId.Opacity);
			
			ViewComponent viewComponent = item.GetComponent<ViewComponent>(CId.ViewComponent);
			if (viewComponent.view != null) {
				var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
				
				ItemEvents.Event update = new ItemEvents.Event() { id = ItemEventId.Update };
				update.options["value"] = opacity.alpha;
				update.options["duration"] = opacity.tweenTime;
				itemEvents.events.Add(update);
			}
			
			// The flag is cleared even when the view is null, so that opacity change is not
			// retried.
			item.RemoveComponent(CId.UpdateOpacity);
		}
	}
}
