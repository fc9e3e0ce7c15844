/*
 * Runs the entry into the game and a few account updates through event callbacks, all subscribed
 * in OnRegister and dropped in OnRemove. Starting the game marks the visit, updates login-day
 * counters and achievements, saves, opens the tutorial and map views, grants first-entry items and
 * treasure-box avatars, then closes the intro and hides the loading overlay. The end of the
 * initial sync opens the global animation and input views once. A level-progress refresh requests
 * progress entries from pitayaService, rebuilds the user's mainLevelsProgress from them and passes
 * its level IDs to the map; a name change saves and triggers that same refresh.
 */
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using UnityEngine;
using Pitaya.Services;
using Alsanor.Foundation.Json;
using calmefen.Base;

namespace Alsanor.Hex4
{
    public class GameInitMediator : Alsanor.Hex4.IMediator_UGUI
    {


        public GameInitMediator () : base() { }

		#region OverrideMeidator

        [Inject]
        public IUser _user { get; set; }

        [Inject]
        public SaveUserSignal saveSingle{ get ; set ; }

		#endregion

		#region Base Functions
        /// <summary>
        /// Each subscription lasts until OnRemove, except the initial-sync handler, which also
        /// removes itself after its first run.
        /// </summary>
        public void OnRegister()
        {
            this.AddEvent<UIEventArgs.StartGameArg>(OnStartGameCallBack);
            this.AddEvent<GameDataEventArgs.InitialSyncDataEndArg>(OnInitialSyncDataEndCallBack);
            this.AddEvent<GameDataEventArgs.RefreshLevelProgressArg> (OnRefreshLevelProgressCallBack);
            this.AddEvent<GameDataEventArgs.SettingUserNameArg>(OnSettingUserNameCallBack);
        }

        public void OnRemove()
        {
            this.RemoveAllEvent();
            // The animation view is opened only when the initial sync ends, so it is closed only
            // when GetUIComponent finds it.
            if (null != calmefen.UIManager.GetUIComponent<GlobalAnimationView_UGUI>(false))
            {
                calmefen.UIManager.CloseUI<GlobalAnimationView_UGUI>();
            }
        }

		#endregion

		#region Event Callback
        public void OnStartGameCallBack(object sender, calmefen.Base.BaseEventArg arg)
        {
            IAudioService audioService = ModelInstance.Instance.audioService;
            IUser userService = ModelInstance.Instance.user;
            SaveUserSignal saveUserSerivce = ModelInstance.Instance.saveUser;
            ManagedViewEventSignal managedViewService = ModelInstance.Instance.managedViewEvent;
            IActivityConfig activityConfig = ModelInstance.Instance.activityConfigService;

            // The flag is cleared and JugeLoginDays runs before the save dispatch, so the dispatch
            // follows the updated visit flag, login counters and new-day flag.
            userService.isFirstVisit = false;
            JugeLoginDays();
            saveUserSerivce.Dispatch(true);

            ModelInstance.Instance.pitayaService.ReadFromPlayer();

            ///Tutorial view
            // Opened before the map, so that it hears the map open on the first visit too.
            calmefen.UIManager.OpenUI<UITutorialView_UGUI>();

            calmefen.UIManager.OpenUI<MapScreenView_UGUI>();

            calmefen.UIManager.OpenUI<MapScreenTopView_UGUI>();

            this.InvokeEvent(new UIViewArgs.UIAutoPopupArg ());

            // Both grants run after the views are open, and each one dispatches its own save only
            // when it changes something.
            CheckPlayerFirstEnterGameProps();
            CheckTreasureBoxCleardReward();

            calmefen.UIManager.CloseUI<IntroView_UGUI>();

            // The loading overlay is found by tag; nothing happens when no object carries the tag
            // or it has no LoadingHandler.
            var loader = GameObject.FindGameObjectWithTag("LoadingHandler");
            if (null != loader)
            {
                var loadingHandler = loader.GetComponent<LoadingHandler>();
                if (null != loadingHandler)
                {
                    loadingHandler.HideLoading();
                }
            }
        }

        public void OnInitialSyncDataEndCallBack(object sender, calmefen.Base.BaseEventArg arg)
        {
            var animationViewObj = calmefen.UIManager.OpenUI<GlobalAnimationView_UGUI>();
            var gameInput = calmefen.UIManager.OpenUI<GlobalGameInput_UGUI>();

            // Unsubscribing here makes the two global views open only on the first sync-end event;
            // later ones are ignored unless the handler is registered again.
            this.RemoveEvent<GameDataEventArgs.InitialSyncDataEndArg>(OnInitialSyncDataEndCallBack);
        }

