/*
 * Links paired connection items on the board. For each layer it groups board indices by the id of
 * their Connection component, then records a two-way link for each id found at exactly two cells.
 */
using Alsanor.Utils;

using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class InitConnections : Command
	{
		#region dependencies
		
		[Inject]
		public IBoard board { get; set; }
		
		[Inject]
		public IConnections connections { get; set; }
		
		#endregion
		
		public InitConnections()
		{
		}

		override public void Execute()
		{
			// A new map is built per layer, so equal ids on different layers never pair.
			foreach(LayerId layerId in EnumUtils.GetValues<LayerId>())
			{
				// layer to connection id to positions
				var connIdToPositions = new System.Collections.Generic.Dictionary<string,System.Collections.Generic.List<int>>();

				// get all connections
				foreach(int index in board.allIndices)
				{
					Entitas.Entity item = this.board.GetItemAt(layerId, index);
					if(item.HasComponent(CId.Connection))
					{
						string id = item.GetComponent<Connection>(CId.Connection).id;
						System.Collections.Generic.List<int> indices;
						if(!connIdToPositions.TryGetValue(id, out indices))
						{
							indices = connIdToPositions[id] = new System.Collections.Generic.List<int>();
						}
						indices.Add(index);
					}
				}
				
				// setup mutually connected connections
				foreach(System.Collections.Generic.List<int> indices in connIdToPositions.Values)
				{
					// An id found at one cell or at three cells is skipped. With an id at indices
					// 4 and 9, links from 4 to 9 and from 9 to 4 are added.
					if(indices.Count == 2)
					{
						connections.AddConnection(layerId, indices[0], indices[1]);
						connections.AddConnection(layerId, indices[1], indices[0]);
					}
				}
			}
		}
	}
}
