/*
 * Collection of mission configs with lookups by type and by id. It also exposes a settable day of
 * week, the full and the daily mission lists, and missionAllDoneId.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMissionConfigList : IUpdateable
	{
		int dayOfWeek { get; set; }
		int missionAllDoneId { get; }
		IList<IMissionConfig> MissionConfigs { get; }
		IList<IMissionConfig> AllDailyMissionConfigs { get; }
		IList<IMissionConfig> DailyMissionConfigs { get; }
		IList<IMissionConfig> GetMissionListByType(int type);
		IMissionConfig GetMission(int id);
	}
}
