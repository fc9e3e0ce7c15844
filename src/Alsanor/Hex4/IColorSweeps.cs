/*
 * Tracks color sweeps: sweep, color and cascade counts, an origin entity, sweeps added by color,
 * and the next start and sweep colors from a set list.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IColorSweeps
	{
        int sweepCount { get; }
        int colorCount { get; }
        int cascadeCount { get; set; }

        Entitas.Entity origin { get; set; }

        void AddSweep(ColorId colorId);

        ColorId GetNextStartColor();
        ColorId GetNextSweepColor();

        void SetColors(IList<ColorId> colors);
	}
}
