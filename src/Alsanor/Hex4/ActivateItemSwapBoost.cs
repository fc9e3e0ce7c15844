/*
 * Picks two random swappable cells for the item-swap boost and adds them as its selection.
 */
using System.Collections.Generic;

using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class ActivateItemSwapBoost : ActivateBoost
	{
		public ActivateItemSwapBoost() { }

		[Inject]
		public IBoard board { get; set; }
		[Inject]
		public IItemHelper itemHelper { get; set; }

		protected void Activate()
		{
			List<int> indecies = new List<int>();
			for (int i = 0; i < board.count; i++)
			{
				if (itemHelper.IsSwappable(i))
				{
					indecies.Add(i);
				}
			}
			// With fewer than two swappable cells, no selection is set. Otherwise the first two
			// cells after shuffling are used.
			if (indecies.Count >= 2)
			{
				indecies.Shuffle();
				SetBoostSelection(indecies[0]);
				SetBoostSelection(indecies[1]);
			}
		}
	}
}
