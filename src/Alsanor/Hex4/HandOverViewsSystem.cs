/*
 * Passes a target entity's view to an item's pending spider-move events. Once the HandOverSubView
 * target has a view, each Spider_Move event on the item gets it under targetView, and the
 * HandOverView component is removed. While that view is null the component stays, so the check can
 * run again later.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class HandOverViewsSystem : Hex4System
	{
		public HandOverViewsSystem()
		{
		}
		
		[Inject]
		public ITimeTicker timeTicker { get; set; }
		
		[Inject]
		public AddViewComponentSignal addViewComponent { get; set; }
		
		protected override int[] GetTypeIds()
		{
			return new int[] {
				CId.HandOverView
			};
		}		
		
		protected override void Process(Entity item)
		{
			HandOverSubView handOverSubView = item.GetComponent<HandOverSubView>(CId.HandOverView);

			// The target entity must carry a ViewComponent; only its view, which may still be
			// null, decides whether the hand-over happens.
			IComponentView target = handOverSubView.handOverTarget.GetComponent<ViewComponent>(CId.ViewComponent).view;

			if (target != null)
            {
                ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                for (int i = 0; i < events.events.Count; i++)
                {
                    ItemEvents.Event evt = events.events[i];
                    if (evt.id == ItemEventId.Spider_Move)
                    {
                        evt.options["targetView"] = target;
                    }
                }
                item.RemoveComponent(CId.HandOverView);
            }
		}

	}
}
