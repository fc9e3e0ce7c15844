/*
 * Counts down each entity's DelayedAddItemView timer by the tick delta. Once the timer reaches
 * zero or below, it dispatches the entity's view under the entity's creation index, drops the
 * timer and asks for a screen-position update. Entities with hitpoints also get a HitpointsChanged
 * event, and entities with a board layer get a layer update.
 */
using Entitas;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class DelayedAddItemViewSystem : Hex4System
	{
		public DelayedAddItemViewSystem()
		{
		}
		
		[Inject]
		public ITimeTicker timeTicker { get; set; }

		[Inject]
		public AddViewComponentSignal addViewComponent { get; set; }
		
		protected override int[] GetTypeIds()
		{
			return new int[] {
				CId.DelayedAddItemView
			};
		}		
		
		protected override void Process(Entity item)
		{
			DelayedAddItemView delayedAddItemView = item.GetComponent<DelayedAddItemView>(CId.DelayedAddItemView);
			delayedAddItemView.timeLeft -= timeTicker.delta;
			
			// The timer can overshoot below zero in one tick; any value <= 0 fires, and the
			// component is removed so it fires only once.
			if (delayedAddItemView.timeLeft <= 0)
			{				
				ViewComponent viewComponent = item.GetComponent<ViewComponent>(CId.ViewComponent);

				addViewComponent.Dispatch(viewComponent, item.creationIndex.ToString());
				
				item.RemoveComponent(CId.DelayedAddItemView);
				item.EnsureComponent(CId.UpdateScreenPosition);

				if(item.HasComponent(CId.Hitpoints))
				{
					int hitPoints = item.GetComponent<Hitpoints>(CId.Hitpoints).amount;
					Dictionary<string,object> options = new Dictionary<string, object>();
					// The event reports a change from 0 to the current amount, e.g. 0 to 3 for an
					// item with 3 hitpoints.
					options.Add("hitpoints", hitPoints);
					options.Add("hitpointsStart", 0);
					ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
					ItemEvents.Event evt = new ItemEvents.Event { id = ItemEventId.HitpointsChanged, options = options };
					events.events.Add(evt);
				}

				if(item.HasComponent(CId.BoardItemLayer))
				{
					item.EnsureComponent(CId.UpdateLayer);
				}
			}
		}
		
	}
}
