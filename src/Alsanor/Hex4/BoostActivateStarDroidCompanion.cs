/*
 * Places a star bomb at the chosen cell through the item factory and adds Activated to it.
 */
using Entitas;

namespace Alsanor.Hex4 {
    public class BoostActivateStarDroidCompanion : BoostPlaceSpecialCompanion {
        public BoostActivateStarDroidCompanion ()
        {
        }

        protected override void InitSpecial (Entity item, int index)
        {
            itemFactory.InitStarBomb(item, index);
            item.AddComponent<Activated>(CId.Activated);
        }
    }
}
