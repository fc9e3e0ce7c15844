/*
 * Starts a move through MoveItemToSignal, then sets the start delay on the item's Moving component
 * if it has one after the dispatch.
 */
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// MoveItemTo with the duration and a start delay taken from the move time.
    /// </summary>
    public class DelayMoveItemTo : Command
    {
        [Inject]
        public Entity item { get; set; }

        [Inject]
        public int index { get; set; }

        [Inject]
        public IMoveTime time { get; set; }

        [Inject]
        public bool bounce { get; set; }

        [Inject]
        public MoveItemToSignal moveItemTo { get; set; }

        public override void Execute()
        {
            moveItemTo.Dispatch(item, index, time.duration, bounce);
            // Read after the dispatch; without a Moving component the move runs with no delay.
            Moving moving = item.GetComponent<Moving>(CId.Moving);
            if (moving != null)
            {
                moving.delay = time.delay;
            }
        }
    }
}
