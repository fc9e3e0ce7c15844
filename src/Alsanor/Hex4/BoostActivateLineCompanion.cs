/*
 * Places a line bomb at the chosen cell through the item factory and adds Activated to it.
 */
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4 {
    public class BoostActivateLineCompanion : BoostPlaceSpecialCompanion {
        public BoostActivateLineCompanion ()
        {
        }
        protected override void InitSpecial (Entity item, int index)
        {
          itemFactory.InitLineBomb(item, index);
          item.AddComponent<Activated>(CId.Activated);
        }
    }
}
