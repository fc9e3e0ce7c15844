/*
 * Keeps the player's achievement progress in step with game events and drives the achievement UI.
 * The subscribed handlers update the entries in the user model's achievementDatas dictionary. They
 * either add to progress or set it from an absolute count, such as a server-reported number of
 * invited friends. Newly completed achievements open a hint view, and claiming one marks it
 * cleared and raises a reward event. After a change, the number of completed but unclaimed
 * achievements is recounted and broadcast for badges. OnRegister must run before anything reacts,
 * and OnRemove drops every subscription this instance added.
 */
using System;
using System.Collections.Generic;
using GameDataEventArgs;
using calmefen.Base;
using calmefen;
using UIEventArgs;
using static Achievement;

namespace Alsanor.Hex4
{
    public class AchievementMediator_UGUI : IMediator_UGUI
	{
        public void OnRegister()
        {
            EventManager.AddEvent<AchievementGetArg>(this, OnAchievementGet);
            EventManager.AddEvent<AchievementDataRefresh>(this, OnAchievementDataRefresh);
            EventManager.AddEvent<AchievementCheckCanGet>(this, OnAchievementCheckCanGet);
			EventManager.AddEvent<AchievementSaveArg>(this, OnSaveAchievement);
            EventManager.AddEvent<AchievementRefreshInviteFriendsCount>(this, OnRefreshInviteFriendsCountAchievementCallBack);
        }

		/// <summary>
		/// Claims an achievement's reward only when its stored progress has reached the configured
		/// count. If the reward is energy and energy is already at the settings maximum, it shows
		/// the energy-full popup and returns before isClear is set, so the achievement stays
		/// claimable.
		/// </summary>
		void OnAchievementGet(object sender, BaseEventArg arg)
		{
			IUser user = ModelInstance.Instance.user;
			var saveUser = ModelInstance.Instance.saveUser;

            var e = arg as AchievementGetArg;
			if (user.achievementDatas.ContainsKey(e.achievementId))
			{
				//取得成就的信息
				IAchievement _cfg = ModelInstance.Instance.achievementConfig.GetAchievementConfig(e.achievementId);

				//达到了目标.
				if (user.achievementDatas[e.achievementId].progressNum >= _cfg.count)
				{
					//领取奖励
					RewardConfig.RewardInfo rewardInfo = RewardConfig.GetRewardInfoByID(_cfg.rewardId);
					if(rewardInfo.rewardType == RewardConfig.RewardType.Energy 
					   && user.energy >= ModelInstance.Instance.settings.maxEnergy)
					{
                        UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
                        {
                            viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.EnergyFull,
							content = "mail_heart_max",
                        });
						return;
					}
					// Setting isClear before the recount below keeps the claimed achievement out
					// of the badge number. The list refresh carries the claimed id, and the reward
					// event is raised last.
					user.achievementDatas[e.achievementId].isClear = true;

					RefreshAchievementListArg refreshAchievementListArg = new RefreshAchievementListArg();
					refreshAchievementListArg.getAchievementId = e.achievementId;
					EventManager.InvokeEvent(this,refreshAchievementListArg);
					OnAchievementCheckCanGet(null,null);

					EventManager.InvokeEvent(this,new RewardHandleArg()
					{
						rewardInfo = rewardInfo,
					});
				}
			}
		}

		/// <summary>
		/// Saves the user data; the sender and argument are ignored.
		/// </summary>
		void OnSaveAchievement(object sender, BaseEventArg arg)
		{
			var saveUser = ModelInstance.Instance.saveUser;
			saveUser.Dispatch(true);
		}

        /// <summary>
        /// Requests the invited-friend count from the server. While the limited-time achievement
        /// activity is open, only the activity's window is queried, with start and end formatted as
        /// minute-precision yyyyMMddHHmm strings; otherwise the unbounded request is used. Both
        /// reply to GetInviteFriendCountCallBack.
        /// </summary>
        void OnRefreshInviteFriendsCountAchievementCallBack(object sender, BaseEventArg arg)
        {
            var activityService = ModelInstance.Instance.activityConfigService;
            if (activityService.IsOpenedActivity(ActivityType.LimitTimeAchievement))
            {
                var limitActivity = activityService.GetActivity(ActivityType.LimitTimeAchievement);
                var start_time = limitActivity.start_time.ToString("yyyyMMddHHmm");
                var over_time = limitActivity.over_time.ToString("yyyyMMddHHmm");
                ModelInstance.Instance.pitayaService.GetInviteFriendCountNew(start_time, over_time, GetInviteFriendCountCallBack);
            }
            else
            {
                ModelInstance.Instance.pitayaService.GetInviteFriendCount(GetInviteFriendCountCallBack);
            }
        }

