/*
 * Builds and runs the event map screen. OnUIOpen stores the event id and map list in the level
 * list service, reads the map's start and end level from the matching opened event map, and
 * instantiates each map prefab with a level button in every slot. It then subscribes to mail and
 * achievement events and refreshes. Each refresh sizes the scroll area, updates stars, grey
 * buttons and the next-level marker, queues pending reward popups, scrolls toward the reached
 * level and hides the main map view; closing the screen reopens that main map view. The start and
 * end levels must be set before any refresh, because labels, the marker and the scroll position
 * are all measured from them.
 */
using System;
using UnityEngine;
using Canvas = UnityEngine.Canvas;
using UnityEngine.UI;
using System.Collections.Generic;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;

public class EventMapScreenView_UGUI : MonoBehaviour
{
    public GameObject panelUnreadMailCount;
    public Text textUnreadMailCount;
    public GameObject achievementCanGet;
    public Text achievementGetNum;
    public GameObject mapPos;
    public ScrollRect scrollView;

    /// <summary>
    /// Start and end level IDs of the open event map, copied in OnUIOpen from the matching opened
    /// event map. If no map matches, they keep their earlier values, which are 0 on a first open.
    /// </summary>
    private int curMapStartLevel;
    private int curMapEndLevel;
    private int currentEventMapId;
    private List<string> currentEventMaps;

    private GameObject _prevHighlightButton;
    /// <summary>
    /// Instantiated map roots. The list is rebuilt by InitListMaps and walked by RefreshLevelItems.
    /// </summary>
    private List<GameObject> mapsGO;

