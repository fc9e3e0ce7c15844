/*
 * Indexes mission configs from the JSON "content" array in several ways: by id, grouped by
 * goalType, and split between general missions (missionType 0) and daily missions (types 1 and 2).
 * Daily missions are bucketed by day 0..6. The dayOfWeek property, which is 1 until set, picks the
 * bucket that DailyMissionConfigs and missionAllDoneId read. Update walks the array once, sending
 * each config to the general or daily store and to the id and goalType indexes.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class MissionConfigList : IMissionConfigList, IUpdateable
    {
        public MissionConfigList () {
            dayOfWeek = 1;
        }
        private List<IMissionConfig> _missionConfigs = new List<IMissionConfig> ();
        private List<IMissionConfig> _allDailyMissionConfigs = new List<IMissionConfig> ();
        /// <summary>
        /// Maps each day 0..6 to the id of that day's type 2 mission; only days that had such a
        /// mission have an entry.
        /// </summary>
        private Dictionary<int, int> _missionAllDoneIdDic = new Dictionary<int, int>();
        private Dictionary<int, IMissionConfig> _missionDic = new Dictionary<int, IMissionConfig>();
        private Dictionary<int, List<IMissionConfig>> _missionTypes = new Dictionary<int, List<IMissionConfig>>();
        private Dictionary<int, List<IMissionConfig>> _dailyMissionConfigs = new Dictionary<int, List<IMissionConfig>>();

        public IList<IMissionConfig> MissionConfigs
		{
			get 
			{
				return _missionConfigs;
			}
		}
        public IList<IMissionConfig> AllDailyMissionConfigs
        {
            get
            {
                return _allDailyMissionConfigs;
            }
        }
        public IList<IMissionConfig> DailyMissionConfigs
        {
            get
            {
                return _dailyMissionConfigs[dayOfWeek];
            }
        }
        public int missionAllDoneId
        {
            get
            {
                return _missionAllDoneIdDic[dayOfWeek];
            }
        }
        public int dayOfWeek
        {
            get;
            set;
        }
        /// <summary>
        /// An unknown id returns the blank MissionConfig that Update stores under key 0.
        /// </summary>
        public IMissionConfig GetMission(int id)
        {
            if(_missionDic.ContainsKey(id))
            {
                return _missionDic[id];
            }
            return _missionDic[0];
        }
        /// <summary>
        /// Groups rather than sorts: appends the mission to the list for its goalType, creating
        /// that list on first use.
        /// </summary>
        void SortMission(IMissionConfig mission)
        {
            int type = mission.goalType;
            if(!_missionTypes.ContainsKey(type))
            {
                _missionTypes[type] = new List<IMissionConfig>();
            }
            _missionTypes[type].Add(mission);
        }
        /// <summary>
        /// An unknown type gets an empty list that is stored and then returned, so callers always
        /// receive the live list from the index.
        /// </summary>
        public IList<IMissionConfig> GetMissionListByType(int type)
        {
            if (!_missionTypes.ContainsKey(type))
            {
                _missionTypes[type] = new List<IMissionConfig>();
            }
            return _missionTypes[type];
        }
        /// <summary>
        /// Keeps only types 1 and 2 with a day in 0..6; a type 2 mission also becomes its day's
        /// all-done id, with a later one replacing an earlier one. For example, a type 2 mission
        /// with day_of_week 7 and id 40 has its day mapped to 0 by MissionConfig, joins bucket 0,
        /// and sets _missionAllDoneIdDic[0] to 40.
        /// </summary>
        private void AddDailyMissionConfigs(IMissionConfig mission)
        {
            if(mission.missionType !=1 && mission.missionType !=2)
            {
                return;
            }
            int dayOfWeek = mission.dayOfWeek;
            if(dayOfWeek < 0 || dayOfWeek>6)
            {
                return;
            }

            _allDailyMissionConfigs.Add(mission);
            _dailyMissionConfigs[dayOfWeek].Add(mission);

            if (mission.missionType == 2)
            {
                _missionAllDoneIdDic[dayOfWeek] = mission.id;
            }
        }
		public void Update(JSONNode data)
		{
            _missionConfigs.Clear ();
            _dailyMissionConfigs.Clear();
            // All seven buckets must exist before parsing because AddDailyMissionConfigs indexes
            // them without a check.
            for(int i = 0; i < 7; ++i)
            {
                _dailyMissionConfigs[i] = new List<IMissionConfig>();
            }
            _allDailyMissionConfigs.Clear();
            
            _missionDic.Clear();
            _missionTypes.Clear();
            _missionDic[0] = new MissionConfig();

            JSONArray content=data.GetCollection ("content");
			foreach(JSONNode configData in content){
                IMissionConfig config = new MissionConfig();
				config.Update (configData);
                // Types other than 0, 1 and 2 land in neither store, but are still indexed by
                // goalType and id below.
                if(config.missionType == 0)
                {
                    _missionConfigs.Add(config);
                }
                else
                {
                    AddDailyMissionConfigs(config);
                }
                SortMission(config);
                // A later config with the same id, or with id 0, replaces the earlier entry.
                _missionDic[config.id] = config;
            }
        }
    }
}
