/*
 * Holds the mutable last-hurrah state: moves placed, the last refilling count and the phase to run
 * next.
 */
namespace Alsanor.Hex4
{
	public interface ILastHurrah
	{
		int movesPlaced { get; set; }
		PhaseType nextPhase {get; set;}
		int lastRefillingCount { get; set; }
	}
}
