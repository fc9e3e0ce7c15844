/*
 * Records a selection change for the field at the injected board index by appending either a
 * FieldSelectedClicked or a FieldDeselected event to the ItemEvents component that EnsureComponent
 * returns for that field.
 */
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    internal class SetSelection : Command

    {
		[Inject]
		public int index { get; set; }

		[Inject]
		public bool selected { get; set; }

        [Inject]
        public IBoard board { get; set; }

		public override void Execute()
		{
			// An index outside 0 to board.count minus one is ignored, with no event added.
			if (index >= 0 && index < board.count)
			{
                var itemAtPosition = board.GetItemAt(LayerId.Fields, index);

				var itemEvent = new ItemEvents.Event();
				itemEvent.id = selected ? ItemEventId.FieldSelectedClicked : ItemEventId.FieldDeselected;

                var itemEvents = itemAtPosition.EnsureComponent<ItemEvents>(CId.ItemEvents);
				itemEvents.events.Add(itemEvent);
			}
		}
	}

}
