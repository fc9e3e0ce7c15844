/*
 * Holds two first-in, first-out queues of ColorId values, along with a cascade counter and an
 * origin entity. Reset clears all four and runs after injection. Each GetNext call removes and
 * returns the head of its queue, and fails when that queue is empty.
 */
using System.Collections.Generic;
using Entitas;


namespace Alsanor.Hex4
{
	public class ColorSweeps : IColorSweeps
	{
		IList<ColorId> _sweeps = new List<ColorId>();

		IList<ColorId> _colors = new List<ColorId>();

		[PostConstruct]
		public void Reset()
		{
			_sweeps.Clear();
			_colors.Clear();
			cascadeCount = 0;
			origin = null;
		}

		public int sweepCount
		{
			get { return _sweeps.Count; }
		}

		public int colorCount
		{
			get { return _colors.Count; }
		}

		public int cascadeCount { get; set; }

		public Entity origin { get; set; }
		
		public void AddSweep(ColorId colorId)
		{
			_sweeps.Add(colorId);
		}

		public void SetColors(IList<ColorId> colors)
		{
			// Stores the caller's list itself, so later removals and Reset empty that list too.
			_colors = colors;
		}
		
		public ColorId GetNextStartColor()
		{
			ColorId next = _sweeps[0];
			_sweeps.RemoveAt(0);
			return next;
		}
	
		public ColorId GetNextSweepColor()
		{
			ColorId next = _colors[0];
			_colors.RemoveAt(0);
			return next;
		}
	}
}
