/*
 * Shows the reward popup for an event-map reward the user already owns. The click index points
 * into the current event's rewards sorted by unlock level. The popup is filled with one or two
 * reward entries looked up from the reward's ids.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using System.Collections.Generic;
using calmefen.Base;
using calmefen;
using Alsanor.Hex4;

public class EventMapItem : MonoBehaviour
{
    private int curEventMapId;

    /// <summary>
    /// index is a position in the sorted list, not a reward id, and an index past the end of the
    /// list throws. Rewards the user has not received open nothing.
    /// </summary>
    public void OnClickItem(int index)
    {
        curEventMapId = ModelInstance.Instance.levelListService.currentEventID;
        // Copies the config rewards into a new list before sorting, so the sort leaves the
        // returned collection unchanged.
        var allEventRewards = new List<EventRewardConfig.EventRewardInfo> (EventRewardConfig.GetAllEventRewardInfoByEventId (curEventMapId).ToArray ());
        allEventRewards.Sort (AllEventRewardsSort);
        if (ModelInstance.Instance.user.allGetEventRewardIds.Contains (allEventRewards[index].id)) {
            var eventReward = EventRewardConfig.GetEventRewardInfo (allEventRewards[index].id);
            List<RewardConfig.RewardInfo> rewardInfoList = new List<global::RewardConfig.RewardInfo>();
            foreach(var rInfo in eventReward.rewardIds)
            {
                rewardInfoList.Add(RewardConfig.GetRewardInfoByID(rInfo));
            }
            // Only one or two reward entries produce a popup; zero, or three or more, show
            // nothing.
            if(rewardInfoList.Count == 1)
            {
                UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg() { 
                    viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.EventRewardGet,
                    content = eventReward.rewardDesc,
                    eventIcon = eventReward.rewardImage,
                    eventTitle = eventReward.rewardTitle,
                    eventRewardInfo_1 = rewardInfoList[0]});
            }
            else if(rewardInfoList.Count == 2)
            {
                UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg() { 
                    viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.EventRewardGet,
                    content = eventReward.rewardDesc,
                    eventIcon = eventReward.rewardImage,
                    eventTitle = eventReward.rewardTitle,
                    eventRewardInfo_1 = rewardInfoList[0],
                    eventRewardInfo_2 = rewardInfoList[1]});
            }
        }
    }

    /// <summary>
    /// Orders rewards by unlockLevelId, ascending. When a's level is at or above b's, a sorts after
    /// b; for example, 12 against 8 returns 1.
    /// </summary>
    private int AllEventRewardsSort(EventRewardConfig.EventRewardInfo a,EventRewardConfig.EventRewardInfo b)
    {  
         if (a.unlockLevelId >= b.unlockLevelId) {
            return 1;  
        }  
        return -1;  
    }
}
