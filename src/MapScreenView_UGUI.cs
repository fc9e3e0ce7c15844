/*
 * Runs a world-map screen on a recycling ListView. List index i stands for map ID i+1: that map's
 * prefab is loaded, a level button is placed in each slot of its LevelList, and each slot is then
 * drawn from the user's star data. Every level node is stored in _levelIDToLevelNode, and
 * scrolling, friend tips and the highlight all look nodes up there, so the dictionary is cleared
 * before each rebuild. _currentThemeID, _isJumpingTheme and _needJumpMapID link the list's prepare
 * callback to OnClickSubject and to the jump-view close handler. Crossing into another theme opens
 * a JumpView, and the list is rebuilt for the new theme's maps only when that view's close event
 * arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using Canvas = UnityEngine.Canvas;
using UnityEngine.UI;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;
using System;
using UnityEngine.Events;

public class MapScreenView_UGUI : MonoBehaviour {

    /// <summary>
    /// Recycling list of map items; each item is renamed to its map ID string, and
    /// SetMaxDragOutOfRatio reads that name back.
    /// </summary>
    public ListView mapListView;
    /// <summary>
    /// Badge root, shown only while at least one mail is held; textUnreadMailCount holds the capped
    /// count.
    /// </summary>
    public GameObject panelUnreadMailCount;
    public Text textUnreadMailCount;
    public Text themeName;
    public Text starNum;
    /// <summary>
    /// Shown when a RefreshAchievementCanGet event reports clearNum above zero; achievementGetNum
    /// shows that number.
    /// </summary>
    public GameObject achievementCanGet;
    public Text achievementGetNum;
    /// <summary>
    /// Shown when the summed count of newly unlocked tasks is above zero; the count text is updated
    /// even while hidden.
    /// </summary>
    public GameObject newUnlockTaskTips;
    public Text newUnlockTaskTipsCount;
    public GameObject achievementEventFlag;

    /// <summary>
    /// Passed to AdBtnController in Awake twice, once as the root object and once as the button.
    /// </summary>
    public GameObject adWatchBtn;
    /// <summary>
    /// These four entries and saleButton are switched on and off one by one from activity open
    /// state in RefreshEventMapAndSaleShopEnter.
    /// </summary>
    public GameObject eventMapEnter_1;
    public GameObject eventMapEnter_2;
    public GameObject comingSoonEventMap_1;
    public GameObject comingSoonEventMap_2;
    public GameObject saleButton;

    public GameObject jumPToBt;


    /// <summary>
    /// -1 means no theme has been entered yet. The prepare callback treats any value &lt;= 0 as the
    /// first load and lets it through, and OnGMCommandAddStar resets to -1 to get that behaviour
    /// again. RefreshTheme disables front over-drag when this is 1.
    /// </summary>
    private int _currentThemeID = -1;
    public int CurrentThemeID {
        get { return _currentThemeID; }
    }
    /// <summary>
    /// True from OnClickSubject until OnJumpViewCloseCallBack ends. It refuses a second theme
    /// switch, and it makes the prepare callback accept updates without theme checks.
    /// </summary>
    private bool _isJumpingTheme = false;

    /// <summary>
    /// Created in Awake, then refreshed right away and every 30 seconds after that.
    /// </summary>
    private AdBtnController adBtnController;
    /// <summary>
    /// Level ID to level slot GameObject, filled by RefreshLevelItem(Transform) as map items are
    /// built. Cleared before each list rebuild because the rebuilt items supply new nodes.
    /// </summary>
    private Dictionary<int, GameObject> _levelIDToLevelNode = new Dictionary<int, GameObject>();
    /// <summary>
    /// The hungBt object currently shown for the highest playable level; OnUIResume hides it and
    /// then redraws the current one.
    /// </summary>
    private GameObject _prevHighlightButton;
    /// <summary>
    /// int.MinValue means no jump target. Otherwise it holds the list index at which a theme change
    /// was triggered, and it is handed to InitItemWithAutoUpdate on rebuild.
    /// </summary>
    private int _needJumpMapID = int.MinValue;
    /// <summary>
    /// Called by name through InvokeRepeating and CancelInvoke, so renaming the method breaks both
    /// calls without a compile error.
    /// </summary>
    private void refreshAdWatchBtn() {
        if (adBtnController != null) {
            adBtnController.Refresh();
        }
    }

    public void Awake() {
        adBtnController = new AdBtnController(this.adWatchBtn.gameObject, this.adWatchBtn, AdBtnController.AD_ID_TYPE.PLZAZ_GEM);

        refreshAdWatchBtn();
        // Repeats every 30 seconds until OnDestroy cancels it by the same string.
        this.InvokeRepeating("refreshAdWatchBtn", 0f, 30f);
    }

    private void InitMap(GameObject mapGameObj_) {
        // Each child of LevelList is a slot whose name is expected to be a level number.
        RectTransform mapListTrans = mapGameObj_.transform.Find("LevelList").GetComponent<RectTransform>();

        // The slots are copied into a list first, then filled in a second loop.
        List<RectTransform> tempLevelList = new List<RectTransform>();
        foreach (RectTransform child in mapListTrans) {
            tempLevelList.Add(child);
        }


        for (int i = 0; i < tempLevelList.Count; ++i) {
            RectTransform rectTransLevel = tempLevelList[i];
            // The same Level_ prefab is loaded for every slot.
            GameObject levelObj = ResourcesEx.LoadResourcesOrLocal<GameObject>("Prefabs/UI/UGUI/map/Level_");
            GameObject levelChildObj = UnityEngine.Object.Instantiate(levelObj);
            levelChildObj.transform.SetParent(rectTransLevel);
            levelChildObj.transform.localScale = Vector3.one;
            levelChildObj.transform.localPosition = Vector3.zero;
            // The instance takes the slot's name, e.g. slot "37" gets child "37".
            // RefreshLevelItem(Transform) finds that child with levelNode.Find(level.ToString()),
            // so the two names must match.
            levelChildObj.name = rectTransLevel.name;
            levelChildObj.transform.Find("clickBt/Level").GetComponent<Text>().text = rectTransLevel.name;

            Button levelLight = levelChildObj.transform.GetComponent<Button>();
            levelLight.name = rectTransLevel.name;
        }
    }

    //huangeObj显示最高关卡
    private void SetHuangeObj(GameObject o_, int index_) {
        // Clamps the highest playable level to [1, levelNum of the last configured level]: 0
        // becomes 1, and a value past the last level becomes that last level. Only the slot
        // matching the clamped value is shown and remembered in _prevHighlightButton. Reading the
        // last entry requires a non-empty level list.
        int maxLvel = ModelInstance.Instance.user.maxWillClearLevelID;
        int allCount = ModelInstance.Instance.levelListService.levels[ModelInstance.Instance.levelListService.levels.Count - 1].levelNum;
        maxLvel = Mathf.Clamp(maxLvel, 1, allCount);

        if (index_ == maxLvel) {
            o_.SetActive(true);
            _prevHighlightButton = o_;
            o_.transform.Find("Level").GetComponent<Text>().text = index_.ToString();
        }
        else {
            o_.SetActive(false);
        }
    }

    /// <summary>
    /// The friend progress tip whose IsSelf() returned true; OnPlayLevelProgressMoveActionCallBack
    /// moves this one.
    /// </summary>
    private LevelProgressTips _currentLevelProgressTips;
    public void OnUIPreload(BaseEventArg arg) {
        //整体界面有部分区域隐藏显示需要自动移动 mapLevelListView UIHelper.cs->ShowAllCommonBGFun 存在设置UI位置的图片，添加预加载函数来设置list的位置
        if (Screen.width / 1080f < Screen.height / 1920f) {
            RectTransform mapLevelListRectTransform = mapListView.GetComponent<RectTransform>();
            // Runs only on screens taller than 1080x1920 in ratio. For 1080x2340, 1.0 < 1.21875,
            // so the height becomes max(1080/1080*2340, current) = 2340 unless it is already
            // larger.
            mapLevelListRectTransform.sizeDelta = new Vector2(mapLevelListRectTransform.sizeDelta.x, Mathf.Max(1080f / Screen.width * Screen.height, mapLevelListRectTransform.sizeDelta.y));
        }



        // Builds the list before any handlers are registered, so the first fill does not go
        // through the event path.
        InitListMaps();
        EventManagerExtensionsClass.AddEvent<UIEventArgs.RefreshUnReadMailCountInMapScreen>(gameObject, OnRefreshUnreadMailCountCallBack, false);
        EventManagerExtensionsClass.AddEvent<UIEventArgs.RefreshAchievementCanGet>(gameObject, OnRefreshAchievementCanGet, false);
        EventManagerExtensionsClass.AddEvent<UIEventArgs.RefreshEventEntry>(gameObject, OnRefreshEventEntry, false);
        EventManagerExtensionsClass.AddEvent<UIEventArgs.GMCommandAddStarArg>(gameObject, OnGMCommandAddStar, false);
        // A resolved social ID conflict goes to the same handler as the add-star command, so both
        // rebuild the list from the current user data.
        EventManagerExtensionsClass.AddEvent<GameDataEventArgs.SocialIDResolvedConflictArg>(gameObject, OnGMCommandAddStar, false);

        // Called once with nulls to set the mail badge at start; the handler does not read its
        // arguments.
        OnRefreshUnreadMailCountCallBack(null, null);
        EventManagerExtensionsClass.AddEvent<GameDataEventArgs.NewUnlockTaskDataRefreshArg>(gameObject, RefreshNewUnlockTaskTips, false);
        EventManagerExtensionsClass.AddEvent<UIEventArgs.SetMapScreenFriendLevelProgressArg>(gameObject, SetMapScreenFriendLevelProgressCallBack, false);
        EventManagerExtensionsClass.AddEvent<UIEventArgs.PlayMapLevelFriendProgressMoveActionArg>(gameObject, OnPlayLevelProgressMoveActionCallBack, false);
    }

    public void OnUIHide(BaseEventArg arg) {}

    public void WillUIPopup(BaseEventArg arg) {
        // Asks for confirmation and quits the application only on OK.
        calmefen.UIManager.OpenUI<PopupMessageView_UGUI>(
            new UIViewArgs.OpenPopupMessageViewArg()
            {
                viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Confirm,
                content = "check_quit_app",
                onClickConfirmOKCallBack = () => { Application.Quit(); },
            }
        );
    }

    private void SetFriendLevelProgress(int levelID) {
        // Does nothing if the level's node has not been built, e.g. its map is outside the loaded
        // theme.
        GameObject node = GetLevelNodeByLevelID(levelID);
        if (null != node) {
            LevelProgressTips levelProgressTips = node.GetComponentInChildren<LevelProgressTips>();
            // Reuses a tip already under the node so that repeated calls do not stack tips;
            // otherwise it instantiates one and parents it to the node.
            if (null == levelProgressTips) {
                GameObject headPrefab = ResourcesEx.LoadResourcesOrLocal<GameObject>("Prefabs/UI/UGUI/map/LevelProgressTips");
                levelProgressTips = GameObject.Instantiate(headPrefab).GetComponent<LevelProgressTips>();
                levelProgressTips.gameObject.ChangeParentLocalPosition(node.gameObject);
            }

            levelProgressTips.SetView(levelID);

            if (levelProgressTips.IsSelf()) {
                _currentLevelProgressTips = levelProgressTips;
            }
        }
    }

    private void InitListMaps() {
        // The first list is built for the theme holding the highest cleared main level.
        int maxClearedMainLevel = ModelInstance.Instance.user.GetMaxClearedMainLevel();
        IThemeLevel themeLevel = ModelInstance.Instance.themeLevelList.GetThemeByLevelID(maxClearedMainLevel);

        // List indices are map ID minus 1, so maps [4,5,6] give indices 3 through 5: top = 4-1 =
        // 3, bottom = 3+3-1 = 5.
        int topMapID = themeLevel.maps[0] - 1;
        int bottomMapID = topMapID + themeLevel.maps.Count - 1;

        mapListView.autoUpdateItemMinIndex = 0;
        mapListView.autoUpdateItemMaxIndex = ModelInstance.Instance.themeLevelList.GetMaxMapIDInAllTheme();
        mapListView.autoUpdateItemCountWhenSpringback = themeLevel.maps.Count;
        // The three callbacks are set before InitItemWithAutoUpdate so that the first fill already
        // uses them; later rebuilds reuse them.
        mapListView.onItemAutoUpdateCallBack = OnListViewItemsAutoUpdateCallBack;
        mapListView.onItemWillAutoUpdateCallBack = OnListViewItemsWillAutoUpdateCallBack;
        mapListView.onItemsPrepareAutoUpdateCallBack = OnListViewItemsPrepareAutoUpdateCallBack;
        // int.MinValue is passed so that no jump target is used on the first build.
        mapListView.InitItemWithAutoUpdate(topMapID, bottomMapID, int.MinValue, true);

        RefreshTheme(themeLevel);

        // Null when that level has no node, including a max cleared level of 0, which
        // GetLevelNodeByLevelID rejects.
        var mapItem = GetLastClearedMapNode();
        if (null != mapItem) {
            mapListView.LocationByGameObject(mapItem);
        }
    }

    private void RefreshView() {
        // Refreshes entries, the ad button, task tips and the achievement flag. It then queues the
        // map sorting layers and sets the drag limits from the current items.
        RefreshEventMapAndSaleShopEnter();
        refreshAdWatchBtn();
        RefreshNewUnlockTaskTips(null, null);
        RefreshEventAchievement();
        CheckAddMapEffect();
        SetMaxDragOutOfRatio();
    }

    private void SetMaxDragOutOfRatio() {
        // Reads the last list item's name, set to its map ID, and needs at least one item.
        List<GameObject> gameObjectList = new List<GameObject>();
        for (int i = 0; i < mapListView.Count; ++i) {
            gameObjectList.Add(mapListView.GetItem(i));
        }

        var topID = gameObjectList[gameObjectList.Count - 1].name.ToInt(0);
        // When that map ID is a multiple of 10 (e.g. "20"), the list may over-drag by 0.1 at the
        // back; for "23" the allowance is almost zero. The front is always set to 0.1 here.
        mapListView.maxDragOutOfBehindBoundsRatio = (topID % 10 == 0 ? 0.1f : 0.0001f);
        mapListView.maxDragOutOfFrontBoundsRatio = 0.1f;
    }

    private void RefreshEventAchievement() {
        achievementEventFlag.SetActive(ModelInstance.Instance.achievementConfig.HasEventAchievement());
    }

    private void SetMapScreenFriendLevelProgressCallBack(object sender, BaseEventArg arg) {
        UIEventArgs.SetMapScreenFriendLevelProgressArg newArg = arg as UIEventArgs.SetMapScreenFriendLevelProgressArg;

        // Each listed level gets or updates its own tip; levels without a built node are skipped
        // inside SetFriendLevelProgress.
        for (int i = 0; i < newArg.levelIDs.Count; ++i) {
            SetFriendLevelProgress(newArg.levelIDs[i]);
        }
    }

    private void RefreshNewUnlockTaskTips(object sender, BaseEventArg arg) {
        int newTaskCount = 0;
        var user = ModelInstance.Instance.user;
        // Sums the list sizes of all entries, so two entries holding 2 and 3 tasks show 5.
        foreach(var pair in user.newTaskUnlocked) {
            newTaskCount += pair.Value.Count;
        }

        newUnlockTaskTips.SetActive(newTaskCount > 0);
        newUnlockTaskTipsCount.text = newTaskCount.ToString();
    }

    private void OnPlayLevelProgressMoveActionCallBack(object sender, BaseEventArg arg) {
        UIEventArgs.PlayMapLevelFriendProgressMoveActionArg argTmp = arg as UIEventArgs.PlayMapLevelFriendProgressMoveActionArg;

        // A missing target is logged, and the tip does not move.
        GameObject node = GetLevelNodeByLevelID(argTmp.targetLevelID);
        if(null == node) {
            Debug.LogError("MapScreenView_UGUI OnPlayLevelProgressMoveActionCallBack error: not found level node by id=" + argTmp.targetLevelID);
        }
        else if (null != _currentLevelProgressTips) {
            _currentLevelProgressTips.MoveSelfHeadToTarget(node, argTmp.willOpenLevelIDWhenActionCompeted);
        }

        // The level start view is opened 0.5s later whenever a positive ID is given, even if the
        // node lookup failed.
        if (argTmp.willOpenLevelIDWhenActionCompeted > 0) {
            calmefen.InvokeS.Run(()=> {
                calmefen.UIManager.OpenUI<MapLevelStartView_UGUI>(new UIViewArgs.OpenMapLevelSelectArgs() { level = argTmp.willOpenLevelIDWhenActionCompeted });
            }, 0.5f); 
        }
    }

    private void RefreshEventMapAndSaleShopEnter() {
        saleButton.SetActive(ModelInstance.Instance.activityConfigService.IsOpenedActivity(ActivityType.SaleShop));

        eventMapEnter_1.SetActive(ModelInstance.Instance.activityConfigService.IsOpenedActivity(ActivityType.EventMap_1));
        eventMapEnter_2.SetActive(ModelInstance.Instance.activityConfigService.IsOpenedActivity(ActivityType.EventMap_2));
        comingSoonEventMap_1.SetActive(ModelInstance.Instance.activityConfigService.IsOpenedActivity(ActivityType.ComingSoonEventMap_1));
        comingSoonEventMap_2.SetActive(ModelInstance.Instance.activityConfigService.IsOpenedActivity(ActivityType.ComingSoonEventMap_2));
    }

    //刷新指定关卡的节点数据
    //参数：指定关卡ID
    private GameObject RefreshLevelItem(int levelID) {
        // Returns null for event or treasure levels, for a level with no theme, and for a level
        // whose node is not built. Otherwise it redraws that node and returns it so the caller can
        // scroll to it.
        GameObject result = null;
        if (LevelType.IsEventLevel(levelID) || LevelType.IsTreasureLevel(levelID)) {
            return result;
        }

        IThemeLevel themeLevel = ModelInstance.Instance.themeLevelList.GetThemeByLevelID(levelID);
        if (themeLevel == null) {
            Log.Error("MapScreenView_UGUI RefreshLevelItem error: not find theme by level id=" + levelID);
            return result;
        }

        GameObject levelItem = GetLevelNodeByLevelID(levelID);
        if (null == levelItem) {
            Log.Error("MapScreenView_UGUI RefreshLevelItem error: not find level node by level id=" + levelID);
            return result;
        }

        RefreshLevelItem(levelItem.transform);
        result = levelItem;
        return result;
    }


    //如果当前theme值是0，说明是第一次，直接返回true
    //如果level大于满级，返回false
    //如果是在主题更改范围内，直接调取OnClickSubject方法切换当前theme，返回false，
    private bool OnListViewItemsPrepareAutoUpdateCallBack(int startIndex, int endIndex) {
        // Returning false refuses the update in four cases: a negative index, a range past
        // maxLevel (after showing a lock popup), the same theme, and a move into another theme
        // after the first. In that last case a theme jump starts instead. It returns true on the
        // first load and while a jump is running.
        if(startIndex < 0) {
            return false;
        }

        var mapID = startIndex + 1;
        // The top level of the map, e.g. 20 levels per map and startIndex 9 give map 10 and level
        // 200; with a maxLevel of 180 this refuses and shows the popup.
        int level = mapID * ModelInstance.Instance.settings.perMapLevelNumbs;
        if(level > ModelInstance.Instance.settings.maxLevel) {
            UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg() {
                viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Lock,
                content = "maxlevel_desc"
            });
            return false;
        }

        if (_isJumpingTheme) {  // 当在播放UI动画的期间，不执行数据模拟替换和校正
            return true;
        }

        IThemeLevel themeLevel = ModelInstance.Instance.themeLevelList.GetThemeByMapID(mapID);

        // The prepare callback only expects to fire on a theme boundary, so the same theme is
        // logged and refused.
        if (themeLevel.themeID == _currentThemeID) {
            Log.Error("MapScreenView_UGUI OnListViewItemsPrepareAutoUpdateCallBack error: It's the same theme id=" + _currentThemeID);
            return false;
        }

        int lastThemeID = _currentThemeID;
        _currentThemeID = themeLevel.themeID;

        // The first entry (-1 before this call) only records the theme, and later theme changes
        // start a jump.
        if (lastThemeID > 0) {
            OnClickSubject(themeLevel.themeID);
            // Must follow OnClickSubject, because that method resets _needJumpMapID to
            // int.MinValue; this index is what the rebuild after the jump receives.
            _needJumpMapID = startIndex;
            return false;
        }
        else {
            return true;
        }
    }

    private bool OnListViewItemsWillAutoUpdateCallBack(int index) {
        // Per-item check: refuses a negative index, a map ID with no theme, and a map whose top
        // level (mapID * perMapLevelNumbs) exceeds maxLevel.
        if(index < 0) {
            return false;
        }

        var mapID = index + 1;
        IThemeLevel themeLevel = ModelInstance.Instance.themeLevelList.GetThemeByMapID(mapID);
        if (themeLevel == null) {
            Log.Error("MapScreenView_UGUI error: not find map id=" + mapID);
            return false;
        }

        var toplevel = mapID * ModelInstance.Instance.settings.perMapLevelNumbs;
        if (toplevel > ModelInstance.Instance.settings.maxLevel) {
            return false;
        }

        return true;
    }


    //1，替换地图
    //2，遍历地图下的Level，读取用户数据，对于已完成的的关卡进行替换星星操作
    //3，关卡相关操作都以字典方式保存，方便读取
    //listview自动重复利用函数,参数为创建的预设以及序号
    private void OnListViewItemsAutoUpdateCallBack(int index, GameObject item) {
        // Recycled items are emptied first, then named after their map ID and given a fresh map
        // prefab instance. All of that map's slots are then drawn, which registers them in
        // _levelIDToLevelNode.
        item.RemoveChildren();
        int mapID = index + 1;
        item.name = mapID.ToString();

        GameObject instantiateMapNode = CreateNewMapNode(mapID);
        instantiateMapNode.ChangeParentLocalPosition(item);

        RefreshLevelItems(instantiateMapNode.transform);
    }

    /// <summary>
    /// Deferred by one frame's delta so that it runs after the list items exist. For each item's
    /// map node it gives bg a Canvas at order -4, Planet -3 and Chara -1. It also inserts a
    /// transparent, sprite-less copy of bg right after it.
    /// </summary>
    private void CheckAddMapEffect() {
        InvokeS.Run(() => {
            for (int itemIndex = 0; itemIndex < mapListView.Count; ++itemIndex) {
                Transform mapNode = mapListView.GetItem(itemIndex).transform.GetChild(0);
                for (int childIndex = 0; childIndex < mapNode.childCount; ++childIndex) {
                    Transform child = mapNode.GetChild(childIndex);
                    if (child.name == "LevelList") {

                    }
                    else if (child.name == "bg") {
                        SetOverrideSorting(child.gameObject, -4);
                        // The copy is made after SetOverrideSorting, so it carries the Canvas just
                        // added; destroying that Canvas leaves the copy without its own sorting
                        // override.
                        Transform bg1 = GameObject.Instantiate(child);
                        bg1.gameObject.ChangeParentLocalPosition(mapNode.gameObject);
                        bg1.SetSiblingIndex(child.GetSiblingIndex() + 1);
                        Image image = bg1.GetComponent<Image>();
                        image.color = new Color(0, 0, 0, 0);
                        image.sprite = null;

                        Canvas bg1_Canvas = bg1.GetComponent<Canvas>();
                        UnityEngine.Object.DestroyObject(bg1_Canvas);
                    }
                    else if (child.name == "Planet") {
                        SetOverrideSorting(child.gameObject, -3);
                    }
                    else if (child.name == "Chara") {
                        SetOverrideSorting(child.gameObject, -1);
                    }
                }
            }
        }, Time.deltaTime);
    }

    private void SetOverrideSorting(GameObject target, int sortingOrder) {
        // Adds a Canvas only when the target lacks one, so repeated calls just update the sorting
        // order.
        var canvas = target.GetComponent<Canvas>();
        if (null == canvas) {
            canvas = target.AddComponent<Canvas>();
        }
        canvas.overrideSorting = true;
        canvas.sortingOrder = sortingOrder;
    }

    private void OnRefreshUnreadMailCountCallBack(object sender, BaseEventArg arg) {
        // Counts every held mail entry as unread.
        int unreadMailCount = ModelInstance.Instance.pitayaService.mailDatas.Count;
        panelUnreadMailCount.gameObject.SetActive(unreadMailCount > 0);

        // At or above the cap the text shows the cap with "+", e.g. a cap of N and N+5 mails both
        // show "N+".
        if (unreadMailCount >= GlobalConstants.MAX_WORLD_MAP_UNREAD_MAIL_COUNT) {
            textUnreadMailCount.text = GlobalConstants.MAX_WORLD_MAP_UNREAD_MAIL_COUNT + "+";
        }
        else {
            textUnreadMailCount.text = unreadMailCount.ToString();
        }
    }

    private void OnRefreshEventEntry(object sender, BaseEventArg arg) {
        RefreshEventMapAndSaleShopEnter();
    }

    private void OnRefreshAchievementCanGet(object sender, BaseEventArg arg) {
        UIEventArgs.RefreshAchievementCanGet newArg = arg as UIEventArgs.RefreshAchievementCanGet;
        // The count text is updated even when the badge is hidden.
        achievementCanGet.SetActive(newArg.clearNum > 0);
        achievementGetNum.text = newArg.clearNum.ToString();
    }

    private void OnGMCommandAddStar(object sender, BaseEventArg arg) {
        // Does nothing until the "IsResourceRead" preference is non-zero.
        int IsResourceRead = PlayerPrefs.GetInt("IsResourceRead", 0);
        if(IsResourceRead == 0) {
            return;
        }

        // Reset so that the next prepare callback treats the theme as a first load rather than a
        // jump.
        _currentThemeID = -1;

        // Rebuilds around the highest playable level's theme, unlike InitListMaps, which uses the
        // highest cleared level.
        int maxWillClearLevelID = ModelInstance.Instance.user.maxWillClearLevelID;
        try {
            IThemeLevel themeLevel = ModelInstance.Instance.themeLevelList.GetThemeByLevelID(maxWillClearLevelID);
            if (themeLevel == null) {
                Log.Error("MapScreenView_UGUi OnGMCommandAddStar error: no theme data ,levle id is " + maxWillClearLevelID);
                return;
            }

            if (themeLevel.maps.Count == 0) {
                Log.Error("MapScreenView_UGUi OnGMCommandAddStar error: no map data");
                return;
            }

            int topMapID = themeLevel.maps[0];
            // topLevel is the list index of the theme's first map (map ID minus 1), not a level
            // number.
            int topLevel = topMapID - 1;
            int bottomLevel = topLevel + themeLevel.maps.Count - 1;

            //这里需要重新创建数据，从新绑定
            _levelIDToLevelNode.Clear();

            mapListView.autoUpdateItemMinIndex = 0;
            mapListView.autoUpdateItemMaxIndex = ModelInstance.Instance.themeLevelList.GetMaxMapIDInAllTheme();
            mapListView.autoUpdateItemCountWhenSpringback = themeLevel.maps.Count;
            // Passes any pending jump index, and reuses the callbacks set in InitListMaps.
            mapListView.InitItemWithAutoUpdate(topLevel, bottomLevel, _needJumpMapID, true);

            RefreshTheme(themeLevel);
            var mapItem = GetLastClearedMapNode();
            if (null != mapItem) {
                mapListView.LocationByGameObject(mapItem);
            }
        }
        catch (System.Exception) {
            // Any exception thrown during the rebuild is logged with the level ID and not
            // rethrown.
            Log.Error("MapScreenView_UGUi OnGMCommandAddStar Exception: refresh binding data fail,maxWillClearLevelID is " + maxWillClearLevelID);
        }
    }

    private void RefreshLevelItems(Transform levelsNode) {
        // Every child of LevelList goes to RefreshLevelItem(Transform); children whose names are
        // not numbers are skipped there.
        Transform levelList = levelsNode.Find("LevelList");
        foreach (Transform levelItem in levelList) {
            RefreshLevelItem(levelItem);
        }
    }

    //刷新关卡星星的状态。
    private void RefreshLevelItem(Transform levelNode) {
        // Slot names are parsed as level IDs; a non-numeric slot is neither drawn nor registered.
        int level = 0;
        if (false == int.TryParse(levelNode.name, out level)) {
            return;
        }

        // Overwrites any earlier node for the same level, so the dictionary always points at the
        // latest built slot.
        _levelIDToLevelNode[level] = levelNode.gameObject;
        Transform levelItem = levelNode.Find(level.ToString());

        //查询关卡数据，读取星星数目
        LevelData data = ModelInstance.Instance.user.GetLevelData(level);
        // A level with no saved data counts as 0 stars.
        int star = data != null ? data.star : 0;
        Transform starNode = levelItem.Find("star");
        starNode.gameObject.SetActive(star >= 1);
        GameObject clickBtHui = levelItem.Find("clickBtHui").gameObject;
        GameObject hungBt = levelItem.Find("hungBt").gameObject;

        //huangeObj显示最高关卡
        SetHuangeObj(hungBt, level);
        clickBtHui.transform.Find("Level").GetComponent<Text>().text = level.ToString();
        // The grey button is shown only for levels with no stars.
        clickBtHui.SetActive(star <= 0);


        //不同的星星数目来显示相同的地方
        for (int i = 0; i < starNode.transform.childCount; ++i) {
            Transform child = starNode.transform.GetChild(i);
            // Star child i is shown when star >= i+1: 2 stars with 3 children show the first two.
            child.gameObject.SetActive(star >= i + 1);
        }

        // Mission and SerialLevel are looked up beside the level instance, under the slot node,
        // and are optional.
        var missionItem = levelItem.parent.Find("mission");
        if(missionItem != null) {
            missionItem.GetComponent<MissionMapItem>().RefreshLevelItem();
        }

        var serialLevelItem = levelItem.parent.Find("SerialLevel");
        if (serialLevelItem != null) {
            serialLevelItem.GetComponent<SerialLevelView>().RefreshView();
        }
    }

    private void RefreshTheme(IThemeLevel themeLevel) {
        // Sums the stars of levels startLevel through endLevel inclusive and shows
        // "sum/requireStars".
        int perMapLevelNumbs = ModelInstance.Instance.settings.perMapLevelNumbs;
        themeName.GetComponent<calmefen.LocalizationComponent>().languageKey = themeLevel.themeName;

        int starNumber = 0;
        for (int i = themeLevel.startLevel; i <= themeLevel.endLevel; i++) {
            starNumber += ModelInstance.Instance.user.GetLevelData(i).star;
        }

        starNum.text = starNumber.ToString() + "/" + themeLevel.requireStars.ToString();

        // Theme 1 allows no front over-drag; other themes copy the current back ratio.
        if(_currentThemeID == 1) {
            mapListView.maxDragOutOfFrontBoundsRatio = 0;
        }
        else {
            mapListView.maxDragOutOfFrontBoundsRatio = mapListView.maxDragOutOfBehindBoundsRatio;
        }
    }

    private GameObject GetLevelNodeByLevelID(int levelID) {
        GameObject result = null;
        // IDs <= 0 return null without a lookup.
        if (levelID <= 0) {
            return result;
        }
        _levelIDToLevelNode.TryGetValue(levelID, out result);
        return result;
    }

    private GameObject GetLastClearedMapNode() {
        // Null when the highest cleared main level has no built node.
        int cfgMaxClearedLevel = ModelInstance.Instance.user.GetMaxClearedMainLevel();
        return GetLevelNodeByLevelID (cfgMaxClearedLevel);
    }

    private GameObject CreateNewMapNode(int mapID) {
        // Returns null when no "map_<id>" prefab can be loaded.
        GameObject mapObj = ResourcesEx.LoadResourcesOrLocal<GameObject>("Prefabs/UI/UGUI/map/map_" + mapID.ToString());
        GameObject mapObjInstantiate = null;
        if (mapObj != null) {
            mapObjInstantiate = UnityEngine.Object.Instantiate(mapObj);
            InitMap(mapObjInstantiate);
        }
        return mapObjInstantiate;
    }

    public void OnUIOpen(BaseEventArg arg) {
        // Refreshes the whole view, then asks for an achievement check.
        RefreshView();
        EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.AchievementCheckCanGet());
    }

    public void OnUIResume(BaseEventArg arg) {
        // Entry buttons are refreshed even when there is no argument.
        RefreshEventMapAndSaleShopEnter();

        if (arg == null) {
            return;
        }

        UIViewArgs.OpenMapScreenViewArg args = arg as UIViewArgs.OpenMapScreenViewArg;
        int levelID = 0;
        // A treasure level scrolls to the level that unlocks it.
        if (LevelType.IsTreasureLevel(args.levelID)) {
            levelID = TreasureConfig.GetUnlockLevelID(args.levelID);
        }
        else {
            levelID = args.levelID;
        }
        if (args != null && levelID > 0) {
            GameObject levelItem = RefreshLevelItem(levelID);
            if (null != levelItem) {
                mapListView.LocationByGameObject(levelItem);
            }
        }
        // Hides the old highlight, then redraws the slot of the current highest playable level so
        // that SetHuangeObj can show the new one.
        if (_prevHighlightButton != null) {
            _prevHighlightButton.SetActive(false);
            _prevHighlightButton = null;

            GameObject nodeCfgMaxWillClearLevel = GetLevelNodeByLevelID(ModelInstance.Instance.user.maxWillClearLevelID);
            if (null != nodeCfgMaxWillClearLevel) {
                RefreshLevelItem(nodeCfgMaxWillClearLevel.transform);
            }
        }
        // The theme header uses the level ID as passed in.
        IThemeLevel themeLevelNow = ModelInstance.Instance.themeLevelList.GetThemeByLevelID(args.levelID);
        RefreshTheme(themeLevelNow);
        refreshAdWatchBtn();
        // Drag limits are set after RefreshTheme, so the front ratio ends at 0.1.
        SetMaxDragOutOfRatio();
        EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.AchievementCheckCanGet());
    }

    public void OnClickAvatarBt() {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon);
        UIManager.OpenUI<AvatarView_UGUI>();
    }

    public void OnClickMenuBt() {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon);
        UIManager.OpenUI<GameMenuView_UGUI>();
    }

    public void OnClickTaskBt() {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon);
        UIManager.OpenUI<GameTaskView_UGUI>();
    }

    public void OnClickFriendBt() {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon);
        UIManager.OpenUI<FriendView_UGUI>();
    }

    public void OnClickMailBt() {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon);
        UIManager.OpenUI<MailView_UGUI>();
    }

    public void OnClickAchievement() {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon);
        UIManager.OpenUI<AchievementView_UGUI>();
    }

    public void GoToCurMap() {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon);
        List<int> unLocks = new List<int>();
        List<string> names = new List<string>();
        List<IThemeLevel> themes = ModelInstance.Instance.themeLevelList.themeLevels;
        // Collects 1-based positions and names of themes whose startLevel <= maxLevel.
        // OnClickSubject receives each position as a theme ID.
        for (int i = 0; i < themes.Count; i++) {
            if (themes[i].startLevel > ModelInstance.Instance.settings.maxLevel) {
                continue;
            }
            else {
                unLocks.Add(i + 1);
                names.Add(themes[i].themeName);
            }
        }
        UIManager.OpenUI<MapScreenPreviewView_UGUI>( new UIViewArgs.OpenMapScreenPreviewArg() {
            unLocks = unLocks,
            names = names,
            onClickEvent = OnClickSubject
        });
    }

    public void OnClickEventMap_1() {
        // Blocks input for 1 second while the jump view opens.
        BlockInput.Instance.LockUI(1f);
        UIManager.OpenUI<JumpView_UGUI>(new UIViewArgs.OpenJumpViewArg() {
            eventMapId = ModelInstance.Instance.activityConfigService.eventMap_1_Id,
            eventMaps = ModelInstance.Instance.activityConfigService.eventMap_1_Maps
        });
    }

    public void OnClickEventMap_2() {
        BlockInput.Instance.LockUI(1f);
        UIManager.OpenUI<JumpView_UGUI>(new UIViewArgs.OpenJumpViewArg() {
            eventMapId = ModelInstance.Instance.activityConfigService.eventMap_2_Id,
            eventMaps = ModelInstance.Instance.activityConfigService.eventMap_2_Maps
        });
    }

    public void OnClickSubject(int themeID) {
        // A second switch during a jump is refused with a warning.
        if (_isJumpingTheme) {
            Log.Warning("MapScreenView_UGUI OnClickSubject error: jumping... theme id=" + themeID);
            return;
        }
        ModelInstance.Instance.audioService.PlayVoice(VoiceId.area_switch);

        _currentThemeID = themeID;
        // Cleared here, so callers that need a jump index set it after this call.
        _needJumpMapID = Int32.MinValue;
        _isJumpingTheme = true;
        // Input is blocked for 2 seconds and scrolling is paused; the list is rebuilt only when
        // the jump view's close event arrives.
        BlockInput.Instance.LockUI(2f);
        mapListView.PauseScrolling();

        ModelInstance.Instance.audioService.Play(AudioId.ThemeChanging);
        UIManager.OpenUI<JumpView_UGUI>(null);
        EventManagerExtensionsClass.AddEvent<UIViewArgs.CloseJumpViewArg>(gameObject, OnJumpViewCloseCallBack, false);
    }

    private void OnJumpViewCloseCallBack(object sender, BaseEventArg arg) {
        // Rebuilds the list for the chosen theme, the same way as InitListMaps.
        IThemeLevel themeLevel = ModelInstance.Instance.themeLevelList.getThemeByID(_currentThemeID);
        // Returns early when the theme has no maps.
        if (themeLevel.maps.Count == 0) {
            Log.Error("MapScreenView_UGUi OnClickSubject error: no map data");
            return;
        }

        int topMapID = themeLevel.maps[0];
        int topLevel = topMapID - 1;
        int bottomLevel = topLevel + themeLevel.maps.Count - 1;

        // Cleared before the rebuild, which registers the new nodes again.
        _levelIDToLevelNode.Clear();
        mapListView.InitItemWithAutoUpdate(topLevel, bottomLevel, _needJumpMapID, true);
        RefreshTheme(themeLevel);

        _needJumpMapID = Int32.MinValue;
        // Reset only after the rebuild, so the prepare callback still sees a jump in progress
        // during the rebuild.
        _isJumpingTheme = false;

        // Unsubscribed so that each OnClickSubject registers exactly one close handler.
        EventManagerExtensionsClass.RemoveEvent<UIViewArgs.CloseJumpViewArg>(gameObject);
        mapListView.ResumeScrolling();
        CheckAddMapEffect();
        SetMaxDragOutOfRatio();

        // Friend tips hang on level nodes, and those nodes were replaced by the rebuild.
        EventManagerExtensionsClass.InvokeEvent(this, new UIEventArgs.RefreshMapScreenAllFriendLevelProgressArg());
    }

    void OnDestroy() {
        // Removes every handler registered on this object, then stops the repeating ad refresh.
        if (this.gameObject != null) {
            EventManagerExtensionsClass.RemoveAllEvent(this.gameObject);
        }

        CancelInvoke("refreshAdWatchBtn");
    }

    public void OnClickAdEventBt() {
        // Passes the click to the controller made in Awake.
        adBtnController.OnClickAdBtnCallback();
    }

    public void OnClickSaleButton() {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton);
        // Opens the shop on its sales page.
        UIManager.OpenUI<GameShopView_UGUI>(new UIViewArgs.OpenShopViewArg() { _type = UIViewArgs.OpenShopViewArg.OpenType.Sales });
    }
}
