/*
 * Picks one solvable colour and hits every cell of it. The colour in colorId is kept if it is
 * solvable; otherwise a random solvable colour replaces it and is passed back through colorId.
 * Each chosen index is hit on all layers, and then the neighbours of the whole set are hit with
 * delayTime.
 */
using System.Collections.Generic;
using Alsanor.Hex4;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class SolveColorsHelper
	{
		[Inject]
		public HitNeighborsHelper hitNeighbors { get; set; }

		[Inject]
		public HitAllLayersHelper hitAllLayers { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public FindSolvableColorsSignal findSolvableColors { get; set; }

		public void Execute(ReturnValue<ColorId> colorId, List<int> colorIndices, float delayTime)
		{
			colorIndices.Clear();

			var solvableColors = new Dictionary<ColorId, IList<int>>();
			findSolvableColors.Dispatch(solvableColors, false);

			// Returns before any hit when nothing is solvable, leaving colorIndices empty.
			if (solvableColors.Count == 0)
			{
				return;
			}

			var doWhile = true;

			while (solvableColors.Count > 0 && doWhile)
			{
				if (!solvableColors.ContainsKey(colorId.value))
				{
					colorId.value = solvableColors.RandomKey();
				}

				var hasFoundColor = solvableColors[colorId.value];
				var count = hasFoundColor.Count;

				// A colour with an empty list is removed and the loop tries another. If every list
				// is empty, colorIndices ends empty.
				if (count <= 0)
				{
					solvableColors.Remove(colorId.value);
				}

				if (solvableColors.ContainsKey(colorId.value))
				{
					colorIndices.AddRange(hasFoundColor);
					doWhile = false;
				}
			}

			foreach (var index in colorIndices)
			{
				HandleColor(index);
			}

			hitNeighbors.Execute(colorIndices, false, delayTime);
		}

		protected void HandleColor(int index)
		{
			hitAllLayers.Execute(index, false, 0);
		}
	}
}
