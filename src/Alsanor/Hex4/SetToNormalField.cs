/*
 * Looks up the item-layer entity at the injected field's board position and passes it to the item
 * factory's InitEmptyItem.
 */
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class SetToNormalField : Command
	{
		[Inject]
		public Entity field { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public IItemFactory itemFactory { get; set; }

		[Inject]
		public IEntityCache entityCache { get; set; }
		public override void Execute()
		{
			// The field's BoardPosition index links the Fields layer to the Items layer.
			var index = field.GetComponent<BoardPosition>(CId.BoardPosition).index;

            var itemEntity = board.GetItemAt(LayerId.Items, index);

			itemFactory.InitEmptyItem(itemEntity, index, LayerId.Items);
		}
	}

}
