using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
    /// <summary>
    /// A hit that arrives as a side effect of another item's effect. Items with CollateralDelay
    /// are not hit: they are triggered and fire on a later pass, with auto merging held off.
    /// </summary>
    public class HitCollateralHelper
    {
        [Inject]
        public HitAllLayersHelper hitAllLayers { get; set; }

        [Inject]
        public HitItemHelper hitItem { get; set; }

        public void Execute(int index, bool destroy = false)
        {
            IList<Entity> items = hitAllLayers.CollectHittableItems(index, destroy);
            for (int i = 0; i < items.Count; i++)
            {
                Entity item = items[i];
                if (item.HasComponent(CId.CollateralDelay))
                {
                    ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                    ItemEvents.Event evt = new ItemEvents.Event { id = ItemEventId.Triggered };
                    evt.AddBaseDelay(item);
                    events.events.Add(evt);
                    item.EnsureComponent(CId.Triggered);
                    item.PreventComponent(CId.AutoMerging);
                }
                else
                {
                    hitItem.Execute(item, destroy);
                }
            }
        }
    }
}
