/*
 * Places an activated small black hole, but only on a cell where at least one entity has
 * Hitpoints.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4 {
    public class BoostActivateForceBombCompanion : BoostPlaceSpecialCompanion {
        public BoostActivateForceBombCompanion ()
        {
        }

        /// <summary>
        /// A cell with no entities returns false.
        /// </summary>
        protected override bool CanPlaceSpecial(int index) {
            IList<Entity> items = board.GetItemsAt(index);
            bool hasBlocker = false;
            foreach(Entity item in items) {
                hasBlocker |= item.HasComponent (CId.Hitpoints);
            }
            return hasBlocker;
        }

        protected override void InitSpecial (Entity item, int index)
        {
            // The item is counted toward objectives before the factory re-initialises it, so its
            // original type and color are the ones recorded.
            AddToObjective(item);
            itemFactory.InitSmallBlackHole(item, index);
            item.AddComponent<Activated>(CId.Activated);
        }
    }
}
