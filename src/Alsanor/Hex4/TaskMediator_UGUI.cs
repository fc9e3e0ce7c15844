using System;
using System.Collections.Generic;
using UnityEngine;
using calmefen.Base;
using UnityEngine.UI;

namespace Alsanor.Hex4
{
    /// <summary>
    ///     TaskMediator : UGUIMediator
    /// </summary>
    public class TaskMediator_UGUI : IMediator_UGUI
    {
        IUser _user;
        ITaskConfig _taskConfig;
        ITaskItemConfig _taskItemConfig;

        /// <summary>
        /// Shared by every instance because it is static, so a second InitDate call would throw on
        /// the duplicate key in Add.
        /// </summary>
        static readonly Dictionary<TaskItem.TaskType, Func<ITaskItem, bool>> funcDic = new Dictionary<TaskItem.TaskType, Func<ITaskItem, bool>>();

        [Inject]
        public SaveUserSignal saveSingle
        {
            get;
            set;
        }

        int GetCurLevel
        {
            get { return ModelInstance.Instance.levelListService.currentLevelIndex; }
        }

        int GetCurLevelStar
        {
            get { return ModelInstance.Instance.user.GetLevelData(GetCurLevel).star; }
        }

        int GetCurScore
        {
            get { return ModelInstance.Instance.user.GetLevelData(GetCurLevel).score; }
        }

        int GetCurAvatar
        {
            get { return _user.GetCurrentAvatar(); }
        }


        bool IsWin
        {
            get;
            set;
        }

        /// <summary>
        ///     On view register
        /// </summary>
        public void OnRegister()
        {
            this.AddEvent<UIEventArgs.TaskRefshArg>(RefshTask);
            this.AddEvent<UIEventArgs.ShareTaskArg>(ShareTask);
            InitDate();
        }

        /// <summary>
        ///     On view remove
        /// </summary>
        public void OnRemove()
        {
            this.RemoveAllEvent();
        }

        void InitDate()
        {
            _user = ModelInstance.Instance.user;
            _taskConfig = ModelInstance.Instance.taskConfig;
            _taskItemConfig = ModelInstance.Instance.taskItemConfig;

            // Each handler both tests its task item against the current level result and, when it
            // matches, writes that item's progress value as a side effect. The table is static, so
            // a later registration replaces the handlers of the one before.
            funcDic.Clear();
            funcDic.Add(TaskItem.TaskType.Pass_Level, PassLevel);
            funcDic.Add(TaskItem.TaskType.Achieve_Score, AchieveScore);
            funcDic.Add(TaskItem.TaskType.Clear_Block, ClearBlock);
            funcDic.Add(TaskItem.TaskType.Use_Skill, UseSkill);
            funcDic.Add(TaskItem.TaskType.Challenge_Combo, ChallengeCombo);
            funcDic.Add(TaskItem.TaskType.Get_ThreeStar, GetThreeStar);
            funcDic.Add(TaskItem.TaskType.OneStep_Clear_Block, OneStepClearBlock);
            funcDic.Add(TaskItem.TaskType.ThreeStar_Pass_Level, ThreeStarPassLevel);
            funcDic.Add(TaskItem.TaskType.Defeat_Level, DefeatLevel);
            funcDic.Add(TaskItem.TaskType.Remain_Step_Pass_Level, RemainStepPassLevel);
            funcDic.Add(TaskItem.TaskType.More_Step_Pass_Level, MoreStepPassLevel);
            funcDic.Add(TaskItem.TaskType.Less_Step_Pass_Level, LessStepPassLevel);
            funcDic.Add(TaskItem.TaskType.Collection_Star_Count, CollectionStarCount);
        }

