/*
 * Holds the live set of time-limited activities and the game-wide values they switch on. Update
 * takes a JSON array and builds an Activity from each element. It keeps those whose time window
 * contains the current time, whose minimum version the app meets and that are marked usable, keyed
 * by id in _activitys. CheckActivity then resets the derived state and walks the kept activities,
 * parsing each one's comma-separated arg into event-map ids and map lists, level-range boosts, the
 * energy recovery time, or login-bonus bookkeeping on the current user. GetActivity,
 * IsOpenedActivity and GetActivityByEventLevelID read the results afterwards.
 */
using Alsanor.Foundation.Json;
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4 {
    public class ActivityConfig : IActivityConfig, IUpdateable {
        /// <summary>
        /// Activities that passed the filters in Update, keyed by their id; emptied at the start of
        /// each Update that receives data.
        /// </summary>
        Dictionary<ActivityType, IActivity> _activitys = new Dictionary<ActivityType, IActivity>();

        public ActivityConfig() {
        }

        public bool needRefresh {
            get;
            set;
        }

        /// <summary>
        /// Set from the first arg field of an EventMap_1 activity in CheckActivity; 0 after
        /// InitParameters when no such activity is open.
        /// </summary>
        public int eventMap_1_Id {
            get;
            private set;
        }

        public int eventMap_2_Id {
            get;
            private set;
        }

        /// <summary>
        /// Map names from the fourth arg field onward of the EventMap_1 activity, in arg order.
        /// </summary>
        public List<string> eventMap_1_Maps {
            get;
            private set;
        }

        public List<string> eventMap_2_Maps {
            get;
            private set;
        }

        /// <summary>
        /// Distinct arg values of the open login-bonus activities, sorted highest first at the end
        /// of CheckActivity.
        /// </summary>
        public List<int> currentOpenedLoginBonusType {
            get;
            private set;
        }

        /// <summary>
        /// Reset to an empty list by InitParameters; nothing else in this class fills it.
        /// </summary>
        public List<int> leftOpenLoginBonusType {
            get;
            set;
        }

        /// <summary>
        /// Taken whole from the arg of a HeartUp activity; InitParameters does not reset it.
        /// </summary>
        public int recoverEnergySeconds {
            get;
            private set;
        }

        /// <summary>
        /// Open EventMap_1 and EventMap_2 activities with their level ranges filled in by
        /// CheckActivity.
        /// </summary>
        public List<IActivity> currentOpendEventMaps {
            get;
            private set;
        }

        /// <summary>
        /// 分数提升倍率
        /// </summary>
        /// <value>The level score up rate.</value>
        public float levelScoreUpRate {
            // Parsed with ToFloat from the first arg field of a LevelScoreUp activity; e.g. arg
            // "1.5,10,30" gives 1.5.
            get;
            private set;
        }

        /// <summary>
        /// 金币提升倍率
        /// </summary>
        /// <value>The level coin up rate.</value>
        public float levelCoinUpRate {
            get;
            private set;
        }

        /// <summary>
        /// 移动次数提升
        /// </summary>
        /// <value>The level move up.</value>
        public int levelMoveUpNum {
            get;
            private set;
        }

        /// <summary>
        ///  技能充能加速倍率
        /// </summary>
        /// <value>The level skill charge up rate.</value>
        public float levelSkillChargeUpRate {
            get;
            private set;
        }

        /// <summary>
        /// 获取Activity
        /// </summary>
        /// <returns>The activity.</returns>
        /// <param name="id">Identifier.</param>
        public IActivity GetActivity(ActivityType id) {
            // TryGetValue leaves ret null on a miss; the miss is logged and null is returned, so
            // callers must check for null.
            IActivity ret = null;
            _activitys.TryGetValue(id, out ret);
            if (ret == null)
                calmefen.Log.Error("ActivityConfig GetActivity error: not found activity by id=" + id);
            return ret;

        }

        /// <summary>
        /// True only when id was kept by the last Update; a key stored with a null value is logged
        /// and treated as not open.
        /// </summary>
        public bool IsOpenedActivity(ActivityType id) {

            IActivity ret = null;
            if (_activitys.ContainsKey(id)) {
                ret = _activitys[id];
                if (ret == null ) {
                    calmefen.Log.Error("ActivityConfig IsOpenedActivity error: missing activity information");
                    return false;
                }

                return true;
            }

            return false;
        }

        public void Update(JSONNode data) {
            // With no data the derived lists are reset to empty, but _activitys keeps its previous
            // contents.
            if(data == null) {
                InitParameters();
                return;
            }

            // The previous set is dropped before parsing, so an activity missing from the new data
            // stops being open.
            _activitys.Clear();
            JSONArray Childs = data.AsCollection();
            foreach (JSONNode subData in Childs) {
                // The clock is read per element, so each window test uses the time at which that
                // element is examined.
                DateTime now = GlobalUtility.TimeNow;
                IActivity info = new Activity();
                info.Update(subData);
                // Both bounds are inclusive: an activity whose start_time or over_time equals now
                // is kept.
                if (info.start_time > now || info.over_time < now) {
                    continue;
                }

                if (GlobalGameFunction.IsApplicationVersionLessThan(info.minVer)) {
                    continue;
                }

                if (info.usable) {
                    // Dictionary.Add throws ArgumentException if two usable, in-window elements
                    // share an id.
                    _activitys.Add(info.id, info);
                }
            }

            // Derived fields are rebuilt only after _activitys is complete, because CheckActivity
            // reads every kept activity.
            CheckActivity();
        }

        /// <summary>
        /// 通过关卡获取活动
        /// </summary>
        /// <returns>The activity by level.</returns>
        /// <param name="levelID">Level.</param>
        public IActivity GetActivityByEventLevelID(int levelID) {
            IActivity ret = null;
            // A level id that is not an event level is logged and yields null before any search.
            if (!LevelType.IsEventLevel(levelID)) {
                calmefen.Log.Error("ActivityConfig GetActivityByEventLevelID error: not event level id=" + levelID);
                return ret;
            }

            // Reads the list through ModelInstance.Instance.activityConfigService and returns the
            // first activity whose inclusive startLevelID..endLevelID range holds levelID; e.g.
            // ranges 1001-1020 and 2001-2020 with levelID 2005 return the second. No match gives
            // null.
            foreach(var act in ModelInstance.Instance.activityConfigService.currentOpendEventMaps) {
                if(act.startLevelID <= levelID && act.endLevelID >= levelID) {
                    ret = act;
                    break;
                }
            }
        
           

            return ret;
        }

        /// <summary>
        /// Gives every event-map and login-bonus field a fresh empty value; recoverEnergySeconds
        /// and the four level boost values keep whatever an earlier call set.
        /// </summary>
        void InitParameters() {
            currentOpendEventMaps = new List<IActivity>();
            eventMap_1_Id = 0;
            eventMap_2_Id = 0;
            eventMap_1_Maps = new List<string>();
            eventMap_2_Maps = new List<string>();
            currentOpenedLoginBonusType = new List<int>();
            leftOpenLoginBonusType = new List<int>();
        }

        void CheckActivity() {
            // Reset first so that repeated calls do not append maps or bonus types twice.
            InitParameters();

            DateTime now = GlobalUtility.TimeNow;
            foreach (var act in _activitys.Values) {

                //活动不开启
                if (act.start_time > now || act.over_time < now) {
                    continue;
                }

                // Activities needing a newer app version than the running one are skipped.
                if (GlobalGameFunction.IsApplicationVersionLessThan(act.minVer)) {
                    continue;
                }

                switch (act.id) {
                    case ActivityType.EventMap_1: {
                            // arg layout is id,startLevel,endLevel,map...; e.g.
                            // "7,1001,1020,forest,desert" gives eventMap_1_Id 7, range 1001-1020
                            // and maps forest and desert. Fewer than three fields makes argList[2]
                            // throw IndexOutOfRangeException.
                            string[] argList = ExtensionString.Split(act.arg, ",");
                            eventMap_1_Id = ExtensionString.ToInt(argList[0]);
                            // The range is written onto the activity itself, which
                            // GetActivityByEventLevelID later compares against.
                            act.startLevelID = ExtensionString.ToInt(argList[1]);
                            act.endLevelID = ExtensionString.ToInt(argList[2]);
                            for (int i = 3; i < argList.Length; ++i) {
                                eventMap_1_Maps.Add(argList[i]);
                            }
                            currentOpendEventMaps.Add(act);
                        }
                        break;
                    case ActivityType.EventMap_2: {
                            // Same layout as EventMap_1, filling the _2 fields; both activities
                            // end up in currentOpendEventMaps.
                            string[] argList = ExtensionString.Split(act.arg, ",");
                            eventMap_2_Id = ExtensionString.ToInt(argList[0]);
                            act.startLevelID = ExtensionString.ToInt(argList[1]);
                            act.endLevelID = ExtensionString.ToInt(argList[2]);
                            for (int i = 3; i < argList.Length; ++i) {
                                eventMap_2_Maps.Add(argList[i]);
                            }
                            currentOpendEventMaps.Add(act);
                        }
                        break;
                    case ActivityType.LoginBonus: {
                            // arg is the login-bonus type, used as an index into the user's
                            // per-type start-time and progress arrays.
                            int type = ExtensionString.ToInt(act.arg);
                            IUser user = ModelInstance.Instance.user;
                            // An empty stored start time means no cycle is tracked yet, so the
                            // current activity's start_time is recorded.
                            if (string.IsNullOrEmpty(user.lastLoginBonusStartTimes[type])) {
                                user.lastLoginBonusStartTimes[type] = act.start_time.ToString();
                            }

                            // A different stored start time means a new cycle: progress is set to
                            // 0 and the stored time cleared. E.g. stored "A" and start_time "B"
                            // give progress 0 and an empty entry, which the next CheckActivity
                            // fills with "B". Times are compared as ToString output.
                            if (user.lastLoginBonusStartTimes[type] != act.start_time.ToString()) {
                                user.currentLoginBonuses[type] = 0;
                                user.lastLoginBonusStartTimes[type] = string.Empty;
                            }

                            //可领取奖励中去未领取奖励列表内
                            if (!currentOpenedLoginBonusType.Contains(type)) {
                                currentOpenedLoginBonusType.Add(type);
                            }

                        }
                        break;
                    case ActivityType.LoginBonus_1: {
                            // LoginBonus_1 through LoginBonus_4 run the same steps as LoginBonus,
                            // each on the type index given by its own arg.
                            int type = ExtensionString.ToInt(act.arg);
                            IUser user = ModelInstance.Instance.user;
                            if (string.IsNullOrEmpty(user.lastLoginBonusStartTimes[type])) {
                                user.lastLoginBonusStartTimes[type] = act.start_time.ToString();
                            }

                            if (user.lastLoginBonusStartTimes[type] != act.start_time.ToString()) {
                                user.currentLoginBonuses[type] = 0;
                                user.lastLoginBonusStartTimes[type] = string.Empty;
                            }

                            //可领取奖励中去未领取奖励列表内
                            if (!currentOpenedLoginBonusType.Contains(type)) {
                                currentOpenedLoginBonusType.Add(type);
                            }
                        }
                        break;
                    case ActivityType.LoginBonus_2: {
                            int type = ExtensionString.ToInt(act.arg);
                            IUser user = ModelInstance.Instance.user;
                            if (string.IsNullOrEmpty(user.lastLoginBonusStartTimes[type])) {
                                user.lastLoginBonusStartTimes[type] = act.start_time.ToString();
                            }

                            if (user.lastLoginBonusStartTimes[type] != act.start_time.ToString()) {
                                user.currentLoginBonuses[type] = 0;
                                user.lastLoginBonusStartTimes[type] = string.Empty;
                            }

                            //可领取奖励中去未领取奖励列表内
                            if (!currentOpenedLoginBonusType.Contains(type)) {
                                currentOpenedLoginBonusType.Add(type);
                            }
                        }
                        break;
                    case ActivityType.LoginBonus_3: {
                            int type = ExtensionString.ToInt(act.arg);
                            IUser user = ModelInstance.Instance.user;
                            if (string.IsNullOrEmpty(user.lastLoginBonusStartTimes[type])) {
                                user.lastLoginBonusStartTimes[type] = act.start_time.ToString();
                            }

                            if (user.lastLoginBonusStartTimes[type] != act.start_time.ToString()) {
                                user.currentLoginBonuses[type] = 0;
                                user.lastLoginBonusStartTimes[type] = string.Empty;
                            }

                            //可领取奖励中去未领取奖励列表内
                            if (!currentOpenedLoginBonusType.Contains(type)) {
                                currentOpenedLoginBonusType.Add(type);
                            }
                        }
                        break;
                    case ActivityType.LoginBonus_4: {
                            int type = ExtensionString.ToInt(act.arg);
                            IUser user = ModelInstance.Instance.user;
                            if (string.IsNullOrEmpty(user.lastLoginBonusStartTimes[type])) {
                                user.lastLoginBonusStartTimes[type] = act.start_time.ToString();
                            }

                            if (user.lastLoginBonusStartTimes[type] != act.start_time.ToString()) {
                                user.currentLoginBonuses[type] = 0;
                                user.lastLoginBonusStartTimes[type] = string.Empty;
                            }

                            //可领取奖励中去未领取奖励列表内
                            if (!currentOpenedLoginBonusType.Contains(type)) {
                                currentOpenedLoginBonusType.Add(type);
                            }
                        }
                        break;
                    case ActivityType.HeartUp: {
                            recoverEnergySeconds = ExtensionString.ToInt(act.arg);
                        }
                        break;
                    case ActivityType.LevelScoreUp: {
                            // arg layout is value,startLevel,endLevel; the value goes into a
                            // class-wide property while the range is stored on the activity.
                            // LevelCoinUp, LevelMoveUp and SkillChargeSpeedUp follow the same
                            // layout, with ToInt for the move count.
                            string[] argList = ExtensionString.Split(act.arg, ",");
                            levelScoreUpRate = ExtensionString.ToFloat(argList[0]);
                            act.startLevelID = ExtensionString.ToInt(argList[1]);
                            act.endLevelID = ExtensionString.ToInt(argList[2]);
                        }
                        break;
                    case ActivityType.LevelCoinUp: {
                            string[] argList = ExtensionString.Split(act.arg, ",");
                            levelCoinUpRate = ExtensionString.ToFloat(argList[0]);
                            act.startLevelID = ExtensionString.ToInt(argList[1]);
                            act.endLevelID = ExtensionString.ToInt(argList[2]);
                        }
                        break;
                    case ActivityType.LevelMoveUp: {
                            string[] argList = ExtensionString.Split(act.arg, ",");
                            levelMoveUpNum = ExtensionString.ToInt(argList[0]);
                            act.startLevelID = ExtensionString.ToInt(argList[1]);
                            act.endLevelID = ExtensionString.ToInt(argList[2]);
                        }
                        break;
                    case ActivityType.SkillChargeSpeedUp: {
                            string[] argList = ExtensionString.Split(act.arg, ",");
                            levelSkillChargeUpRate = ExtensionString.ToFloat(argList[0]);
                            act.startLevelID = ExtensionString.ToInt(argList[1]);
                            act.endLevelID = ExtensionString.ToInt(argList[2]);
                        }
                        break;
                    // These types pass the filters but set no derived state here.
                    case ActivityType.DiamondExtraBuy: {
                        }
                        break;
                    case ActivityType.AvatarTrial:
                        break;
                    case ActivityType.AvatarPromotion:
                        break;
                    case ActivityType.AvatarReward:
                        break;
                    case ActivityType.AvatarAddon: 
                        break;
                    case ActivityType.BuffTimes: 
                        break;
                    case ActivityType.ManyDiscount: 
                        break;
                    case ActivityType.LimitTimeAchievement: {
                        }
                        break;
                }
            }

            // Negating CompareTo sorts high to low; e.g. [1, 3, 2] becomes [3, 2, 1].
            currentOpenedLoginBonusType.Sort((int x, int y) => { return -x.CompareTo(y); });
        }

        /// <summary>
        /// Adds an entry only if type is absent, creating a blank Activity when none is given; an
        /// existing entry is never replaced.
        /// </summary>
        void AddTestActivity(ActivityType type, IActivity activityInfo = null) {
            if (!_activitys.ContainsKey(type)) {
                if (activityInfo == null) {
                    activityInfo = new Activity();
                }
                _activitys.Add(type, activityInfo);
            }
        }
    }
}
