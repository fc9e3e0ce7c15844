using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Hits the stack at one board index from the top layer down. A HitStopping entity is hit
    /// and shields everything below it; with destroy, a DestroyStopping entity anywhere on the
    /// way cancels the whole hit.
    /// </summary>
    public class HitAllLayersHelper
    {
        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public HitItemHelper hitItem { get; set; }

        /// <summary>
        /// A positive delay becomes the base event delay of every hit entity that has none yet,
        /// so its hit and dissolve animations wait for the effect that caused them.
        /// </summary>
        public void Execute(int index, bool destroy = false, float delay = 0f)
        {
            IList<Entity> items = CollectHittableItems(index, destroy);
            for (int i = 0; i < items.Count; i++)
            {
                Entity item = items[i];
                if (delay > 0f)
                {
                    AddBaseDelay(item, delay);
                }
                hitItem.Execute(item, destroy);
            }
        }

        public IList<Entity> CollectHittableItems(int index, bool destroy)
        {
            List<Entity> result = new List<Entity>();
            IList<Entity> items = board.GetItemsAt(index);
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Entity item = items[i];
                result.Add(item);
                if (destroy)
                {
                    if (item.HasComponent(CId.DestroyStopping))
                    {
                        result.Clear();
                        break;
                    }
                }
                else if (item.HasComponent(CId.HitStopping))
                {
                    break;
                }
            }
            return result;
        }

        public void AddBaseDelay(Entity item, float delay)
        {
            if (!item.HasComponent(CId.Empty) && !item.HasComponent(CId.ItemEventsBaseDelay))
            {
                item.AddComponent<Delay>(CId.ItemEventsBaseDelay).delay = delay;
            }
        }
    }
}
