/*
 * Places a cross-line special at the chosen cell through the item factory and adds Activated to
 * it.
 */
using Entitas;

namespace Alsanor.Hex4 {
    public class BoostActivateCrossLineCompanion : BoostPlaceSpecialCompanion {

        public BoostActivateCrossLineCompanion () {
        }

        protected override void InitSpecial(Entity item, int index) {
            itemFactory.InitSkillCrossLine(item, index);
            item.AddComponent<Activated>(CId.Activated);
        }
    }
}
