/*
 * Writes the board into layouts as text grids. For each LayerId, every item with a Serialization
 * component puts one symbol per entry into a grid named by that entry's key, at the item's grid
 * column and row. Each grid is board.height rows of board.width '-' characters, and each layer's
 * group replaces any earlier value in layouts under the lower-cased layer name.
 */
using Entitas;
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class SerializeBoard : Command
	{
		[Inject]
		public IDictionary<string, IDictionary<string, IList<string>>> layouts { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public ILevel level { get; set; }

		override public void Execute()
		{
			foreach (LayerId layerId in System.Enum.GetValues(typeof(LayerId)))
			{
				var layerGroup = new Dictionary<string, IList<string>>();

				for (var i = 0; i < board.count; i++)
				{
					var item = board.GetItemAt(layerId, i);

					// repair mechanism for construction plan editor. some items/effects don't have x/y set.
					if (!item.HasComponent(CId.Serialization))
					{
						continue;
					}

					var serialization = item.GetComponent(CId.Serialization) as Serialization;
					var x = board.GetGridX(i);
					var y = board.GetGridY(i);

					foreach (var kvp in serialization.data)
					{
						var symbol = kvp.Value;
						var componentId = kvp.Key;
						var layer = EnsureLayer(componentId, layerGroup);
						// x and y must fall inside the grid created by EnsureLayer.
						var row = layer[y];

						// Swaps one '-' for the symbol: "---" with "R" at x 1 becomes "-R-". A
						// longer symbol lengthens the row.
						row = row.Remove(x, 1);
						row = row.Insert(x, symbol);

						layer[y] = row;
					}
				}

				var componentGroupKey = layerId.ToString().ToLower();
				layouts[componentGroupKey] = layerGroup;
			}
		}

		/// <summary>
		/// Grids are created on first use, so a layer without serialized items stores an empty
		/// group.
		/// </summary>
		private IList<string> EnsureLayer(string layerId, Dictionary<string, IList<string>> layerGroup)
		{
			if (!layerGroup.ContainsKey(layerId))
			{
				var layer = new List<string>();

				for (var i = 0; i < board.height; i++)
				{
					layer.Add(CreateRow(board.width));
				}

				layerGroup[layerId] = layer;
			}

			var componentBoard = layerGroup[layerId];

			return componentBoard;
		}

		private string CreateRow(int width)
		{
			var tmp = string.Empty;

			for (var j = 0; j < width; j++)
			{
				tmp += "-";
			}

			return tmp;
		}
	}
}
