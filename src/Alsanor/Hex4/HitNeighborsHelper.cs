using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Hits the neighbours of a group of cleared cells (a combo, a solved colour). Only entities
    /// that are HittableByNeighbor take the hit - dirt, cream, tape, bricks, layered items,
    /// creator fields - and a HitStopping entity still shields what lies below it.
    /// </summary>
    public class HitNeighborsHelper
    {
        [Inject]
        public IItemHelper itemHelper { get; set; }

        [Inject]
        public HitAllLayersHelper hitAllLayers { get; set; }

        [Inject]
        public HitItemHelper hitItem { get; set; }

        /// <summary>
        /// FindHittableNeighbors skips cells of the group itself, neighbours behind a
        /// DestroyStopping entity and sources that do not hit neighbours (swap-blocked cells).
        /// </summary>
        public void Execute(IList<int> indices, bool destroy, float delay)
        {
            List<int> neighbors = itemHelper.FindHittableNeighbors(indices);
            for (int i = 0; i < neighbors.Count; i++)
            {
                IList<Entity> items = hitAllLayers.CollectHittableItems(neighbors[i], destroy);
                for (int j = 0; j < items.Count; j++)
                {
                    Entity item = items[j];
                    if (!item.HasComponent(CId.HittableByNeighbor))
                    {
                        continue;
                    }
                    if (delay > 0f)
                    {
                        hitAllLayers.AddBaseDelay(item, delay);
                    }
                    hitItem.Execute(item, destroy);
                }
            }
        }
    }
}
