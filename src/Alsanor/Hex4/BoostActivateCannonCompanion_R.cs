/*
 * Turns a random set of items found by the board into cannon gems, rather than placing a special
 * at the tapped cell. AddSpecial ignores the index and calls InitSpecial with no item.
 */
using System;
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4 {
    public class BoostActivateCannonCompanion_R : BoostPlaceSpecialCompanion {

        public BoostActivateCannonCompanion_R () {
        }

        [Inject]
        public IColors colors { get; set; }

        protected override void AddSpecial(int index) {
            InitSpecial(null, 0);
        }

        protected override void InitSpecial(Entity item, int index) {
            // The dictionary maps each picked board index to its entity, so the index given to
            // InitCannonGem is that gem's own cell.
            Dictionary<int, Entity> normalGems = board.FindRandomItemWithComponent (LayerId.Items, 5);
        
            int i = 0;
            // An exception inside the loop ends it silently, and gems converted before it stay
            // converted.
            try {
                foreach(int normalGemIndex in normalGems.Keys) {
                    Entity gem = normalGems[normalGemIndex];
                    ItemColor colorComponent = gem.GetComponent<ItemColor> (CId.ItemColor);
                    ColorId colortype = ColorId.Color0;
                    // Check for null
                    if (colorComponent != null) {
                        colortype = colorComponent.id;
                    } else { // colorless gem
                       // A gem without ItemColor gets a random color from IColors, so every cannon
                       // gem ends up with a color.
                       colortype = colors.GetRandColor();
                    }
                    itemFactory.InitCannonGem(gem, normalGemIndex, colortype, 7);
               }
            } catch(Exception) {
            }
        }
    }
}