		/// <summary>
		/// Turns the server reply into a progress update. A null parse or a status other than 200
		/// is logged and dropped, and any exception is logged instead of rethrown, so a bad reply
		/// leaves progress unchanged.
		/// </summary>
		void GetInviteFriendCountCallBack(string json)
		{
			try
			{
                var node = Foundation.Json.JSON.Deserialize(json);
				if(node == null)
				{
					Log.Error("AchievementMediator_UGUI refrsh invite friends count error: json is null");
					return;
				}

				var status = node.GetInt("status", 0);
				if(status != 200)
				{
					Log.Error("AchievementMediator_UGUI refrsh invite friends count error: status=" + status);
                    return;
				}

				var dataString = node.GetString("data", null);
				var dataValue = dataString.ToInt(0, true);
                var list = new List<Achievement_Type>();
                list.Add(Achievement_Type.Achievement_Type_Invite_Friend);

                // isSetNum makes the count replace progress through the max rule in
                // OnAchievementDataRefresh instead of adding to it. The type filter limits the
                // list refresh to invite-friend achievements.
                var arg = new AchievementDataRefresh();
				arg.achievementType = Achievement_Type.Achievement_Type_Invite_Friend;
				arg.num = dataValue;
                arg.isSetNum = true;
                arg.onlyRefreshAchievementTypes = list;
				EventManager.InvokeEvent(this, arg);
			}
			catch(Exception e)
			{
				Log.Error("AchievementMediator_UGUI refrsh invite friends count error: e=" + e);
			}
		}

