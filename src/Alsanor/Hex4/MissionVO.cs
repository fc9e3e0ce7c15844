/*
 * Holds one progress report. replace makes MissionDone overwrite stored progress with done_times
 * instead of adding to it.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class MissionVO
	{
        public int mission_type;
		public int mission_param;
		public int done_times;
		public bool replace;

		public MissionVO(int type, int param, int done_times, bool replace)
		{
            mission_type = type;
			mission_param = param;
			this.done_times = done_times;
			this.replace = replace;
		}
	}
}
