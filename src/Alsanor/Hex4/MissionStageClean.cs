/*
 * Adds this stage's cleared-objective counts to the type-5 missions, following the same
 * stored-value rule as MissionDone. A value of 1000 or more means finished, and reaching goalPara1
 * stores goalPara1 + 1000. This command dispatches no save or refresh signal.
 */
using strange.extensions.command.impl;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class MissionStageClean : Command
    {
        [Inject] public IUser user { get; set; }
        [Inject] public IMissionConfigList missionConfigs { get; set; }
        [Inject] public IObjectives objectives { get; set; }

        public override void Execute()
        {
            bool checkedIsNewDay = false;
            bool hit = false;
            MissionData missionData = user.missionData;
            IList<IMissionConfig> missions = missionConfigs.GetMissionListByType(5);

            int itemCount = 0;
            foreach(IMissionConfig mission in missions)
            {
                if(mission.missionType == 1 && !checkedIsNewDay)
                {
                    checkedIsNewDay = true;
                    missionData.CheckIsNewDay(missionConfigs);
                }

                if(mission.missionType == 1 && mission.dayOfWeek != missionConfigs.dayOfWeek)
                {
                    continue;
                }

                int already_done = missionData.GetMissionData(mission.id);
                if(already_done >= 1000)
                {
                    continue;
                }

                itemCount = 0;
                // goalPara2 below 1000 names an item type. At 1000 or above it is a color offset
                // by 1000, so 1003 reads the count for color id 3.
                if(mission.goalPara2 < 1000)
                {
                    itemCount = objectives.GetTypeCount((ItemTypeId)mission.goalPara2);
                }
                else
                {
                    itemCount = objectives.GetColorCount((ColorId)(mission.goalPara2 - 1000));
                }

                // Missions with nothing cleared this stage keep their stored value unchanged.
                if(itemCount <= 0)
                {
                    continue;
                }

                hit = false;
                // Example: stored 8 plus itemCount 4 gives 12, which meets goalPara1 10, so 1010
                // is stored and, for type 1, the all-done check runs.
                already_done += itemCount;
                if(already_done >= mission.goalPara1)
                {
                    already_done = mission.goalPara1 + 1000;
                    hit = true;
                }
                missionData.SetMissionData(mission.id, already_done);
                if(hit && mission.missionType == 1)
                {
                    CheckAllDailyMission();
                }
            }
        }

        /// <summary>
        /// Same rule as MissionDone: the marker is set to 1001 once every daily mission other than
        /// type 2 holds 1000 or more.
        /// </summary>
        void CheckAllDailyMission()
        {
            MissionData missionData = user.missionData;
            int id = missionData.GetMissionData(missionConfigs.missionAllDoneId);
            if(id >= 1000)
            {
                return;
            }

            IList<IMissionConfig> missions = missionConfigs.DailyMissionConfigs;
            foreach(IMissionConfig mission in missions)
            {
                if(mission.missionType == 2)
                {
                    continue;
                }
                id = missionData.GetMissionData(mission.id);
                if(id < 1000)
                {
                    return;
                }
            }
            missionData.SetMissionData(missionConfigs.missionAllDoneId, 1001);
        }
    }
}