        /// <summary>
        /// Applies one progress change to every configured achievement of the given type; a type
        /// with no config does nothing. A missing data entry is created first. Cleared or already
        /// complete entries are only flagged complete and left unchanged, so an id enters the hint
        /// list only on the update that completes it.
        /// </summary>
        void OnAchievementDataRefresh(object sender, BaseEventArg arg)
        {
            IUser user = ModelInstance.Instance.user;

            AchievementDataRefresh e = arg as AchievementDataRefresh;

            //取得这个类型的成就
            List<IAchievement> _list = ModelInstance.Instance.achievementConfig.GetAchievementTypeConfig((int)e.achievementType);

            //表格未找到
            if(_list == null)
            {
                return;
            }
            //有达到成就的，需要打开成就提示界面
            List<int> _clearAchievementList = new List<int>();
            List<int> _onlyRefreshAchievementIDs = new List<int>();
            for (int i = 0; i < _list.Count; i++)
            {
                int achievementId = _list[i].id;
                //不存在数据则创建
                if (!user.achievementDatas.ContainsKey(achievementId))
                {
                    user.achievementDatas.Add(achievementId, new AchievementData(achievementId));
                }
                //如果有只能刷新这些成就的需求. 记录下id
                if(e.onlyRefreshAchievementTypes.Count > 0)
                {
                    if(e.onlyRefreshAchievementTypes.Contains((Achievement_Type)_list[i].type))
                    {
                        _onlyRefreshAchievementIDs.Add(achievementId);
                    }
                }

                //成就已经领取过.无数据处理
                if (user.achievementDatas[achievementId].isClear)
                {
                    user.achievementDatas[achievementId].isComplete = true;
                    continue;
                }
                //数据测试:成就已经达成.不发生数据变化
                if (_list[i].JudgeComplete(user.achievementDatas[achievementId].progressNum))
                {
                    user.achievementDatas[achievementId].isComplete = true;
                    continue;
                }

                //数据变换，只计算主线关卡数
                if ((Achievement.Achievement_Type)_list[i].type == Achievement.Achievement_Type.Achievement_Type_Open_Level && !LevelType.IsMainLevel(e.num))
                {
                    // For open-level achievements, e.num is read as a level id, and only main
                    // levels change progress.
                    continue;
                }

                //数据变化: 通关次数的成就原本为单局数据.现在改变为累加.
                if (e.isSetNum)
                {
                    // With isSetNum, connect-day progress is overwritten and can fall, while other
                    // types keep the larger value: stored 3 with num 5 gives 5, and with num 2 it
                    // stays 3. Without isSetNum, num is added, so 3 plus 2 gives 5.
                    if (_list[i].type == (int)Achievement.Achievement_Type.Achievement_Type_Connect_Day)
                    {
                        user.achievementDatas[achievementId].progressNum = e.num;
                    }
                    else
                    {
                        user.achievementDatas[achievementId].progressNum = UnityEngine.Mathf.Max(
                            user.achievementDatas[achievementId].progressNum, e.num);
                    }
                   
                }
                else
                {
                    user.achievementDatas[achievementId].progressNum += e.num;
                }

                //数据变化: 刷新进度值后的结果.
                if (_list[i].JudgeComplete(user.achievementDatas[achievementId].progressNum))
                {
                    user.achievementDatas[achievementId].isComplete = true;

                    _clearAchievementList.Add(achievementId);
                }
            }

            //如果有数据变化:提示使用者领取.
            if (_clearAchievementList.Count > 0)
            {
                UIManager.OpenUI<AchievementHintView_UGUI>(new UIViewArgs.OpenAchievementHintViewArg()
                {
                    clearAchievementIds = _clearAchievementList,
                });
            }

            //通知列表刷新 当onlyRefreshAchievementTypes个数大于0时, 需要精确匹配有哪些数据刷新了
            if(e.onlyRefreshAchievementTypes.Count > 0 && _onlyRefreshAchievementIDs.Count == 0)
            {
                // When a type filter was given but no configured achievement matched it, only this
                // error is logged; neither the list refresh nor the badge recount runs.
                Log.Error("AchievementMediator_UGUI OnAchievementDataRefresh error: not found refresh achievement id=" + e.onlyRefreshAchievementTypes[0]);
            }
            else
            {
                // The list event is raised only when something has subscribed to it.
                if (EventManager.HasEventID<RefreshAchievementListArg>())
                {
                    var arg2 = new RefreshAchievementListArg();
                    arg2.onlyRefreshAchievementIDs = _onlyRefreshAchievementIDs;
                    EventManager.InvokeEvent(this, arg2);
                }

                //通知CollectTaskView 通知角标刷新
                OnAchievementCheckCanGet(null, null);
            }
        }

		/// <summary>
		/// Counts achievements that are complete by their config but not yet claimed, and
		/// broadcasts the number if anything listens. Entries without a config are skipped,
		/// rate-game ones count only on Android, and Follow_Facebbok ones only on iPhone. The
		/// arguments are unused, so other handlers can call it with nulls.
		/// </summary>
		void OnAchievementCheckCanGet(object sender, BaseEventArg arg)
		{
			//未完成的需要显示的角标数计算
			int num = 0;
			var enumerator = ModelInstance.Instance.user.achievementDatas.GetEnumerator();
			while(enumerator.MoveNext())
			{
				IAchievement _cfg = ModelInstance.Instance.achievementConfig.GetAchievementConfig(enumerator.Current.Key);
				if(_cfg == null)
				{
					continue;
				}
                if((Achievement_Type)_cfg.type == Achievement_Type.Achievement_Type_RateGame && UnityEngine.Application.platform != UnityEngine.RuntimePlatform.Android)
                {
                    continue;
                }
                if((Achievement_Type)_cfg.type == Achievement_Type.Achievement_Type_Follow_Facebbok && UnityEngine.Application.platform != UnityEngine.RuntimePlatform.IPhonePlayer)
                {
                    continue;
                }
				if(!enumerator.Current.Value.isClear)
				{
					bool result = _cfg.JudgeComplete(enumerator.Current.Value.progressNum);
					if (result) 
					{
						num++;
					}
				}
			}
			enumerator.Dispose ();
			if(EventManager.HasEventID<RefreshAchievementCanGet>())
			{
				EventManager.InvokeEvent (this, new RefreshAchievementCanGet { clearNum = num });
			}
		}

        public void OnRemove(){
            EventManager.RemoveAllEvent(this);
        }
	}
}
