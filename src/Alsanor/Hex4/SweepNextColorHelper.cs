/*
 * Advances a colour sweep by one colour. GetNextAvailableColor takes colours from sweeps until one
 * is solvable. Execute then hits its cells and their neighbours, dispatches EnterHandleItems,
 * shows a lightning effect from sweeps.origin and plays a sound chosen by cascadeCount. When no
 * colour is left, the origin's own cell is hit and sweeps.origin is cleared.
 */
using System.Collections.Generic;
using Alsanor.Hex4;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class SweepNextColorHelper
	{
		[Inject]
		public IColorSweeps sweeps { get; set; }

		[Inject]
		public SolveColorsHelper solveColors { get; set; }

		[Inject]
		public ILevel level { get; set; }

		[Inject]
		public IAudioService audioService { get; set; }

		[Inject]
		public EnterHandleItemsSignal enterHandleItems { get; set; }

		[Inject]
		public HitAllLayersHelper hitAllLayers { get; set; }

		[Inject]
		public HitNeighborsHelper hitNeighbors { get; set; }

		[Inject]
		public ShowLightningBoltEffectSignal showLightningBoltEffectSignal { get; set; }

		[Inject]
		public FindSolvableColorsSignal findSolvableColors { get; set; }

		/// <summary>
		/// Set by GetNextAvailableColor so that Execute can pass it to the lightning effect.
		/// </summary>
		ColorId currentColor;

		public void Execute()
		{
			var colorIndices = GetNextAvailableColor();

			// sweeps.origin must still be set at this point; it becomes null afterwards.
			if (colorIndices == null)
			{
				var originIndex = (sweeps.origin.GetComponent(CId.BoardPosition) as BoardPosition).index;
				hitAllLayers.Execute(originIndex, false, 0);
				sweeps.origin = null;
				return;
			}
				
			foreach (var index in colorIndices)
			{
				hitAllLayers.Execute(index, false, 0);
			}

            hitNeighbors.Execute(colorIndices, false, 0);

			enterHandleItems.Dispatch();

			showLightningBoltEffectSignal.Dispatch(ItemEventId.Burst, sweeps.origin, colorIndices, currentColor);

			// Counts 0 to 3 pick rising sounds; 4 and above all reuse Cascade4.
			switch (sweeps.cascadeCount)
			{
				case 0:
					audioService.Play(AudioId.Match, 0.26f, true);
					break;
				case 1:
					audioService.Play(AudioId.Cascade1, 0.26f, true);
					break;
				case 2:
					audioService.Play(AudioId.Cascade2, 0.26f, true);
					break;
				case 3:
					audioService.Play(AudioId.Cascade3, 0.26f, true);
					break;
				default:
					audioService.Play(AudioId.Cascade4, 0.26f, true);
					break;
			}

			sweeps.cascadeCount++;
		}

		/// <summary>
		/// Returns null once colorCount is 0. A colour with no solvable cells triggers a recursive
		/// try with the next colour, recomputing the solvable colours each time. The recursion only
		/// ends if GetNextSweepColor lowers colorCount or a solvable colour turns up.
		/// </summary>
		private List<int> GetNextAvailableColor()
		{
            var colorIndices = new List<int>();
            if (sweeps.colorCount == 0)
            {
                return null;
            }

            currentColor = sweeps.GetNextSweepColor();

            var solvableColors = new Dictionary<ColorId, IList<int>>();
            findSolvableColors.Dispatch(solvableColors, false);
            if (!solvableColors.ContainsKey(currentColor))
            {
                return GetNextAvailableColor();
            }

            colorIndices.AddRange(solvableColors[currentColor]);

            return colorIndices;
        }
	}
}
