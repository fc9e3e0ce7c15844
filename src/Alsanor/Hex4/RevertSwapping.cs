/*
 * Undoes a rejected swap. The items now at the move's origin and target indices are sent back to
 * each other's slot over settings.snapBackDuration, each gets a swap event on the Items layer, and
 * the game enters the RenderSnappingBack phase.
 */
using Entitas;
using strange.extensions.command.impl;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class RevertSwapping : Command
    {
        [Inject]
        public ICurrentMove move { get; set; }

        [Inject]
        public IGamePhases phases { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public MoveItemToSignal moveItemTo { get; set; }

        override public void Execute()
        {
			var origin = board.GetItemAt(LayerId.Items, move.origin);
			var target = board.GetItemAt(LayerId.Items, move.target);

			moveItemTo.Dispatch(origin, move.target, settings.snapBackDuration, false);
			moveItemTo.Dispatch(target, move.origin, settings.snapBackDuration, false);

			// to revert swapping, event must be reverse in order
			AddItemEventSwapping(origin, false);
			// The item at the origin gets SwappingRevert and the item at the target gets
			// SwappingInter.
			AddItemEventSwapping(target, true);

            phases.Enter(PhaseType.RenderSnappingBack);
        }

		/// <summary>
		/// Appends to any events the item already holds rather than replacing them.
		/// </summary>
		private void AddItemEventSwapping(Entity item, bool active)
		{
			var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			var itemEvent = new ItemEvents.Event();
			itemEvent.id = active ? ItemEventId.SwappingInter : ItemEventId.SwappingRevert;
			itemEvent.options["target_layer"] = LayerId.Items;
			itemEvents.events.Add(itemEvent);
		}
    }
}
