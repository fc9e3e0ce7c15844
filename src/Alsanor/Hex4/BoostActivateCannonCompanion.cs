/*
 * Fires every cannon on the board. Each Items-layer entity with CannonShooting and a BoardPosition
 * triggers a hit on all layers at its index, with false and a zero delay passed to the helper.
 * Cannons without a position are skipped.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4 {
    public class BoostActivateCannonCompanion : strange.extensions.command.impl.Command {

        public BoostActivateCannonCompanion () {
        }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public HitAllLayersHelper hitAllLayers { get; set; }

        public override void Execute ()
        {
            IEnumerable<Entity> items = board.FindItemsWithComponent (LayerId.Items, CId.CannonShooting);
            foreach(Entity item in items) {
                BoardPosition boardPosComponent = item.GetComponent<BoardPosition> (CId.BoardPosition);
                if (boardPosComponent != null) {
                    hitAllLayers.Execute(boardPosComponent.index, false, 0f);
                }
            }
        }
    }
}
