/*
 * Places a double bomb at the chosen cell through the item factory and adds Activated to it.
 */
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4 {
    public class BoostActivateDoubleBombCompanion : BoostPlaceSpecialCompanion {

        public BoostActivateDoubleBombCompanion () {
        }

        protected override void InitSpecial(Entity item, int index) {
            itemFactory.InitSkillDoubleBomb(item, index);
            item.AddComponent<Activated>(CId.Activated);
        }
    }
}
