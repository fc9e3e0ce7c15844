using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4 {
    public class BoostActivateForceRowBulletCompanion : BoostPlaceSpecialCompanion {
        public BoostActivateForceRowBulletCompanion ()
        {
        }

        /// <summary>
        /// Allowed only on cells holding something with hitpoints.
        /// </summary>
        protected override bool CanPlaceSpecial(int index) {
            IList<Entity> items = board.GetItemsAt(index);
            bool hasBlocker = false;
            foreach(Entity item in items) {
                hasBlocker |= item.HasComponent (CId.Hitpoints);
            }
            return hasBlocker;
        }

        protected override void InitSpecial (Entity _item, int index)
        {
         // Every item in the tapped row becomes an activated horizontal line bomb that destroys
         // all layers of its own cell.
         List<Entity> items =  board.FindItemsAtSameRow(index);
          for(int i=0; i<items.Count; i++) {
                Entity item = items[i];
                int itemIndex = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
                itemFactory.InitLineBomb(item, itemIndex);

                var viewComp = item.GetComponent<ViewComponent> (CId.ViewComponent);
                viewComp.prefabId = "Prefabs/Game/Items/Bomb/LineBombPrefab_Horizontal";
                item.AddComponent<Activated>(CId.Activated);
                // Prevent bullet shooting. Because we don't want the shooter to be destroyed after the initial row destruction
                // Otherwise, a shooter with a bomb will lead to an immediate game over.
                item.RemoveComponent(CId.BulletShooting);
                 // destroy everything in row!
                var exploding = item.AddComponent<Exploding>(CId.Exploding);
                // A radius of 0 limits each explosion to its own cell; the row is covered because
                // every cell in it gets a bomb.
                exploding.radius = 0;
                exploding.amount = 1;
                exploding.destroyAllLayers = true;     
            }
        }
    }
}
