/*
 * Prepares the next colour sweep and resets the cascade count to 0. The colour order starts with
 * colorSweeps.GetNextStartColor() and continues with the remaining ids from
 * colors.GetColorIds(ColorId.Color0).
 */
using System.Collections.Generic;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
	public class StartNextSweepHelper
	{
		[Inject]
		public IColorSweeps colorSweeps { get; set; }

		[Inject]
		public ILevel level { get; set; }

		[Inject]
		public IColors colors { get; set; }

		public void Execute()
		{
			var startColor = colorSweeps.GetNextStartColor();
			var colorOrder = GetColorOrder(startColor);
			colorSweeps.SetColors(colorOrder);
			colorSweeps.cascadeCount = 0;
		}

		/// <summary>
		/// Example: start colour Color2 with ids Color0, Color1, Color2 gives Color2, Color0,
		/// Color1. A start of ColorId.None keeps the ids in their given order.
		/// </summary>
		private List<ColorId> GetColorOrder(ColorId startColor)
		{
			var sweepCycleColorIds = new List<ColorId>();

			if (startColor != ColorId.None)
			{
				sweepCycleColorIds.Add(startColor);
			}

			var colorIds = colors.GetColorIds(ColorId.Color0);

			foreach (var colorId in colorIds)
			{
				if (!sweepCycleColorIds.Contains(colorId))
				{
					sweepCycleColorIds.Add(colorId);
				}
			}

			return sweepCycleColorIds;
		}
	}
}
