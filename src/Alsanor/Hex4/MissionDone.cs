/*
 * Applies one progress report, the injected MissionVO, to each configured mission of its type and
 * stores per-mission progress in the user's mission data. A stored value of 1000 or more marks a
 * finished mission, so finished missions are skipped. A mission that reaches goalPara1 is stored
 * as goalPara1 + 1000. Finishing a type-1 mission also runs CheckAllDailyMission, and the refresh
 * and save signals fire only when at least one mission finished in this call.
 */
using strange.extensions.command.impl;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class MissionDone : Command
    {
        [Inject] public MissionVO VO { get; set; }
        [Inject] public IUser user { get; set; }
        [Inject] public IMissionConfigList missionConfigs { get; set; }
        [Inject] public SaveUserSignal saveUser { get; set; }
        [Inject] public RefreshMissionSignal refreshMissionSignal {get;set;}

        public override void Execute()
        {
            bool checkedIsNewDay = false;
            bool isMissionFinish = false;
            bool needSave = false;
            MissionData missionData = user.missionData;
            IList<IMissionConfig> missions = missionConfigs.GetMissionListByType(VO.mission_type);

            foreach(IMissionConfig mission in missions)
            {
                // The new-day check runs once, just before the first type-1 mission is examined.
                if(mission.missionType == 1 && !checkedIsNewDay)
                {
                    checkedIsNewDay = true;
                    missionData.CheckIsNewDay(missionConfigs);
                }

                // Type-1 missions count only on their configured day of the week.
                if(mission.missionType == 1 && mission.dayOfWeek != missionConfigs.dayOfWeek)
                {
                    continue;
                }
                
                int already_done = missionData.GetMissionData(mission.id);
                if(already_done >= 1000)
                {
                    continue;
                }

                // A positive goalPara2 limits the mission to reports whose mission_param equals
                // it. Zero or less accepts any report.
                if(mission.goalPara2 > 0 && VO.mission_param != mission.goalPara2)
                {
                    continue;
                }

                isMissionFinish = false;
                // replace overwrites stored progress with done_times, and otherwise done_times is
                // added. Example: stored 3 plus done_times 2 gives 5, and with goalPara1 5 the
                // mission stores 1005 and counts as finished.
                if(VO.replace)
                {
                    already_done = VO.done_times;
                }
                else
                {
                    already_done += VO.done_times;
                }

                if(already_done >= mission.goalPara1)
                {
                    already_done = mission.goalPara1 + 1000;
                    isMissionFinish = true;
                    needSave = true;
                }

                // Unfinished progress is written too, but without setting needSave.
                missionData.SetMissionData(mission.id, already_done);
                if(isMissionFinish && mission.missionType == 1)
                {
                    CheckAllDailyMission();
                }
            }

            if(needSave)
            {
                refreshMissionSignal.Dispatch();
                saveUser.Dispatch(true);
            }
        }

        /// <summary>
        /// Sets the all-done marker to 1001 when the marker is below 1000 and every daily mission
        /// except type 2 is finished. Any unfinished one returns early, and an empty list still
        /// sets the marker.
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
