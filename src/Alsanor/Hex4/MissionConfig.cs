/*
 * Holds one mission definition filled by Update from a JSON node. MissionConfigList reads its
 * missionType, dayOfWeek, goalType and id to file the mission into its lists. Most numeric fields
 * default to 0 when absent.
 */
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class MissionConfig : IMissionConfig, IUpdateable
    {
        public MissionConfig () {}
        public int id
        {
            get;
            set;
        }
        public string missionName
        {
            get;
            set;
        }
        public string missionKey
        {
            get;
            set;
        }
        public int missionType
        {
            get;
            set;
        }
        public int packId
        {
            get;
            set;
        }
        public int goalPara1
        {
            get;
            set;
        }
        public int goalPara2
        {
            get;
            set;
        }
        public int goalType
        {
            get;
            set;
        }
        public int dayOfWeek
        {
            get;
            set;
        }
        public int nextMission
        {
            get;
            set;
        }

		public void Update(JSONNode data)
		{
            missionKey = data.GetString("mission", string.Empty);
            missionType = data.GetInt("mission_type");
            packId = data.GetInt("pack_id",0);
            id = data.GetInt("id", 0);       

            goalPara1 = data.GetInt("goal_para_1", 0);
            goalPara2 = data.GetInt("goal_para_2", 0);
            goalType = data.GetInt("goal_type", 0);
            // Mapping 7 to 0 leaves values 0..6, the range that
            // MissionConfigList.AddDailyMissionConfigs accepts; a missing field also gives 0.
            dayOfWeek = data.GetInt("day_of_week", 0);
            // 1-7 == 周一到周日
            dayOfWeek = dayOfWeek == 7 ? 0 : dayOfWeek;
            nextMission = data.GetInt("next_mission", 0);
        }
    }
}
