/*
 * Sets off every exploding item on the board at once: each item on the Items layer that has
 * CanExploding and a BoardPosition gets the Activated component.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4 {
    public class BoostActivateAllBobmCompanion : strange.extensions.command.impl.Command {

        public BoostActivateAllBobmCompanion () {
        }

        [Inject]
        public IBoard board { get; set; }

        public override void Execute ()
        {
            IEnumerable<Entity> items = board.FindItemsWithComponent (LayerId.Items, CId.CanExploding);
            foreach(Entity item in items) {
                BoardPosition boardPosComponent = item.GetComponent<BoardPosition> (CId.BoardPosition);
                // Items without a board position are skipped.
                if (boardPosComponent != null) {
                    item.AddComponent<Activated> (CId.Activated);
                }
            }
        }
    }
}