        void RefshTask(object sender, BaseEventArg arg)
        {
            // Tasks stay frozen until the highest cleared main level reaches taskUnlockLevel;
            // before then no progress is recorded.
            if (ModelInstance.Instance.settings.taskUnlockLevel > ModelInstance.Instance.user.GetMaxClearedMainLevel())
            {
                return;
            }
            UIEventArgs.TaskRefshArg eventArg = arg as UIEventArgs.TaskRefshArg;
            // Stored so the handlers, which only take the task item, can read whether the level
            // was won.
            IsWin = eventArg.isWin;

            List<int> taskIDs = _taskConfig.GetTasks();
            List<int> newUnlockTaskArray = new List<int>();
            for (int i = 0; i < taskIDs.Count; i++)
            {
                // Task data is created if absent, so every configured album gets a saved record on
                // the first refresh.
                TaskData taskData = _user.EnsureTaskData(taskIDs[i]);
                if (taskData.IsComplte)
                {
                    continue;
                }
                ITask task = _taskConfig.GetTask(taskIDs[i]);
                List<int> taskItemIDs = _taskConfig.GetTaskItems(taskIDs[i]);
                List<bool> isItemCompletes = new List<bool>();
                // Reset per album so the popup and the tracking only list items completed in this
                // album during this refresh.
                newUnlockTaskArray.Clear();
                for (int j = 0; j < taskItemIDs.Count; j++)
                {
                    // Each slot starts false and turns true for items already done or finished
                    // now, so the album is complete only when every slot is true.
                    isItemCompletes.Add(false);
                    TaskItemData taskItemData = _user.EnsureTaskItemData(taskItemIDs[j]);
                    if (taskItemData.isCpmplete)
                    {
                        isItemCompletes[j] = true;
                        continue;
                    }
                    ITaskItem taskItem = _taskItemConfig.GetTaskItem(taskItemIDs[j]);
                    // Item types without a handler are logged and left incomplete, which keeps
                    // their album from completing.
                    if (!funcDic.ContainsKey(taskItem.type))
                    {
                        Debug.Log("unknown taskitem type : " + taskItem.type);
                        continue;
                    }
                    // The handler runs first because it updates currentValue; the threshold para_1
                    // is then checked against the new value.
                    if ((funcDic[taskItem.type].Invoke(taskItem)) && taskItemData.currentValue >= taskItem.para_1)
                    {
                        taskItemData.isCpmplete = true;
                        isItemCompletes[j] = true;
                        newUnlockTaskArray.Add(taskItem.id);
                        continue;
                    }
                }
                // Nothing is saved, evented or shown unless at least one item finished in this
                // refresh.
                if (newUnlockTaskArray.Count > 0)
                {
                    if (!isItemCompletes.Exists(a => !a))
                    {// if task item is all completed, complete task
                        taskData.IsComplte = true;
                        // Must follow setting IsComplte, since GetTaskAward only pays out for
                        // completed tasks that are not yet rewarded.
                        GetTaskAward(taskData.id);
                    }
                    int achievementCount = ModelInstance.Instance.user.GetCompletedTaskCount();
                    this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Task, achievementCount, true));

                    // 收集所有完成的子任务，发送弹窗显示
                    if (!_user.newTaskUnlocked.ContainsKey(taskData.id))
                    {
                        _user.newTaskUnlocked.Add(taskData.id, new List<int>());
                    }
                    // AddRange appends, so items from several refreshes build up under one album
                    // until the list is consumed elsewhere.
                    _user.newTaskUnlocked[taskData.id].AddRange(newUnlockTaskArray);
                    this.InvokeEvent(new GameDataEventArgs.NewUnlockTaskDataRefreshArg());
                    saveSingle.Dispatch(false);

                    foreach (var taskItemCompleteId in newUnlockTaskArray)
                    {
                        TrackEvent(taskItemCompleteId);
                    }

                    var levels = UITutorialConfig.GetInstance().GetAllCompleteLevel();
                    var currentLevel = ModelInstance.Instance.levelListService.currentLevelIndex;

                    // The popup is suppressed on tutorial levels, except on the one tutorial level
                    // named in settings.
                    if (!levels.Contains(currentLevel) || (currentLevel == ModelInstance.Instance.settings.canOpenTaskGetViewInTutorialLevel))
                    {
                        UIManager.OpenUI<TaskGetView_UGUI>(new UIViewArgs.OpenTaskGetViewArg
                        {
                            albumId = taskData.id,
                            taskIds = newUnlockTaskArray,
                        });
                    }
                }
            }
        }

        void TrackEvent(int taskItemCompleteId)
        {
            var body = new System.Collections.Generic.List<object>();
            body.Add(taskItemCompleteId);
            ModelInstance.Instance.pitayaService.SendLogInfo("task_get", body, null, false);
        }

        /// <summary>
        /// The reward flag is set before the mails are added, so a completed task mails its rewards
        /// once only.
        /// </summary>
        void GetTaskAward(int taskId)
        {
            TaskData data = _user.GetTaskData(taskId);
            if (data != null && data.IsComplte && !data.reward)
            {
                data.reward = true;
                ITask task = ModelInstance.Instance.taskConfig.GetTask(taskId);
                for (int i = 0; i < task.mailIds.Count; i++)
                {
                    // One local mail per configured mail id; an empty mailIds list still marks the
                    // reward as taken.
                    ModelInstance.Instance.user.AddLocalMail(task.mailIds[i], -1, string.Empty, string.Empty);
                }
                saveSingle.Dispatch(false);
            }
        }

        void ShareTask(object sender, BaseEventArg arg)
        {
            if (ModelInstance.Instance.settings.taskUnlockLevel > ModelInstance.Instance.user.GetMaxClearedMainLevel())
            {
                return;
            }
            UIEventArgs.ShareTaskArg eventArg = (UIEventArgs.ShareTaskArg)arg;
            int taskId = eventArg.taskId;

            TaskData taskData = _user.GetTaskData(taskId);
            if (taskData != null && taskData.IsComplte)
            {
                // Reward is offered only while sharereward is zero or below, meaning the share
                // reward has not been given yet.
                eventArg.isGetReward = taskData.sharereward <= 0;
                this.InvokeEvent(eventArg);
                saveSingle.Dispatch(false);
            }
        }

        /// <summary>
        /// A bound of zero or below means no limit on that side; for example start 5, end 0 matches
        /// level 5 and above.
        /// </summary>
        bool IsCurrentLevelMatch(int startLevel, int endLevel)
        {
            bool ret = true;
            if (startLevel > 0 && GetCurLevel < startLevel)
            {
                ret = false;
            }
            else if (endLevel > 0 && GetCurLevel > endLevel)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Ids of zero or below are ignored; if no positive id is present, any avatar matches.
        /// </summary>
        bool IsAvatarMatch(List<int> avatarID)
        {
            bool ret = false;
            bool isAvatarLimiteExist = false;
            for (int i = 0; i < avatarID.Count; i++)
            {
                int curID = avatarID[i];
                if (curID > 0)
                {
                    isAvatarLimiteExist = true;
                    if (GetCurAvatar == avatarID[i])
                    {
                        ret = true;
                    }
                }
            }
            ret |= !isAvatarLimiteExist;
            return ret;
        }

        bool PassLevel(ITaskItem taskItem)
        {
            bool ret = IsWin;
            ret &= IsAvatarMatch(taskItem.avatars);
            ret &= IsCurrentLevelMatch(taskItem.startLevel, taskItem.endLevel);
            // A win with zero stars does not count as a pass.
            ret &= GetCurLevelStar > 0;
            if (ret)
            {// calculate current value
                TaskItemData taskItemData = _user.GetTaskItemData(taskItem.id);
                // Fixed progress of 1 for one qualifying result; isSingCount is not used for this
                // type.
                taskItemData.SetCurrentValue(1, false);
            }
            return ret;

        }

        bool AchieveScore(ITaskItem taskItem)
        {
            bool ret = true;
            ret &= IsAvatarMatch(taskItem.avatars);
            ret &= IsCurrentLevelMatch(taskItem.startLevel, taskItem.endLevel);
            if (ret)
            {// calculate current value
                TaskItemData taskItemData = _user.GetTaskItemData(taskItem.id);
                // isSingCount chooses how the score is applied to progress; the rule is inside
                // SetCurrentValue.
                taskItemData.SetCurrentValue(GetCurScore, taskItem.isSingCount);
            }
            return ret;
        }

        bool ClearBlock(ITaskItem taskItem)
        {
            // Level-model objectives exist only while a level is loaded; without them the item is
            // left unchanged.
            if ((Prineza.LevelModelInstance.Instance == null) || (Prineza.LevelModelInstance.Instance.objectives == null))
            {
                return false;
            }
            bool ret = true;
            ret &= IsAvatarMatch(taskItem.avatars);
            ret &= IsCurrentLevelMatch(taskItem.startLevel, taskItem.endLevel);
            if (ret)
            {// calculate current value
                TaskItemData taskItemData = _user.GetTaskItemData(taskItem.id);
                int currentValue = 0;
                // Counts from all listed block types are summed, so goal types 1 and 2 with 4 and
                // 3 cleared give 7.
                foreach (int blockType in taskItem.goal_type)
                {
                    ItemTypeId id = (ItemTypeId)blockType;
                    currentValue += Prineza.LevelModelInstance.Instance.objectives.GetTypeCount(id);
                }
                taskItemData.SetCurrentValue(currentValue, taskItem.isSingCount);
            }
            return ret;
        }

        bool UseSkill(ITaskItem taskItem)
        {
            if ((Prineza.LevelModelInstance.Instance == null) || (Prineza.LevelModelInstance.Instance.roundStats == null))
            {
                return false;
            }
            bool ret = true;
            ret &= IsAvatarMatch(taskItem.avatars);
            ret &= IsCurrentLevelMatch(taskItem.startLevel, taskItem.endLevel);
            if (ret)
            {// calculate current value
                TaskItemData taskItemData = _user.GetTaskItemData(taskItem.id);
                int currentValue = Prineza.LevelModelInstance.Instance.roundStats.skillUseTime;
                taskItemData.SetCurrentValue(currentValue, taskItem.isSingCount);
            }
            return ret;
        }

        bool ChallengeCombo(ITaskItem taskItem)
        {
            if ((Prineza.LevelModelInstance.Instance == null) || (Prineza.LevelModelInstance.Instance.roundStats == null))
            {
                return false;
            }
            bool ret = true;
            ret &= IsAvatarMatch(taskItem.avatars);
            ret &= IsCurrentLevelMatch(taskItem.startLevel, taskItem.endLevel);
            if (ret)
            {// calculate current value
                TaskItemData taskItemData = _user.GetTaskItemData(taskItem.id);
                int currentValue = Prineza.LevelModelInstance.Instance.roundStats.amountCombo;
                taskItemData.SetCurrentValue(currentValue, taskItem.isSingCount);
            }
            return ret;
        }

        bool GetThreeStar(ITaskItem taskItem)
        {
            bool ret = true;
            int starCount = GetCurLevelStar;
            // Called a three-star task, but any star count above zero is accepted and the star
            // count becomes the progress value.
            ret &= starCount > 0;
            ret &= IsAvatarMatch(taskItem.avatars);
            ret &= IsCurrentLevelMatch(taskItem.startLevel, taskItem.endLevel);
            if (ret)
            {// calculate current value
                TaskItemData taskItemData = _user.GetTaskItemData(taskItem.id);
                taskItemData.SetCurrentValue(starCount, taskItem.isSingCount);
            }
            return ret;
        }

        bool OneStepClearBlock(ITaskItem taskItem)
        {
            if ((Prineza.LevelModelInstance.Instance == null) || (Prineza.LevelModelInstance.Instance.objectives == null))
            {
                return false;
            }
            bool ret = true;
            ret &= IsAvatarMatch(taskItem.avatars);
            ret &= IsCurrentLevelMatch(taskItem.startLevel, taskItem.endLevel);
            if (ret)
            {// calculate current value
                TaskItemData taskItemData = _user.GetTaskItemData(taskItem.id);
                List<ItemTypeId> blockTypeArray = new List<ItemTypeId>();
                foreach (var item in taskItem.goal_type)
                {
                    blockTypeArray.Add((ItemTypeId)item);
                }
                // para_2 is passed through with the block types; what it limits is decided by
                // GetMoveCoutOfItemType.
                int currentValue = Prineza.LevelModelInstance.Instance.objectives.GetMoveCoutOfItemType(blockTypeArray, taskItem.para_2);
                taskItemData.SetCurrentValue(currentValue, taskItem.isSingCount);

            }
            return ret;
        }

        bool ThreeStarPassLevel(ITaskItem taskItem)
        {
            bool ret = IsWin;
            ret &= (GetCurLevelStar >= 3);
            ret &= IsAvatarMatch(taskItem.avatars);
            ret &= IsCurrentLevelMatch(taskItem.startLevel, taskItem.endLevel);
            if (ret)
            {// calculate current value
                TaskItemData taskItemData = _user.GetTaskItemData(taskItem.id);
                taskItemData.SetCurrentValue(1, false);
            }
            return ret;
        }

        bool DefeatLevel(ITaskItem taskItem)
        {
            // Counts losses only; the avatar and level range still apply.
            bool ret = !IsWin;
            ret &= IsAvatarMatch(taskItem.avatars);
            ret &= IsCurrentLevelMatch(taskItem.startLevel, taskItem.endLevel);
            if (ret)
            {// calculate current value
                TaskItemData taskItemData = _user.GetTaskItemData(taskItem.id);
                taskItemData.SetCurrentValue(1, false);
            }
            return ret;
        }

        bool RemainStepPassLevel(ITaskItem taskItem)
        {
            if ((Prineza.LevelModelInstance.Instance == null) || (Prineza.LevelModelInstance.Instance.round == null))
            {
                return false;
            }
            bool ret = IsWin;
            // Needs exactly para_2 moves left, whereas the next two handlers use at least and at
            // most.
            ret &= (Prineza.LevelModelInstance.Instance.round.GetLeftMoves() == taskItem.para_2);
            ret &= IsAvatarMatch(taskItem.avatars);
            ret &= IsCurrentLevelMatch(taskItem.startLevel, taskItem.endLevel);
            if (ret)
            {// calculate current value
                TaskItemData taskItemData = _user.GetTaskItemData(taskItem.id);
                taskItemData.SetCurrentValue(1, false);
            }
            return ret;
        }

        bool MoreStepPassLevel(ITaskItem taskItem)
        {
            if ((Prineza.LevelModelInstance.Instance == null) || (Prineza.LevelModelInstance.Instance.round == null))
            {
                return false;
            }
            bool ret = IsWin;
            ret &= (Prineza.LevelModelInstance.Instance.round.GetLeftMoves() >= taskItem.para_2);
            ret &= IsAvatarMatch(taskItem.avatars);
            ret &= IsCurrentLevelMatch(taskItem.startLevel, taskItem.endLevel);
            if (ret)
            {// calculate current value
                TaskItemData taskItemData = _user.GetTaskItemData(taskItem.id);
                taskItemData.SetCurrentValue(1, false);
            }
            return ret;
        }

        bool LessStepPassLevel(ITaskItem taskItem)
        {
            if ((Prineza.LevelModelInstance.Instance == null) || (Prineza.LevelModelInstance.Instance.round == null))
            {
                return false;
            }
            bool ret = IsWin;
            ret &= (Prineza.LevelModelInstance.Instance.round.GetLeftMoves() <= taskItem.para_2);
            ret &= IsAvatarMatch(taskItem.avatars);
            ret &= IsCurrentLevelMatch(taskItem.startLevel, taskItem.endLevel);
            if (ret)
            {// calculate current value
                TaskItemData taskItemData = _user.GetTaskItemData(taskItem.id);
                taskItemData.SetCurrentValue(1, false);
            }
            return ret;



        }


        bool CollectionStarCount(ITaskItem taskItem)
        {
            // No avatar filter here, unlike the other handlers.
            bool ret = IsWin;
            ret &= IsCurrentLevelMatch(taskItem.startLevel, taskItem.endLevel);
            if (ret)
            {// calculate current value
                TaskItemData taskItemData = _user.GetTaskItemData(taskItem.id);
                taskItemData.SetCurrentValue(GetCurLevelStar, false);
            }
            return ret;
        }
    }
}
