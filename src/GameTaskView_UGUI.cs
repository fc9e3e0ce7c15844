/*
 * Drives the task album screen, which has two tabs (main and event tasks), a paged list of task
 * thumbnails and a paged detail page for one task with its completion count, reward and share
 * controls. GetTaskAndSort groups the selected type's task IDs by each task's page number into
 * tasksPerPage. RefreshItemSimple fills the list for pageSimpleIndex, and SelectTask switches to
 * the detail panel, where pageDetailIndex indexes into that same page's ID list. The paging and
 * close buttons act on whichever panel is active, so closing from the detail page returns to the
 * list instead of closing the view. Sharing captures a screen region to a JPG file and then opens
 * the share view for the task on the detail page.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using System.Linq;
using calmefen.Base;

public class GameTaskView_UGUI : MonoBehaviour
{
    public Animator mainTypeBtn = null;
    public Animator eventTypeBtn = null;

    /// <summary>
    /// Tab currently shown; it picks which tasks GetTaskAndSort loads and which localisation keys
    /// RefreshItemSimple builds for the titles.
    /// </summary>
    private Alsanor.Hex4.Task.TaskType selectTaskType = Alsanor.Hex4.Task.TaskType.Task_Main;

    public GameObject contentSimple = null;        //纯图
    public Text simpleTitle = null;                //纯图标题
    public Text simpleSubTitle = null;             //纯图副标题
    public calmefen.ListView simpleListView = null;   //纯图列表

    public GameObject contentDetail = null;        //详细页面
    public Text detailTitle = null;                //详细标题
    public Text detailSubTitle = null;             //详细子标题
    public Text completeNum = null;                //完成数目
    public GameObject allCompleteFlag = null;      //已经全部完成的标记
    public Image detailImage = null;               //大图
    public Text rewardDesc = null;                 //奖励文本描述
    public Image rewardIcon = null;                //奖励图标
    public Text rewardNum = null;                  //奖励个数
    public GameObject clearFlag = null;            //已领取的标记
    public GameObject shareBtn = null;            //分享按键
    public GameObject cantShareBtn = null;        //不可分享
    public GameObject getRubyIcon = null;          //获得钻石按键

    /// <summary>
    /// Position inside tasksPerPage[pageSimpleIndex] of the task on the detail page, not a task ID;
    /// the detail arrows move it between 0 and that list's last index.
    /// </summary>
    private int pageDetailIndex = 0;               //详细页码

    public GameObject pageLast = null; //上一页
    public GameObject pageNext = null; //下一页

    public GameObject mask = null;
    public GameObject empty = null;

    /// <summary>
    /// False when OnUIOpen calls OnClickMainTask, so that opening call makes no sound; the call
    /// itself sets it to true, so later tab clicks play the page-turn sound.
    /// </summary>
    private bool playAudio = false;

    /// <summary>
    /// Maps page number to task IDs in config order and is rebuilt on every GetTaskAndSort call.
    /// Keys come straight from each task's pageNum, so they need not be contiguous.
    /// </summary>
    private Dictionary<int, List<int>> tasksPerPage = new Dictionary<int, List<int>>();

    private int currentTaskID = 0;


    #region Animation
    /// <summary>
    /// Record which tab Animators are in their shown state, so PlayTabAnimation plays a clip only
    /// when a tab's state actually changes.
    /// </summary>
    private bool _isMainTabShowed = false;
    private bool _isEventTabShowed = false;

    private readonly string ANIMATION_NAME_SHOW_TAB = "show_tab";
    private readonly string ANIMATION_NAME_SHOW_TAB_NEGATIVE = "show_tab_negative";
    private readonly string ANIMATION_NAME_SHORT_MOVE_TAB = "short_move_tab";
    private readonly string ANIMATION_NAME_SHORT_MOVE_TAB_NEGATIVE = "short_move_tab_negative";
    private readonly string ANIMATION_NAME_LONG_MOVE_TAB = "long_move_tab";
    private readonly string ANIMATION_NAME_LONG_MOVE_TAB_NEGATIVE = "long_move_tab_negative";
    #endregion

    /// <summary>
    /// True only while OnUIOpen runs OnClickMainTask, which then skips the tab switch animation;
    /// PlayTabShowAnimation runs right after and animates both tabs instead.
    /// </summary>
    private bool _isFirstOpened = true;

    public void OnUIInit(BaseEventArg arg)
    {
        // Both handlers are removed together by RemoveAllEvent in OnDestroy.
        EventManagerExtensionsClass.AddEvent<TutorialEventArgs.TaskViewTutorial>(this, this.ClickTaskItem);
        this.AddEvent<GameDataEventArgs.TaskShareSuccessArg>(this.TaskShareSuccessArgCallBack);
    }

    public void OnUIOpen(BaseEventArg arg)
    {
        // With no OpenTaskViewArg the view opens on the first main page; with one, it jumps
        // straight to the detail page of args.taskId on its own page.
        UIViewArgs.OpenTaskViewArg args = arg as UIViewArgs.OpenTaskViewArg;
        if (args == null)
        {
            this.playAudio = false;
            this._isFirstOpened = true;
            // _isFirstOpened must be true during this call and false afterwards, so only the
            // initial open skips the switch animation.
            this.OnClickMainTask();
            this._isFirstOpened = false;
            this.PlayTabShowAnimation(true);
            this.empty.SetActive(false);
            this.mask.SetActive(false);
        }
        else
        {
            this._isFirstOpened = false;
            // If the ID is not in the config, nothing below runs and the panels keep whatever
            // state they had.
            Alsanor.Hex4.ITask taskConfig = Alsanor.Hex4.ModelInstance.Instance.taskConfig.GetTask(args.taskId);
            if (taskConfig != null)
            {
                this.selectTaskType = (Alsanor.Hex4.Task.TaskType)taskConfig.taskType;
                if (this.selectTaskType == Alsanor.Hex4.Task.TaskType.Task_Main)
                {
                    this.PlayTabShowAnimation(true);
                    this.empty.SetActive(false);
                }
                else
                {
                    this.PlayTabShowAnimation(false);
                    List<Alsanor.Hex4.ITask> tasksByType = Alsanor.Hex4.ModelInstance.Instance.taskConfig.GetTasksByType(Alsanor.Hex4.Task.TaskType.Task_Event);
                    // The empty placeholder shows only when the config returns null; an empty list
                    // still hides it.
                    this.empty.SetActive(tasksByType == null);
                    this.contentSimple.SetActive(false);
                }
                // SelectTask reads tasksPerPage[pageSimpleIndex], so the page must be set and the
                // tasks grouped before it runs.
                this.pageSimpleIndex = taskConfig.pageNum;
                this.GetTaskAndSort();
                this.SelectTask(taskConfig.id);
                this.mask.SetActive(true);
            }
        }
    }
    /// <summary>
    /// A popup over this view is handled the same way as pressing close.
    /// </summary>
    public void WillUIPopup(BaseEventArg arg)
    {
        CloseBt();
    }

    private void PlayTabSwitchAnimation(bool isMainTaskType)
    {
        // Leaves the flags as they are, so only the tab whose state differs is animated, and
        // clicking the tab that is already selected plays nothing.
        PlayTabAnimation(isMainTaskType, ANIMATION_NAME_SHOW_TAB, ANIMATION_NAME_SHOW_TAB_NEGATIVE);
    }

    private void PlayTabShowAnimation(bool isMainTaskType)
    {
        // Each flag is set opposite to its target so both Animators play. For the main tab, the
        // main flag becomes false (long move on main) and the event flag becomes true (short move
        // on event).
        _isMainTabShowed = !isMainTaskType;
        _isEventTabShowed = isMainTaskType;
        PlayTabAnimation(isMainTaskType, ANIMATION_NAME_LONG_MOVE_TAB, ANIMATION_NAME_SHORT_MOVE_TAB);
    }

    private void PlayTabCloseAnimation()
    {
        // Flipping the main flag and copying its inverse to the event flag again makes both tabs
        // differ from the target, so both reverse clips play whichever tab was active.
        _isMainTabShowed = !_isMainTabShowed;
        _isEventTabShowed = !_isMainTabShowed;
        PlayTabAnimation(!_isMainTabShowed, ANIMATION_NAME_LONG_MOVE_TAB_NEGATIVE, ANIMATION_NAME_SHORT_MOVE_TAB_NEGATIVE);
    }

    /// <summary>
    /// animation1 is played on the tab being selected and animation2 on the other tab, and each
    /// flag is updated together with its clip.
    /// </summary>
    private void PlayTabAnimation(bool isMainTaskType, string animation1, string animation2)
    {
        if (isMainTaskType)
        {
            if (!_isMainTabShowed)
            {
                mainTypeBtn.Play(animation1);
                _isMainTabShowed = true;
            }

            if (_isEventTabShowed)
            {
                _isEventTabShowed = false;
                eventTypeBtn.Play(animation2);
            }
        }
        else
        {
            if (_isMainTabShowed)
            {
                _isMainTabShowed = false;
                mainTypeBtn.Play(animation2);
            }

            if (!_isEventTabShowed)
            {
                _isEventTabShowed = true;
                eventTypeBtn.Play(animation1);
            }
        }
    }

    private void TaskShareSuccessArgCallBack(object sender, BaseEventArg arg)
    {
        // Marks the shared task as cleared and saves the user, then redraws the detail page, which
        // hides getRubyIcon and may show clearFlag.
        GameDataEventArgs.TaskShareSuccessArg argTmp = arg as GameDataEventArgs.TaskShareSuccessArg;
        Alsanor.Hex4.ModelInstance.Instance.user.clearedTaskId.Add(argTmp.taskId);
        Alsanor.Hex4.ModelInstance.Instance.saveUser.Dispatch(true);
        RefreshItemDetail();
    }

    /// <summary>
    /// 刷新纯图界面
    /// </summary>
    private void RefreshItemSimple()
    {
        // Clearing first stops a page or tab change from appending to the old items. A page with
        // no key leaves the list empty, but the titles and arrows are still set.
        simpleListView.ClearItem(true);

        if (tasksPerPage.ContainsKey(pageSimpleIndex))
        {
            List<int> taskIds = tasksPerPage[pageSimpleIndex];
            for (int i = 0; i < taskIds.Count; ++i)
            {
                GameObject item = simpleListView.PopItemFromCacheOrCreateFromModel();
                // Each thumbnail gets SelectTask as its click callback, so tapping it opens the
                // detail page for that ID.
                item.GetComponent<TaskSimpleItem_UGUI>().SetData(taskIds[i], SelectTask);

                simpleListView.AddItem(item);
            }
        }

        // Event pages take their subtitle from the first task's title, and an event page with no
        // tasks keeps the previous subtitle. Main pages build a key from the type number and page.
        if (selectTaskType == Alsanor.Hex4.Task.TaskType.Task_Event)
        {
            List<int> ids = new List<int>();
            if (tasksPerPage.TryGetValue(pageSimpleIndex, out ids) && ids.Count > 0)
            {
                Alsanor.Hex4.ITask task = Alsanor.Hex4.ModelInstance.Instance.taskConfig.GetTask(tasksPerPage[pageSimpleIndex][0]);
                simpleSubTitle.text = task.title.GetTextFormat();
            }       
        }
        else
        {
            // 显示对应的副标题
            simpleSubTitle.text = ("album_name_" + (int)selectTaskType + "_" + pageSimpleIndex).GetTextFormat();
        }   
        simpleTitle.text = ("album_title_" + (int)selectTaskType + "_" + pageSimpleIndex).GetTextFormat();
        // An arrow shows only if the neighbouring page number is a key, so a gap stops paging. For
        // example, with pages 1 and 3, page 1 shows no next arrow.
        pageLast.SetActive(tasksPerPage.ContainsKey(pageSimpleIndex - 1));
        pageNext.SetActive(tasksPerPage.ContainsKey(pageSimpleIndex + 1));
    }

    /// <summary>
    /// 排列
    /// </summary>
    private void GetTaskAndSort()
    {
        // A null result from the config leaves tasksPerPage empty, which RefreshItemSimple shows
        // as an empty list.
        List<Alsanor.Hex4.ITask> _tasks = Alsanor.Hex4.ModelInstance.Instance.taskConfig.GetTasksByType(selectTaskType);
        tasksPerPage.Clear();


        if (_tasks != null)
        {
            foreach (Alsanor.Hex4.ITask t in _tasks)
            {
                List<int> taskItemIds = Alsanor.Hex4.ModelInstance.Instance.taskConfig.GetTaskItems(t.id);
                List<int> levelIds = new List<int>();
                foreach (int id in taskItemIds)
                {
                    // Collects the start level of every item in the task; the ascending sort below
                    // makes levelIds[0] the lowest one.
                    levelIds.Add(Alsanor.Hex4.ModelInstance.Instance.taskItemConfig.GetTaskItem(id).startLevel);
                }

                levelIds.Sort((x, y) => { return (x.CompareTo(y)); });

                // Hides a task whose lowest start level is a main level above settings.maxLevel;
                // for example, a lowest level of 120 with maxLevel 100 is skipped. Levels that are
                // not main levels are never filtered here.
                if (LevelType.IsMainLevel(levelIds[0]) && (levelIds[0] > Alsanor.Hex4.ModelInstance.Instance.settings.maxLevel))
                {
                    continue;
                }

                if (!tasksPerPage.ContainsKey(t.pageNum))
                {
                    tasksPerPage.Add(t.pageNum, new List<int>());
                }

                // IDs are appended in config order, which sets the thumbnail order and the detail
                // paging order within a page.
                tasksPerPage[t.pageNum].Add(t.id);
            }
        }
    }



    public void OnClickMainTask()
    {
        // Silent on the call made from OnUIOpen, and audible on every later click.
        if (playAudio)
        {
            Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PageTurning, 0.26f, true);
        }
        this.playAudio = true;
        this.empty.SetActive(false);
        this.contentSimple.SetActive(true);
        this.contentDetail.SetActive(false);

        if (!_isFirstOpened)
        {
            PlayTabSwitchAnimation(true);
        }

        this.selectTaskType = Alsanor.Hex4.Task.TaskType.Task_Main;
        // Switching tabs always restarts on page 1 and regroups before refreshing.
        this.pageSimpleIndex = 1;
        this.GetTaskAndSort();
        this.RefreshItemSimple();
    }

    public void OnClickEventTask()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PageTurning, 0.26f, true);

        List<Alsanor.Hex4.ITask> tasksByType = Alsanor.Hex4.ModelInstance.Instance.taskConfig.GetTasksByType(Alsanor.Hex4.Task.TaskType.Task_Event);
        // With a null event list, the empty placeholder replaces the list, but grouping and
        // refresh still run on the empty result.
        this.empty.SetActive(tasksByType == null);
        this.contentSimple.SetActive(tasksByType != null);
        this.contentDetail.SetActive(false);

        PlayTabSwitchAnimation(false);

        this.selectTaskType = Alsanor.Hex4.Task.TaskType.Task_Event;
        this.pageSimpleIndex = 1;
        this.GetTaskAndSort();
        this.RefreshItemSimple();
    }

    //页码
    private int pageSimpleIndex = 1;

    //格子整体宽度
    private int const_xm = 710;
    //左边第一个格子宽度
    private int const_xe = 703;
    //右边一个格子宽度
    private int const_x2 = 750;

    /// <summary>
    /// Does no bounds check of its own; the arrows are shown only when a next page or task exists,
    /// which keeps the indexes in range.
    /// </summary>
    public void GoToNextPage()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PageTurning, 0.26f, true);

        //详细页面
        if (contentDetail.activeSelf)
        {
            // On the detail panel the arrows step through tasks of the same list page, not through
            // list pages.
            ++pageDetailIndex;
            RefreshItemDetail();
        }
            //列表页面
        else
        {
            ++pageSimpleIndex;
            RefreshItemSimple();
        }
    }

    public void GoToLastPage()
    {
        //播放翻页音效
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PageTurning, 0.26f, true);

        //详细页面
        if (contentDetail.activeSelf)
        {
            --pageDetailIndex;
            RefreshItemDetail();
        }
            //列表页面
        else
        {
            --pageSimpleIndex;
            RefreshItemSimple();
        }
    }



    private void RefreshItemDetail()
    {
        // Expects pageSimpleIndex to be a key in tasksPerPage and pageDetailIndex to be inside its
        // list.
        List<int> tasksIds = tasksPerPage[pageSimpleIndex];
        List<int> itemIds = Alsanor.Hex4.ModelInstance.Instance.taskConfig.GetTaskItems(tasksIds[pageDetailIndex]);

        // The item slots are the TaskDetailItem_UGUI components under the big image. Items beyond
        // the slot count are not drawn but still count toward completion.
        TaskDetailItem_UGUI[] _items = detailImage.GetComponentsInChildren<TaskDetailItem_UGUI>();

        // Counts items the user has completed; an item with no user data counts as not complete.
        int numCompleted = 0;
        for (int i = 0; i < itemIds.Count; i++)
        {
            if (_items.Length > i)
                _items[i].SetData(i, tasksIds[pageDetailIndex], itemIds[i]);

            Alsanor.Hex4.TaskItemData item = Alsanor.Hex4.ModelInstance.Instance.user.GetTaskItemData(itemIds[i]);
            if (item != null && item.isCpmplete)
                numCompleted += 1;
        }

        Alsanor.Hex4.ITask currTask = Alsanor.Hex4.ModelInstance.Instance.taskConfig.GetTask((tasksIds[pageDetailIndex]));

        string reward = string.Empty;

        // clearFlag needs the task both in clearedTaskId and in the shared puzzle list, while
        // getRubyIcon depends only on clearedTaskId.
        clearFlag.SetActive(Alsanor.Hex4.ModelInstance.Instance.user.clearedTaskId.Contains(currTask.id) && Alsanor.Hex4.ModelInstance.Instance.user.completeSharedPuzzleTaskIDList.Contains(currTask.id));
        getRubyIcon.SetActive(!Alsanor.Hex4.ModelInstance.Instance.user.clearedTaskId.Contains(currTask.id));

        // 设置共有文本部分
        detailTitle.text = currTask.name.GetTextFormat();
        detailSubTitle.text = currTask.desc.GetTextFormat();

        // 课题项目全部完成
        if (numCompleted >= itemIds.Count)
        {
            // When every item is done, the count text is emptied, sharing is enabled and the
            // reward shown is the share reward instead of the first mail reward.
            completeNum.text = string.Empty;
            allCompleteFlag.SetActive(true);
            rewardDesc.text = "album_after".GetTextFormat();
            shareBtn.SetActive(true);
            cantShareBtn.SetActive(false);
            reward = currTask.sharereward;
        }
        else
        {
            completeNum.text = numCompleted.ToString();
            allCompleteFlag.SetActive(false);

            if (currTask.mailIds.Count > 0)
            {
                //默认第一个奖励
                reward = currTask.mailIds[0];
            }

            // The description uses the special variant when any of the task's mails grants a head
            // icon, even if that mail is not the first one.
            if (HasHeadReward(currTask))
            {
                rewardDesc.text = "album_sp_before".GetTextFormat();
            }
            else
            {
                rewardDesc.text = "album_before".GetTextFormat();
            }

            shareBtn.SetActive(false);
            cantShareBtn.SetActive(true);
        }

        //大图
        detailImage.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/Task/" + currTask.icoName);

        //奖励
        if (!string.IsNullOrEmpty(reward))
        {
            // reward is a mail ID whose reward_id gives the icon and amount; an amount of 5 shows
            // "x 5". With an empty reward the icon and number keep their previous values.
            Alsanor.Hex4.LocalMailData mail = Alsanor.Hex4.ModelInstance.Instance.localMailDic.GetMailByID(reward);
            RewardConfig.RewardInfo rewardInfo = RewardConfig.GetRewardInfoByID(mail.reward_id);
            rewardIcon.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + rewardInfo.icon);
            rewardNum.text = "x" + " " + rewardInfo.amount;
        }
        // The arrows are bounded by the page's task count. With 3 tasks, index 0 shows only next,
        // index 1 shows both and index 2 shows only last.
        pageLast.SetActive(pageDetailIndex > 0);
        pageNext.SetActive(pageDetailIndex < tasksIds.Count - 1);
    }

    /// <summary>
    /// Checks the task's mails in order and stops at the first HeadIcon reward; a task with no
    /// mails returns false.
    /// </summary>
    private bool HasHeadReward(Alsanor.Hex4.ITask taskConfig)
    {
        bool hasHeadReward = false;
        for (int i = 0; i < taskConfig.mailIds.Count; i++)
        {
            Alsanor.Hex4.LocalMailData mail = Alsanor.Hex4.ModelInstance.Instance.localMailDic.GetMailByID(taskConfig.mailIds[i]);
            RewardConfig.RewardInfo rewardInfo = RewardConfig.GetRewardInfoByID(mail.reward_id);

            if (rewardInfo.rewardType == RewardConfig.RewardType.HeadIcon)
            {
                hasHeadReward = true;
                break;
            }
        }
        return hasHeadReward;
    }

    /// <summary>
    /// Shows the detail panel and points pageDetailIndex at taskID within the current page. If the
    /// ID is not on this page, the panel is shown without a refresh.
    /// </summary>
    private void SelectTask(int taskID)
    {
        this.currentTaskID = taskID;

        contentSimple.SetActive(false);
        contentDetail.SetActive(true);

        List<int> taskIds = tasksPerPage[pageSimpleIndex];

        int index = taskIds.IndexOf(taskID);
        // 跳转指定的任务
        if (index >= 0)
        {
            pageDetailIndex = index;
            RefreshItemDetail();
        }
    }

    public void OpenShareView()
    {
        // Input stays locked for 0.5s while the screenshot coroutine runs over several frames.
        BlockInput.Instance.LockUI(0.5f);
        StartCoroutine(TakeScreenshot());
    }

    public void ClickTaskItem(object sender, BaseEventArg arg)
    {
    }

    /// <summary>
    /// Runs through Loom's queue, so the panels change when the queued delegate runs. From the
    /// detail panel it returns to the list. From the list it reverses the tabs and closes, through
    /// the menu's page-turn when a GameMenuView_UGUI exists, otherwise through the large view close
    /// animation.
    /// </summary>
    public void CloseBt()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PositiveButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(delegate ()
        {
            if (contentDetail != null && contentDetail.activeSelf)
            {
                this.contentSimple.SetActive(true);
                this.contentDetail.SetActive(false);
                this.RefreshItemSimple();
            }
            else
            {
                PlayTabCloseAnimation();

                GameMenuView_UGUI gameMenuView = calmefen.UIManager.GetUIComponent<GameMenuView_UGUI>(false);
                if (null == gameMenuView)
                {
                    GlobalGameFunction.PlayLargeViewCloseAnimation(this.gameObject);
                }
                else
                {
                    calmefen.UIManager.GetUIComponent<GameMenuView_UGUI>(false).PlayTurnPageAnimation(true, () =>
                    {
                        calmefen.UIManager.CloseUI<GameTaskView_UGUI>();
                    });
                }
            }
        });
    }

    public void LargeViewClose()
    {
        calmefen.UIManager.CloseUI<GameTaskView_UGUI>();
    }

    void OnDestroy()
    {
        // Removes the handlers registered in OnUIInit.
        EventManagerExtensionsClass.RemoveAllEvent(this);
    }

    private IEnumerator TakeScreenshot()
    {
        GlobalAnimationView_UGUI tapView = calmefen.UIManager.GetUIComponent<GlobalAnimationView_UGUI>(false);
        // Clears the tap-effect spines and waits 0.1s when the global animation view has them, so
        // they are gone before the capture.
        if (tapView != null && tapView.tapWhitespaceAnimation != null)
        {
            tapView.tapWhitespaceAnimation.ResetSpineTapWhitespace(false);
            yield return new WaitForSeconds(0.1f);
        }

        // The background is shown only for the capture; the one-frame yield lets it render before
        // its position is read.
        screenShotBG.SetActive(true);

        yield return null;
        Camera uiCamera = Camera.main;
        // Picks the first camera tagged UICamera. If none is tagged, uiCamera ends as the last
        // entry of allCameras, and it stays Camera.main only when there are no cameras.
        for (int i = 0; i < Camera.allCameras.Length; i++)
        {
            uiCamera = Camera.allCameras[i];
            if (uiCamera.tag == "UICamera")
                break;
        }

        Vector3 worldPosition = screenShotBG.transform.position;
        Vector3 scrennPosition = uiCamera.WorldToScreenPoint(worldPosition);

        //截图范围要和ShareContentView保持一致
        float width = 0.42968750f * Screen.height;
        float height = 0.50000000f * Screen.height;

        // ReadPixels copies from the frame being rendered, so it waits until rendering has
        // finished.
        yield return new WaitForEndOfFrame();
        Texture2D tex = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(scrennPosition.x - width / 2f, scrennPosition.y - height / 2f, width, height), 0, 0);
        tex.Apply();
        byte[] screenshot = tex.EncodeToJPG();
        string filePath = Pitaya.Services.PitayaService.ScreenshotFileName();
        System.IO.File.WriteAllBytes(filePath, screenshot);
        screenShotBG.SetActive(false);

        yield return null;

        // Shares the task shown on the detail page, located by the same page and index as
        // RefreshItemDetail.
        List<int> taskIds = tasksPerPage[pageSimpleIndex];
        Alsanor.Hex4.ITask taskConfig = Alsanor.Hex4.ModelInstance.Instance.taskConfig.GetTask(taskIds[pageDetailIndex]);
        UIViewArgs.OpenTaskShareViewArg args = new UIViewArgs.OpenTaskShareViewArg();
        args.picture = taskConfig.icoName;
        args.currentTaskId = taskConfig.id;
        calmefen.UIManager.OpenUI<GameTaskShareView_UGUI>(args);
    }

    /// <summary>
    /// Shown only during TakeScreenshot; its world position is the centre of the captured region.
    /// </summary>
    public GameObject screenShotBG;
}
