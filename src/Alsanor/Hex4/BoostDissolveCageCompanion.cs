/*
 * Breaks every cage on the board: each Covers-layer entity whose ItemType is Caged and that has a
 * BoardPosition gets a hit on all layers at its index, with false and no delay passed to the
 * helper.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4 {
    public class BoostDissolveCageCompanion : strange.extensions.command.impl.Command {

        public BoostDissolveCageCompanion () {
        }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public HitAllLayersHelper hitAllLayers { get; set; }

        public override void Execute ()
        {
            IEnumerable<Entity> items = board.FindItemsWithComponent (LayerId.Covers, CId.ItemType);
            foreach(Entity item in items) {
                ItemType itemTypeComponent = item.GetComponent<ItemType> (CId.ItemType);
                if (itemTypeComponent.id == ItemTypeId.Caged) {
                    BoardPosition boardPosComponent = item.GetComponent<BoardPosition> (CId.BoardPosition);
                    // Covers without a board position are skipped.
                    if (boardPosComponent != null) {
                        hitAllLayers.Execute(boardPosComponent.index, false, 0f);
                    }
                }
                
            }
        }
    }
}