    private const string MAP_PATH = "Prefabs/UI/UGUI/eventMap/";

    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickReturn ();
    }

    /// <summary>
    /// Loads a map prefab by id under MAP_PATH, parents it under mapPos, then puts a level button
    /// prefab into every child of its LevelList node. Each slot is named by its level ID, and the
    /// button's label is the one-based position in the event; for example, slot 5003 with start
    /// level 5001 shows 3.
    /// </summary>
    private void InitMap(string mapID)
    {
        var resMap = calmefen.ResourcesEx.LoadResourcesOrLocal<GameObject>(MAP_PATH + mapID);
        GameObject map = Instantiate (resMap);
        map.transform.SetParent (mapPos.transform);
        map.transform.localScale = Vector3.one;
        this.mapsGO.Add (map);
        
        var levelList = map.transform.Find ("LevelList").GetComponent<RectTransform>();
        var levelTrs = new List<RectTransform> ();
        // Enumerating a Transform yields its direct children, which here are the level slots.
        foreach (RectTransform trs in levelList) {
            levelTrs.Add (trs);
        }        
        
        for (int i = 0; i < levelTrs.Count; i++)
        {
            var item = levelTrs [i];
            
            var resLevel = calmefen.ResourcesEx.LoadResourcesOrLocal<GameObject>("Prefabs/UI/UGUI/map/Level_");
            var itemGo = Instantiate (resLevel);
            itemGo.transform.SetParent (item);
            itemGo.transform.localScale = Vector3.one;
            itemGo.transform.localPosition = Vector3.zero;
            itemGo.name = item.name;
            itemGo.transform.Find ("clickBt/Level").GetComponent<Text> ().text = (item.name.ToInt () - curMapStartLevel + 1).ToString ();
            // Each button is given the event map id so its click can look up the event's start
            // level and progress.
            itemGo.GetComponent<LevelItemEvent> ().curEventMapId = currentEventMapId;
            
            // The Button sits on the same GameObject that was already named above.
            // LevelItemEvent.ClickEvent parses this name as the level ID.
            var button = itemGo.transform.GetComponent<Button> ();
            button.name = item.name;
        }
    }

    /// <summary>
    /// Shows o_ only for the level the player can play next. That level is the highest reached
    /// event level + 1, clamped between the map's start level and one past its end. For example,
    /// start 5001, end 5010 and max index 5004 give 5005, while a fresh save with index 0 is
    /// clamped up to 5001.
    /// </summary>
    private void SetHuangeObj (GameObject o_, int index)
    {
        var maxEventLevelIndex = ModelInstance.Instance.user.GetMaxEventLevelIndex(ModelInstance.Instance.levelListService.currentEventID);
        var maxLevel = maxEventLevelIndex + 1;
        var eventMaxLevel = 0;
        foreach (var item in ModelInstance.Instance.activityConfigService.currentOpendEventMaps) {
            var eventMapStorage = item.arg.Split(',');
            var mapId = eventMapStorage[0].ToInt();
            if (mapId == currentEventMapId)
            {
                // The upper limit is one past the last level, so the marker can sit beyond the
                // final level. If no map matches, the limit and start level are 0 and the clamp
                // gives 0.
                eventMaxLevel = item.endLevelID + 1;
            }
        }
        
        maxLevel = Mathf.Clamp(maxLevel, curMapStartLevel, eventMaxLevel);
        
        // When the marker is shown, it also gets the one-based level label and is stored as the
        // current highlight.
        if (index == maxLevel) {
            o_.SetActive (true);
            _prevHighlightButton = o_;
            
            o_.transform.Find("Level").GetComponent<Text> ().text = (index - curMapStartLevel + 1).ToString ();
        } else {
            o_.SetActive (false);
        }
    }

    /// <summary>
    /// Refreshes every slot under every map's LevelList. Slots whose names are not integers are
    /// skipped inside RefreshLevelItem.
    /// </summary>
    private void RefreshLevelItems()
    {
        foreach (var each in mapsGO) {
            var levelList = each.transform.Find ("LevelList");
            
            foreach (Transform level in levelList) {
                RefreshLevelItem (level);
            }
        }
    }

    /// <summary>
    /// Each slot is named by its level ID, and the level button under it carries the same name. The
    /// stars row has one child per star, and child i is shown when star &gt;= i+1, so 2 stars shows
    /// children 0 and 1. With no level data, or with 0 stars, the star row is hidden and the grey
    /// button is shown.
    /// </summary>
    private void RefreshLevelItem(Transform levelNode)
    {
        var stageName = 0;
        if(!int.TryParse (levelNode.name,out stageName))
        {
            return;
        }
        
        var levelItem = levelNode.Find (stageName.ToString ());
        var levelData = ModelInstance.Instance.user.GetLevelData (stageName);
        var star = levelData != null ? levelData.star : 0;
        var startList = levelItem.Find ("star");
        startList.gameObject.SetActive (star >= 1);
        
        var clickBtHui = levelItem.Find ("clickBtHui").gameObject;
        var hungBt = levelItem.Find ("hungBt").gameObject;
        SetHuangeObj (hungBt, stageName);
        clickBtHui.transform.Find ("Level").GetComponent<Text> ().text = (stageName - curMapStartLevel + 1).ToString ();
        clickBtHui.SetActive (star <= 0);
        
        for (int i = 0; i < startList.transform.childCount; i++) {
            var child = startList.transform.GetChild (i);
            child.gameObject.SetActive (star >= i + 1);
        }
        
        // Optional mission and serial-level nodes sit beside the level button in the same slot,
        // and each refreshes itself.
        var mission = levelItem.parent.Find ("mission");
        if (mission != null) {
            mission.GetComponent<MissionMapItem> ().RefreshLevelItem ();
        }
        
        var serialLevel = levelItem.parent.Find("SerialLevel");
        if (serialLevel != null) {
            serialLevel.GetComponent<SerialLevelView>().RefreshView();
        }
    }

    /// <summary>
    /// Maps are instantiated from last to first, so the last entry in the list becomes the first
    /// child under mapPos.
    /// </summary>
    private void InitListMaps(List<string> maps)
    {
        this.mapsGO = new List<GameObject> ();
        for (int i = maps.Count - 1; i >= 0; i--)
        {
            InitMap (maps [i]);
        }
    }

    /// <summary>
    /// Order: size the scroll area, refresh the level items, queue the reward popups, scroll to the
    /// current level, then hide the main map view. This runs both on open and on resume.
    /// </summary>
    void RefreshView ()
    {
        ForIPhoneX ();
        RefreshLevelItems ();
        RefreshRewardData ();
        LocateToCurLevel ();
        UIManager.HideUI<MapScreenView_UGUI>(null);
    }

    /// <summary>
    /// Grows the scroll height to the screen height, capped at 2400, but only applies the new size
    /// on tall screens. Screen.height / Screen.width is integer division, so 2436 by 1125 gives 2
    /// and the size is applied, while 1920 by 1080 gives 1 and the size is left as it was.
    /// </summary>
    private void ForIPhoneX()
    {
        var scrollRect = scrollView.GetComponent<RectTransform>();
        var size = scrollRect.sizeDelta;
        if(Screen.height > size.y)
        {
            if(Screen.height > 2400)
            {
                size = new Vector2(size.x, 2400f);
            }
            else
            {
                size = new Vector2(size.x, Screen.height);
            }
        }
        if(Screen.height / Screen.width >= 2)
        {
            scrollRect.sizeDelta = size;
        }
    }

    /// <summary>
    /// The scroll position is the reached level's fraction of the map's span. A next level of 5005
    /// on a map running from 5001 to 5011 gives 4/10 = 0.4, clamped to 0..1. A next level of 1
    /// (index 0) goes straight to 0, the bottom.
    /// </summary>
    private void LocateToCurLevel ()
    {
        if (this.mapsGO.Count >= 1) {
            var maxEventLevelIndex = ModelInstance.Instance.user.GetMaxEventLevelIndex(ModelInstance.Instance.levelListService.currentEventID);
            var maxLevel = maxEventLevelIndex + 1;
            
            if (maxLevel == 1)
            {
                scrollView.verticalNormalizedPosition = 0.0f;
            }
            else
            {
                var scale = (float)(maxLevel - curMapStartLevel) / (float)(curMapEndLevel - curMapStartLevel);
                scrollView.verticalNormalizedPosition = Mathf.Max(Mathf.Min(scale, 1.0f), 0.0f);
            }
        }
    }

    /// <summary>
    /// When new event rewards are pending, input is locked for 2 seconds and the popups open after
    /// the same 2-second delay.
    /// </summary>
    private void RefreshRewardData(){
        if (ModelInstance.Instance.user.newGetEventRewardIds.Count > 0) {
            BlockInput.Instance.LockUI(2.0f);
            Loom.QueueOnMainThread(OpenRewardPopup, 2.0f); 
        }
    }

    /// <summary>
    /// Goes through this event's rewards and opens a popup for each newly received one that has one
    /// or two reward entries. Each new reward found is removed from the pending list whether or not
    /// a popup opened, then the user is saved. New rewards that belong to other events stay
    /// pending.
    /// </summary>
    private void OpenRewardPopup(){
        var userInfo = ModelInstance.Instance.user;
        var dataInfo = EventRewardConfig.GetAllEventRewardInfoByEventId (currentEventMapId);
        for (int i = 0; i < dataInfo.Count; i++) {
            if (userInfo.newGetEventRewardIds.Contains (dataInfo [i].id)) {
                var eventReward = EventRewardConfig.GetEventRewardInfo (dataInfo [i].id);
                List<RewardConfig.RewardInfo> rewardInfoList = new List<global::RewardConfig.RewardInfo>();
                foreach(var rInfo in eventReward.rewardIds)
                {
                    rewardInfoList.Add(RewardConfig.GetRewardInfoByID(rInfo));
                }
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

                // Removing the id here marks the reward as shown, so later refreshes do not show
                // it again.
                userInfo.newGetEventRewardIds.Remove (dataInfo [i].id);
            }
        }
        
        ModelInstance.Instance.saveUser.Dispatch(false);
    }

    /// <summary>
    /// Ignores its arguments, which is why OnUIOpen can call it with nulls. The badge is shown when
    /// any mail exists; at or above the cap, the text is the cap followed by a plus sign.
    /// </summary>
    private void OnRefreshUnreadMailCountCallBack(object sender,BaseEventArg arg)
    {
        int count = ModelInstance.Instance.pitayaService.mailDatas.Count;
        panelUnreadMailCount.gameObject.SetActive (count > 0);
        if (count >= GlobalConstants.MAX_WORLD_MAP_UNREAD_MAIL_COUNT) {
            textUnreadMailCount.text = GlobalConstants.MAX_WORLD_MAP_UNREAD_MAIL_COUNT + "+";
        } else {
            textUnreadMailCount.text = count.ToString();
        }
    }
    
    /// <summary>
    /// arg must be a RefreshAchievementCanGet. The badge is shown when its clearNum is above zero.
    /// </summary>
    private void OnRefreshAchievementCanGet(object sender,BaseEventArg arg)
    {
        var refreshArg = arg as UIEventArgs.RefreshAchievementCanGet;
        
        achievementCanGet.SetActive(refreshArg.clearNum > 0);
        achievementGetNum.text = refreshArg.clearNum.ToString();
    }

    /// <summary>
    /// The arg must be an OpenEventMapArg. If several opened event maps share this map id, the last
    /// match sets the start and end levels.
    /// </summary>
    public void OnUIOpen(BaseEventArg arg)
    {
        var trueData = (arg as UIViewArgs.OpenEventMapArg);
        ModelInstance.Instance.levelListService.currentEventID = trueData.eventMapId;
        ModelInstance.Instance.levelListService.currentEventMaps = trueData.eventMaps;                
        this.currentEventMapId = trueData.eventMapId;
        this.currentEventMaps = trueData.eventMaps;
        
        foreach (var item in ModelInstance.Instance.activityConfigService.currentOpendEventMaps) 
        {
            var storage = item.arg.Split(',');
            var mapId = storage[0].ToInt();
            if (mapId == this.currentEventMapId)
            {
                curMapStartLevel = item.startLevelID;
                curMapEndLevel = item.endLevelID;
            }
        }
        
        InitListMaps (this.currentEventMaps);
        
        // Both handlers are registered on the gameObject, and RemoveAllEvent in OnDestroy clears
        // them.
        gameObject.AddEvent<UIEventArgs.RefreshUnReadMailCountInMapScreen>(OnRefreshUnreadMailCountCallBack);
        gameObject.AddEvent<UIEventArgs.RefreshAchievementCanGet>(OnRefreshAchievementCanGet);
        
        OnRefreshUnreadMailCountCallBack(null,null);
        RefreshView ();
        
        // Raised after the achievement handler is subscribed, so a RefreshAchievementCanGet sent
        // in response can reach it.
        this.InvokeEvent (new GameDataEventArgs.AchievementCheckCanGet ());
    }

    public void OnUIResume(BaseEventArg arg)
    {
        RefreshView ();
    }
    
    /// <summary>
    /// Closing this screen reopens the main map view that RefreshView hid.
    /// </summary>
    public void OnUIClose(BaseEventArg arg)
    {
            UIManager.OpenUI<MapScreenView_UGUI>(null);
    }

    public void OnClickAvatarBt ()
    {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon, 0.26f, true);
        UIManager.OpenUI<AvatarView_UGUI> (null);
    }

    public void OnClickMenuBt ()
    {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon, 0.26f, true);
        UIManager.OpenUI<GameMenuView_UGUI> (null);
    }
    
    public void OnClickTaskBt()
    {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon, 0.26f, true);
        UIManager.OpenUI<GameTaskView_UGUI>(null);
    }

    public void OnClickFriendBt ()
    {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon, 0.26f, true);
        UIManager.OpenUI<FriendView_UGUI> (null);
    }

    public void OnClickMailBt ()
    {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon, 0.26f, true);
        UIManager.OpenUI<MailView_UGUI> (null);
    }
    
    public void OnClickAchievement()
    {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon, 0.26f, true);
        UIManager.OpenUI<AchievementView_UGUI> (null);
    }
    
    /// <summary>
    /// Input is locked for one second while the jump view handles the return to the main map.
    /// </summary>
    public void OnClickReturn()
    {
        BlockInput.Instance.LockUI(1.0f);
        UIManager.OpenUI<JumpView_UGUI>(new UIViewArgs.OpenJumpViewArg() { isEventMapJumpToMain = true });
    }

    void OnDestroy()
    {
        if (gameObject != null)
        {
            gameObject.RemoveAllEvent();
        }
        
        CancelInvoke("refreshAdWatchBtn");
    }

    /// <summary>
    /// Adds a Canvas to the target if it has none, then switches on override sorting with the given
    /// order.
    /// </summary>
    void SetOverrideSorting (GameObject target, int sortingOrder)
    {
        Canvas canvas = target.GetComponent<Canvas> ();
        if (null == canvas) {
            canvas = target.AddComponent<Canvas> ();
        }
        canvas.overrideSorting = true;
        canvas.sortingOrder = sortingOrder;
    }
}
