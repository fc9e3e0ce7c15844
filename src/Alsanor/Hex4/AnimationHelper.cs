/*
 * Gives board items a start delay for their item events, and reads back the latest point any of an
 * item's events will reach. The first AddItemEventDelay staggers the items at the affected indices
 * by their board distance from a source index. The second sets a fixed delay on one layer's item.
 * GetItemEventDelay takes the larger of that base delay and every queued event delay.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public class AnimationHelper
	{
		[Inject]
		public IBoard board { get; set; }

		public void AddItemEventDelay(int index, IList<int> affectedIndices, float animationDelay, float baseDelay = 0)
		{			
			for (int i = 0; i < affectedIndices.Count; i++)
			{
				int affectedIndex = affectedIndices[i];
				IList<Entity> items = board.GetItemsAt(affectedIndex);
				
				for (int j = 0; j < items.Count; j++)
				{
					Entity item = items[j];
					// Empty placeholders are skipped. An item that already has a base delay keeps
					// it, so the first caller to set it wins.
					if (item.HasComponent(CId.Empty) == false && item.HasComponent(CId.ItemEventsBaseDelay) == false)
					{
						Delay delay = item.AddComponent<Delay>(CId.ItemEventsBaseDelay);
						// Example: baseDelay 0.1, distance 3 and animationDelay 0.05 give 0.1 + 3
						// × 0.05 = 0.25.
						delay.delay = baseDelay + board.GetDistance(index, affectedIndex) * animationDelay;
					}
				}
			}
		}

		public void AddItemEventDelay(int index, LayerId layerID, float delayTime)
		{
			Entity item = board.GetItemAt (layerID, index);

			if (item.HasComponent(CId.Empty) == false && item.HasComponent(CId.ItemEventsBaseDelay) == false)
			{
				Delay delay = item.AddComponent<Delay>(CId.ItemEventsBaseDelay);
				delay.delay = delayTime;
			}

		}
        
        public float GetItemEventDelay(Entity item)
        {
            if (item == null)
                return 0;

			float delayTime = 0;

			if (item.HasComponent (CId.ItemEventsBaseDelay)) {
				Delay delay = item.GetComponent<Delay> (CId.ItemEventsBaseDelay);
				if (delay != null) {
					delayTime = delay.delay;
				}
			}

			if (item.HasComponent (CId.ItemEvents)) {
				ItemEvents ItemEvents = item.GetComponent<ItemEvents> (CId.ItemEvents);
				if (ItemEvents != null) {
					for (int i = 0; i < ItemEvents.events.Count; i++) {
							ItemEvents.Event events = ItemEvents.events [i];
							delayTime = delayTime > events.delay ? delayTime : events.delay;
					}
				}
			}
            
            return delayTime;
        }
	}
}
