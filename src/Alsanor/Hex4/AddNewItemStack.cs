/*
 * Creates a fresh entity for each of four layers at one cell and places each on the board. It then
 * dispatches the cell index, the layer-to-entity map and a position-update flag, which is false
 * when the board reports the cell invisible.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using Alsanor.Hex4;
using Entitas;

namespace Alsanor.Hex4
{
	public class AddNewItemStack : Command
	{

		[Inject]
		public int index{ get; set;}

		[Inject]
		public IBoard board{ get; set;}

		[Inject]
		public IEntityCache repo{ get; set;}

		[Inject]
		public InitBoardItemStackSignal initBoardItemStack{ get; set;}

		public override void Execute()
		{
            Dictionary<LayerId, Entity> map = new Dictionary<LayerId, Entity>();
            AddToBoard(map, LayerId.Fields);
			AddToBoard (map, LayerId.Items);
			AddToBoard (map, LayerId.Covers);
			AddToBoard (map, LayerId.Tutorial);

            bool updateItemsPosition = !board.IsInvisible(index);

            initBoardItemStack.Dispatch (index, map, updateItemsPosition);
		}

        private void AddToBoard(IDictionary<LayerId,Entity> map, LayerId layer)
        {
            // The same entity goes into the map and onto the board.
            Entity entity = map[layer] = repo.CreateEntity();
            board.SetItemAt(layer, entity, index, false);
        }
	}
}
