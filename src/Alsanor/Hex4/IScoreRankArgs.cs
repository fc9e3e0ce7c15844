/*
 * Arguments for showing a score rank: a float show delay and flags for showing the NPC score and
 * refreshing self, with Reset.
 */
namespace Alsanor.Hex4
{
	public interface IScoreRankArgs
	{
		float delayShow { get; set; }
		bool showNPCScore { get; set; }
		bool refreshSelf { get; set; }

		void Reset();
	}
}