        private void OnRefreshLevelProgressCallBack(object sender, calmefen.Base.BaseEventArg arg)
        {
            
            // The star total is recomputed locally before the request, so it does not wait on or
            // depend on the reply.
            _user.RefreshAllLevelStartsCount();
            ModelInstance.Instance.pitayaService.GetLevelsProgress((json)=>{
                try
                {
                    JSONNode result = JSON.Deserialize(json);
                    int resultTmp = result.GetInt("status", 0);
                    // Any other status leaves mainLevelsProgress untouched and sends no map
                    // update; a parse failure or a missing field lands in the catch and is only
                    // logged with the raw reply.
                    if (resultTmp == 200)
                    {
                        //refresh
                        var curuser = ModelInstance.Instance.user;
                        string myUserID = ModelInstance.Instance.pitayaService.GetPitayaUserIDData().user_id;
                        JSONArray dataList = result.GetCollection("data", null);
                        
                        // Cleared only after a 200 reply, so the old entries stay when a request
                        // fails.
                        curuser.mainLevelsProgress.Clear();
                        foreach (var data in dataList)
                        {
                           var info = new LevelProgressInfo();
                            info.starsCount = data.GetInt("stars", 0);
                            info.userID = data.GetString("user_id", null);
                            info.headID = data.GetInt("head_id", 0);
                            info.name = GlobalUtility.DecodeBase64(data.GetString("name",null));
                            info.maxLevelID = data.GetInt("max_level",0);
                            // Only the player's own entry is clamped to at least level 1:
                            // max_level 0 becomes 1, while a friend with 0 stays at 0.
                            if (info.userID == myUserID)
                            {
                                if (info.maxLevelID <= 0)
                                {
                                    info.maxLevelID = 1;
                                }
                            }
                            
                            // The first argument is the level the entry belongs to; the keys of
                            // mainLevelsProgress later become the level IDs sent to the map.
                            curuser.SetFriendLevelProgress(info.maxLevelID, info);
                        }

                        // An empty data array would leave no entries, so a placeholder for the
                        // player at level 1 with zero stars is built from the local name and head.
                        if (curuser.mainLevelsProgress.Count == 0)
                        {
                            curuser.SetFriendLevelProgress(1,new LevelProgressInfo()
                                {starsCount = 0,userID = myUserID,
                                    headID = curuser.head,name = curuser.userName,maxLevelID = 1
                                } );
                        }
                        //refresh map friend level progress
                        UIEventArgs.SetMapScreenFriendLevelProgressArg setProgressArg = new UIEventArgs.SetMapScreenFriendLevelProgressArg();
                        // One level ID is sent per key, so several users on one level give a
                        // single ID.
                        foreach (var progress in curuser.mainLevelsProgress)
                        {
                            setProgressArg.levelIDs.Add(progress.Key);
                        }
                        this.InvokeEvent(setProgressArg);
                    }
                }
                catch (Exception e)
                {
                    calmefen.Log.Warning("Failed to RefreshLevelProgress: " + json + "\n" + e.Message);
                }
            });
        }
        /// <summary>
        /// The new name goes to the save and, with the upload, to the server; the options view and
        /// the map's level progress are refreshed with it.
        /// </summary>
        private void OnSettingUserNameCallBack(object sender, calmefen.Base.BaseEventArg arg)
        {
            // The cast assumes the argument is a SettingUserNameArg; any other type makes this
            // line throw.
            _user.userName = (arg as GameDataEventArgs.SettingUserNameArg).name;
            saveSingle.Dispatch(false);
            this.InvokeEvent(new UIEventArgs.RefreshSettingViewArg());
            this.InvokeEvent(new GameDataEventArgs.RefreshLevelProgressArg());
        }
		#endregion

