/*
 * Holds the origin and target indices of the current move and whether a drag began; Reset zeroes
 * all three.
 */
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class Move : ICurrentMove
	{
		public Move()
		{
		}

		public int origin { get; set; } 
		public int target { get; set; } 
		public bool dragStarted { get; set; }

		[PostConstruct]
		public void Reset()
		{
			origin = 0;
			target = 0;
			dragStarted = false;
		}
	}
}
