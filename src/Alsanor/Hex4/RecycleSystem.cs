/*
 * Tears down items marked Recycle. It drops them from the hint list and asks any attached view to
 * remove itself after the DelayDestroy delay. It then strips every component and returns the
 * entity to the cache.
 */
using System.Linq;

namespace Alsanor.Hex4
{
	// doesn't own anything
	public class RecycleSystem : Hex4System
	{
		public RecycleSystem ()
		{
		}

		[Inject]
		public IEntityCache cache{ get; set; }
		[Inject]
		public IHint hint{ get; set; }
		
		protected override int[] GetTypeIds()
		{
			return new int[] { CId.Recycle };
		}
		
		protected override void Process(Entitas.Entity item)
		{
			if (hint.hintedItems.Contains(item)) {
				hint.hintedItems.Remove(item);
			}
			if (item.HasComponent(CId.ViewComponent)) {
				var viewComponent = item.GetComponent<ViewComponent>(CId.ViewComponent);
				if (viewComponent.view != null) {
					// EnsureComponent creates a Delay when none exists, so an item without
					// DelayDestroy passes a fresh Delay's value.
					var delay = item.EnsureComponent<Delay>(CId.DelayDestroy);
					viewComponent.view.Remove(delay.delay);
				}
			}
			// This must come after the view step, which still reads ViewComponent and the delay.
			item.RemoveAllComponents();
			cache.DestroyEntity(item);
		}
	}
}