        /// <summary>
        /// Updates the login counters once per day. With no stored day, both counters go up and the
        /// day is stored. Otherwise, a stored day D and today D+1 raise the series, today D+3
        /// resets it to 1, and either way the total goes up and today is stored.
        /// </summary>
        private void JugeLoginDays()
        {
            if (string.IsNullOrEmpty(_user.upLoginDay))
            {
                _user.upLoginDay = _user.GetCurLoginDay();
                _user.totalLoginDay ++;
                _user.seriesLoginDay ++;

                _user.isNewDay = true;
            }
            else
            {
                // A stored day equal to or later than today counts as no new day and leaves every
                // counter as it is.
                if ((DateTime.Parse(_user.upLoginDay)) >= DateTime.Parse(_user.GetCurLoginDay()))
                {
                    _user.isNewDay = false;
                }
                else
                {
                    if (IsContinue(_user.upLoginDay,_user.GetCurLoginDay()))
                    {
                        _user.seriesLoginDay++;
                    }
                    else
                    {
                        _user.seriesLoginDay = 1;
                    }

                    _user.upLoginDay = _user.GetCurLoginDay();
                    _user.totalLoginDay++;

                    _user.isNewDay = true;
                }
            }

            // The login achievement is refreshed and saved on every start, new day or not, with
            // the running total of login days.
            this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Login,
                _user.totalLoginDay, true));
            this.InvokeEvent(new GameDataEventArgs.AchievementSaveArg());

            JugeLoginBonus();

        }

        /// <summary>
        /// Only raises the bonus flag; nothing here clears it, so a flag set on an earlier start
        /// stays set until other code resets it.
        /// </summary>
        private void JugeLoginBonus()
        {
            if (_user.isNewDay)
            {
                _user.isNewLoginBonus = true;
            }
        }

        /// <summary>
        /// Whole-day difference: D and D+1 give 1 and true, D and D+2 give 2 and false; a string
        /// that DateTime.Parse cannot read throws.
        /// </summary>
        private bool IsContinue(string upDay_,string curDay_)
        {
            DateTime data1 = DateTime.Parse(upDay_);
            DateTime data2 = DateTime.Parse(curDay_);
            return (data2 - data1).Days == 1;
        }

        private void CheckPlayerFirstEnterGameProps()
        {
            IUser userService = ModelInstance.Instance.user;
            // The flag is cleared and saved at the end, so the grant runs once per profile.
            if (userService.isFirstEnterGame == false)
                return;
            IItemConfig itemConfig = ModelInstance.Instance.itemConfig;
			List<int> allProps = itemConfig.GetAllItemID();
            // Adds one of each configured item except ActivityPreStart props; the loop runs
            // backwards, but the order does not change the result.
            for (int i = allProps.Count - 1; i >= 0; --i)
            {
                ///Keep out prop item
                if (itemConfig.GetItemByID(allProps[i]).propType == PropType.ActivityPreStart)
                    continue;

                userService.AddItemNum(allProps[i], 1);
            }

            userService.isFirstEnterGame = false;
            ModelInstance.Instance.saveUser.Dispatch(false);
        }

        /// <summary>
        /// 检查宝箱奖励头像
        /// </summary>
        private void CheckTreasureBoxCleardReward()
        {
            var boxes = TreasureConfig.GetAllTreasureInfo();
            bool didHaveNewAvatar = false;
            for (int i = 0; i < boxes.Count; i++)
            {
                var box = boxes[i];
                var clear = TreasureConfig.GetClearedProgress(box.unlockLevelID);
                // A box counts as cleared once its cleared progress reaches
                // MAX_TREASURE_LEVEL_COUNT.
                var isUnlock = (clear >= GlobalConstants.MAX_TREASURE_LEVEL_COUNT);
                if (isUnlock)
                {
                    bool boxHasNewAvatar = false;
                    var avatars = box.unlockAvatarsIDWhenCleared;
                    for (int j = 0; j < avatars.Count; j++)
                    {
                        var avatarID = avatars[j];
                        // Owned avatars are skipped, so running this on every start grants each
                        // avatar only once.
                        if (!_user.HasGotAvatar(avatarID))
                        {
                            _user.AddAvatarItem(avatarID);
                            didHaveNewAvatar = true;
                            boxHasNewAvatar = true;
                        }
                    }

                    // Mails go out only when this box gave at least one new avatar, so once all
                    // its avatars are owned, later starts send no more mail for it.
                    if (boxHasNewAvatar)
                    {
                        foreach (string item in box.mails)
                        {
                            _user.AddLocalMail(item);
                        }
                    }
                }
            }
            // The avatar achievement gets the total owned avatar count, and the save runs only
            // when something was granted.
            if (didHaveNewAvatar)
            {
                this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Avatar,
                    _user.GetAvatarList().Count, true));
                ModelInstance.Instance.saveUser.Dispatch(false);
            }
        }
    }
}
