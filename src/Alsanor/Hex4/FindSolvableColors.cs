/*
 * Command that groups board cells by the color of their items into the injected map, one list of
 * indices per color. A cell is skipped when it is cover-constrained or has no colored item. With
 * ignoreBlockedItems set, a cell is also skipped when any of its items is swap-blocking. If
 * several items at a cell have a color, the last one in the stack decides.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using Alsanor.Utils;

namespace Alsanor.Hex4 {
	public class FindSolvableColors : Command {
		[Inject]
		public IDictionary<ColorId, IList<int>> map { get; set; }

		[Inject]
		public bool ignoreBlockedItems { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public IItemHelper itemHelper { get; set; }

		public override void Execute() {
			for (int index = 0; index < board.count; index++) {
				CheckItemsAt(index);
			}
		}

		void CheckItemsAt(int index) {
			var items = board.GetItemsAt(index);
			ColorId colorId = ColorId.None;

			foreach (var item in items) {
				// Returning here drops the whole cell, even if a colored item was already seen in
				// it.
				if (ignoreBlockedItems && item.HasComponent(CId.SwapBlocking)) {
					return;
				}

				if (item.HasComponent(CId.ItemColor)) {
					ItemColor itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
					colorId = itemColor.id;
				}
			}

			if (itemHelper.IsCoverConstrain(index)) {
				return;
			}

			if (colorId != ColorId.None) {
				// Each color's list receives indices in increasing board order.
				map.EnsureValue(colorId, typeof(List<int>));
				var list = map[colorId];
				list.Add(index);
			}
		}
	}
}
