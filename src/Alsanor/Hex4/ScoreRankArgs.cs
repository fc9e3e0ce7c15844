/*
 * Mutable options for showing a score ranking; Reset returns the delay to zero and both flags to
 * false.
 */
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class ScoreRankArgs : IScoreRankArgs
    {
		public float delayShow {get;set;}
		
		public bool showNPCScore {get;set;}

		public bool refreshSelf {get;set;}

		public void Reset()
		{
            delayShow = 0f;
            showNPCScore = false;
            refreshSelf = false;
        }
    }
}
