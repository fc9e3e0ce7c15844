/*
 * Holds two counters and the phase to enter next; Reset zeroes the counters and sets nextPhase to
 * None.
 */
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class LastHurrah : ILastHurrah
	{
		public LastHurrah()
		{
		}

		public int 			movesPlaced { get; set; }
		public PhaseType 	nextPhase 	{ get; set; }
		public int 			lastRefillingCount { get; set; }


		[PostConstruct]
		public void Reset()
		{
			movesPlaced = 0;
			nextPhase = PhaseType.None;
			lastRefillingCount = 0;
		}
	}
}
