/*
 * Drives the panel shown before a level starts. It fills in the level title, stars, objectives,
 * hard-level art, avatar and the start-prop slots from the level and user data. It tracks which
 * props the player picks from stock, buys on the spot or gets free through an ad. When the player
 * confirms, it checks energy and plays a heart animation whose final callback raises the save and
 * start-level events. The UI hooks set the order: OnUIInit subscribes to the buy-refresh and
 * avatar events, OnUIOpen and OnUIResume rebuild the view, and OnUIClose drops every subscription.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG;
using DG.Tweening;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;
using System;


public class MapLevelStartView_UGUI : MonoBehaviour {

    public Text levelTx;
    /// <summary>
    /// Paired with nostarList by index. RefshStarDate loops over starList's count and indexes both
    /// lists, so nostarList needs at least as many entries.
    /// </summary>
    public List<GameObject> starList = new List<GameObject>();
    public List<GameObject> nostarList = new List<GameObject>();

    public LevelConditions levelCondition;

    public Image avartIco;
    public Text avatarName;

    /// <summary>
    /// The per-slot lists below are all indexed by the same slot number i. RefshLevelPropDate walks
    /// propList.Count and indexes the other lists and the level's start items with that i, so each
    /// needs an entry for every slot.
    /// </summary>
    public List<ViewInnerDate.IcoTextDate> propList = new List<ViewInnerDate.IcoTextDate>();
    public List<GameObject> coinIcons = new List<GameObject>();
    public List<GameObject> rubyIcons = new List<GameObject>();
    [Serializable]
    public class ItemPriceInfo
    {
        public Text textPrice;
        public Text textDiscountRate;
    }
    public List<ItemPriceInfo> itemsPrice = new List<ItemPriceInfo>();
    public List<GameObject> propLockList = new List<GameObject>();
    public List<GameObject> propActiveList = new List<GameObject>();
    public List<GameObject> propActivityFlagList = new List<GameObject>();

    public Text propDesc;
    public GameObject anima;
    public GameObject anima_heart,effect_heart;
    public GameObject start_light;
    public Transform start;
    /// <summary>
    /// Slot number plus one for each prop bought during this panel. Entries are removed with
    /// index_+1 when a selection is undone, and a ReturnProp event is raised for each.
    /// </summary>
    private List<int> useCurrencyPropData = new List<int>();
    /// <summary>
    /// Slot number plus one for each prop picked from stock the player already owns.
    /// </summary>
    private List<int> noUseCurrencyPropData = new List<int>();
    /// <summary>
    /// Slot number plus one for the prop picked free through the ad. RefshLevelPropDate clears it
    /// when it runs with its default argument.
    /// </summary>
    private List<int> useAdFreePropData = new List<int>();

    //每个道具的状态
    private Dictionary<int, bool> _slectPropByIsAdFreeList = new Dictionary<int, bool>();

    /// <summary>
    /// Item ids of the props picked from stock or bought here. They are sent as itemIDs in the
    /// start event.
    /// </summary>
    private List<int> _slectPropIndxList = new List<int>();
    /// <summary>
    /// Item id of the ad-granted prop. SlectProp clears this list before adding, so it holds at
    /// most one entry.
    /// </summary>
    private List<int> _slectPropIndxByAdFreeList = new List<int>();

    /// <summary>
    /// Maps slot index to item id, for usable slots only. It is rebuilt by RefshLevelPropDate, and
    /// a slot missing here is ignored by SlectProp.
    /// </summary>
    private Dictionary<int, int> _propDic = new Dictionary<int, int>();

    /// <summary>
    /// Maps slot index to the owned count read at the last refresh. A count of 0 or less sends
    /// SlectProp down the buy path.
    /// </summary>
    private Dictionary<int, int> _propNumDic = new Dictionary<int, int>();

    //hard level
    public GameObject hardLevelFlag;
    public GameObject hardLevelBg_1;
    public GameObject hardLevelBg_2;
    public GameObject normalLevelBg_1;
    public GameObject normalLevelBg_2;
  
    // ad watch button
    public GameObject adWatchBtn;
    AdBtnController adBtnController;

    /// <summary>
    /// True while the ad reward is active, so the next pick is free. Closing the panel in this
    /// state gives one ad use back.
    /// </summary>
    bool isAllPropFreeByAd;
   
    public void OnUIInit(BaseEventArg arg)
    {
        // Purchase results arrive through ChangePropRefsh. OnUIClose removes both subscriptions.
        EventManagerExtensionsClass.AddEvent<GamingEventArgs.RefshPropArg>(this, ChangePropRefsh);
        EventManagerExtensionsClass.AddEvent<UIEventArgs.CompleteChangeAvatorArg>(this, CompleteChangeAvator);
    }
    public void OnUIOpen(BaseEventArg arg)
    {
        // RefashDate rebuilds _propDic first, and removeAllSelectedProp then walks it to give back
        // props left bought from an earlier visit.
        RefashDate(arg);
        FunnelTrackForReady();
        removeAllSelectedProp();
    }
    public void OnUIHide(BaseEventArg arg)
    {
    }
    public void OnUIResume(BaseEventArg arg)
    {
        // Unlike opening, resuming does not call removeAllSelectedProp. RefashDate still clears
        // the slot selection lists, but the bought and from-stock lists are kept.
        RefashDate(arg);
        FunnelTrackForReady();
    }
    public void OnUIClose(BaseEventArg arg)
    {
        EventManagerExtensionsClass.RemoveAllEvent(this);
    }
    public void WillUIPopup(BaseEventArg arg)
    {
        // Another popup opening over this panel closes it.
        CloseBt();
    }

    private void refreshAdWatchBtn()
    {
        adBtnController.Refresh();
    }

    public void Awake()
    {
        _slectPropByIsAdFreeList.Clear();
        _slectPropIndxByAdFreeList.Clear();
        useAdFreePropData.Clear();
        this.isAllPropFreeByAd = false;

        // The same button object is passed for both of the controller's first two arguments.
        this.adBtnController = new AdBtnController(this.adWatchBtn.gameObject, this.adWatchBtn, AdBtnController.AD_ID_TYPE.STAGE_PROP);
        // Confirming the ad popup calls OnClickAdPopupSureAdBtn, which switches every usable slot
        // to free mode.
        this.adBtnController.setPopupSureCallback(this.OnClickAdPopupSureAdBtn);
        this.adBtnController.Refresh();
        // Polls the ad button once per second, starting now, and calls it by method name, so
        // renaming refreshAdWatchBtn silently stops the polling. OnDestroy cancels it.
        this.InvokeRepeating("refreshAdWatchBtn", 0f, 1f);
    }

    //选择进入关卡
    public void EnterLevelConfirm()
    {
        // Blocks repeated taps while the heart animation runs. RefashDate resets the flag on the
        // next open or resume.
        if (isEnteringLevel)
            return;
        float delayEnterLv = 1.4f;
        // Too little energy opens the heart shortage view and leaves the panel as it is, without
        // locking input.
        if (ModelInstance.Instance.user.energy < GetRequiredEnergy())
        {
            delayEnterLv = 0.5f;
            UIManager.OpenUI<NotEnoughView_UGUI>(new UIViewArgs.OpenNotEnoughViewArg() { notEnoughType = UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.heart });
            return;
        }
        isEnteringLevel = true;
        // The animation chain started here ends in EnterMap, which raises the start-level events.
        PlayHeartAnimation();
        if(_slectPropIndxList.Count > 0)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            AppsFlyer.trackRichEvent("af_use_prop_start", parameters);
        }
        this.InvokeEvent(new UIEventArgs.CheckEnergyDeduct());
        // Locks UI input for 1.4 seconds.
        BlockInput.Instance.LockUI(delayEnterLv);
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, volume: 0.26f);
    }

    private bool isEnteringLevel;

    /// <summary>
    /// Reads the level's configured energy cost and caps it when the current level index is below
    /// the user's maxWillClearLevelID. For example, a cost of 5 with replayRequiredEnergy 1 gives 1
    /// on such a level, and a cost of 0 stays 0.
    /// </summary>
    private int GetRequiredEnergy()
    {
        var levelList = ModelInstance.Instance.levelListService;
        var user = ModelInstance.Instance.user;
        var settings = ModelInstance.Instance.settings;

        var customLevel = ModelInstance.Instance.customLevelDic.GetItemByLevel(ModelInstance.Instance.levelListService.currentLevelIndex);
        int energy = customLevel.energy;
        // Reduce required energy
        if (energy > 0 && levelList.currentLevelIndex < user.maxWillClearLevelID)
        {
            energy = Mathf.Min(energy, settings.replayRequiredEnergy);
        }
        return energy;
    }

    //关闭界面，进入关卡
    void EnterMap()
    {
        // In the editor loader the start event is queued on the main thread and sent as
        // StartLevelArg. The normal path sends DelayStartLevelArg instead and also logs the funnel
        // step.
        if (EditorLoader.isActive)
        {
            Loom.QueueOnMainThreadForDefaultButton(() =>
            {
                var saveData = new GameDataEventArgs.SaveTemporaryPropData();
                // The event holds these same list objects, not copies, so a later Clear on the
                // fields empties what the event holds as well.
                saveData.useCurrencyPropData = useCurrencyPropData;
                saveData.noUseCurrencyPropData = noUseCurrencyPropData;
                saveData.useAdFreePropData = useAdFreePropData;
                this.InvokeEvent(saveData);

                var emitEvent = new UIEventArgs.StartLevelArg();
                emitEvent.currentLevelIndex = ModelInstance.Instance.levelListService.currentLevelIndex;
                emitEvent.itemIDs = _slectPropIndxList;
                emitEvent.adItemIDs = this._slectPropIndxByAdFreeList;
                this.InvokeEvent(emitEvent);
            }
            );
            return;
        }

        var saveData2 = new GameDataEventArgs.SaveTemporaryPropData();
        saveData2.useCurrencyPropData = useCurrencyPropData;
        saveData2.noUseCurrencyPropData = noUseCurrencyPropData;
        saveData2.useAdFreePropData = useAdFreePropData;
        this.InvokeEvent(saveData2);

        var emitEvent2 = new UIEventArgs.DelayStartLevelArg();
        emitEvent2.currentLevelIndex = ModelInstance.Instance.levelListService.currentLevelIndex;
        emitEvent2.itemIDs = _slectPropIndxList;
        emitEvent2.adItemIDs = this._slectPropIndxByAdFreeList;
        this.InvokeEvent(emitEvent2);

        FunnelTrack();
    }

    void FunnelTrack()
    {
        // Logs only when the player starts the furthest level they can currently play.
        if (ModelInstance.Instance.user.maxWillClearLevelID != ModelInstance.Instance.levelListService.currentLevelIndex) return;
        List<System.Object> args = new List<System.Object>();
        // Maps the highest cleared main level, 1 through 19, to a step code. For example, 3 sends
        // 32. Any other value sends nothing.
        switch (ModelInstance.Instance.user.GetMaxClearedMainLevel())
        {
            case 1:
                args.Add(21);
                break;
            case 2:
                args.Add(27);
                break;
            case 3:
                args.Add(32);
                break;
            case 4:
                args.Add(38);
                break;
            case 5:
                args.Add(40);
                break;
            case 6:
                args.Add(47);
                break;
            case 7:
                args.Add(51);
                break;
            case 8:
                args.Add(53);
                break;
            case 9:
                args.Add(57);
                break;
            case 10:
                args.Add(66);
                break;
            case 11:
                args.Add(71);
                break;
            case 12:
                args.Add(73);
                break;
            case 13:
                args.Add(76);
                break;
            case 14:
                args.Add(78);
                break;
            case 15:
                args.Add(80);
                break;
            case 16:
                args.Add(82);
                break;
            case 17:
                args.Add(90);
                break;
            case 18:
                args.Add(93);
                break;
            case 19:
                args.Add(95);
                break;
            default:
                return;
        }
        ModelInstance.Instance.pitayaService.SendLogInfo("funnel_track", args);
    }

    void FunnelTrackForReady()
    {
        List<System.Object> args = new List<System.Object>();
        // Logs a step only when the highest cleared main level is 2, 10 or 17; other values return
        // before sending.
        switch (ModelInstance.Instance.user.GetMaxClearedMainLevel())
        {
            case 2:
                args.Add(26);
                break;
            case 10:
                args.Add(63);
                break;
            case 17:
                args.Add(89);
                break;
            default:
                return;
        }
        ModelInstance.Instance.pitayaService.SendLogInfo("funnel_track", args);
    }

    public void CloseBt()
    {
        //音效：按钮
       
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, volume: 0.26f);
        // Only queues the close animation here; the data cleanup is done in SmallViewClose.
        Loom.QueueOnMainThreadForCloseButton(()=> { GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject); }
        );
       
    }

    //关闭界面
    public void SmallViewClose()
    {
        

        // 如果關掉準備畫面，把廣告道具次數返回
        if (isAllPropFreeByAd)
        {
            // Gives back the one ad use spent on the free prop, since the level was never started.
            AdBtnController.revert(AdBtnController.AD_ID_TYPE.STAGE_PROP, 1);
        }

        var saveData = new GameDataEventArgs.SaveTemporaryPropData();
        saveData.useCurrencyPropData = useCurrencyPropData;
        saveData.noUseCurrencyPropData = noUseCurrencyPropData;
        saveData.useAdFreePropData = useAdFreePropData;
        this.InvokeEvent(saveData);

        // This ReturnProp sets no propID, unlike the per-prop returns in removeAllSelectedProp and
        // SlectProp.
        this.InvokeEvent(new GameDataEventArgs.ReturnProp());

        // Cleared only after the save event has been raised with these lists.
        noUseCurrencyPropData.Clear();
        useCurrencyPropData.Clear();
        useAdFreePropData.Clear();

        UIManager.HideUI<MapLevelStartView_UGUI>();
    }

    //头像
    public void ChangeAvatar()
    {
        //音效：按钮
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, volume: 0.26f);
        calmefen.UIManager.OpenUI<AvatarView_UGUI>(new UIEventArgs.OpenAvartViewArg() { openType = UIEventArgs.OpenAvartViewArg.OpenType.LevelStart });
        TrackEvent();
    }

    void TrackEvent()
    {
        System.Collections.Generic.List<System.Object> args = new System.Collections.Generic.List<System.Object>();
        ModelInstance.Instance.pitayaService.SendLogInfo("avatar_change", args);
    }

    /// <summary>
    /// For each usable slot, this undoes a stock pick and raises a ReturnProp for a bought prop.
    /// The second loop then drops ad-granted picks too, without the deselection guard SlectProp
    /// applies. It ends with a full refresh, which also clears the ad-free list and the slot map.
    /// </summary>
    void removeAllSelectedProp()
    {
        foreach (int i in this._propDic.Keys)
        {
            this._slectPropIndxList.Remove(this._propDic[i]);
            propActiveList[i].SetActive(false);
            propDesc.text = calmefen.Base.Localization.GetText("ready_itemtitle");
            // Prop lists store the slot number plus one, so slot 0 is entry 1.
            this.noUseCurrencyPropData.Remove(i + 1);
            if (useCurrencyPropData.Contains(i + 1))
            {
                var emitEvent = new GameDataEventArgs.ReturnProp();
                emitEvent.propID = i + 1;
                this.InvokeEvent(emitEvent);
                useCurrencyPropData.Remove(i + 1);
            }
        }

        foreach (int i in this._propDic.Keys)
        {
            this._slectPropByIsAdFreeList.Remove(this._propDic[i]);
            propActiveList[i].SetActive(false);
            propDesc.text = calmefen.Base.Localization.GetText("ready_itemtitle");
        }

        // Uses the default argument, so the selection lists and _propDic are cleared and rebuilt.
        RefshLevelPropDate();
    }

    /// <summary>
    /// Remembers the last tapped slot, because the purchase-result handler ChangePropRefsh has no
    /// slot of its own and uses this one.
    /// </summary>
    int propIndex;
    //选择道具    
    public void SlectProp(int index_)
    {
        // index_ is the slot number, and the item config is looked up with index_+1. The sound
        // plays even when the tap is then ignored.
        ModelInstance.Instance.audioService.Play(AudioId.SelectProp, 0.1f);
        propIndex = index_;
        // A locked slot is ignored.
        if (propLockList[index_].activeInHierarchy)
        {
            Debug.Log("Not prop: "+index_);
            return;
        }
        var itemConfig = ModelInstance.Instance.itemConfig.GetItemByID(index_ + 1);

        var user = ModelInstance.Instance.user;
        if (!_propDic.ContainsKey(index_))
            return;

        // Tapping a selected slot deselects it, except when the prop came from the ad.
        if (this._slectPropIndxList.Contains(_propDic[index_]) || this._slectPropByIsAdFreeList.ContainsKey(_propDic[index_]))
        {
            if (this._slectPropByIsAdFreeList.ContainsKey(_propDic[index_]))
            {
                bool val = this._slectPropByIsAdFreeList[_propDic[index_]];
                if(val)
                {
                    print("此道具通过看广告获取，无法取消");
                    return;
                }
            }

            this._slectPropIndxList.Remove(_propDic[index_]);
            this._slectPropByIsAdFreeList.Remove(_propDic[index_]);
            propActiveList[index_].SetActive(false);
            propDesc.text = calmefen.Base.Localization.GetText("ready_itemtitle");
            // Forgets either kind of pick and, if the prop was bought here, raises a ReturnProp
            // for it.
            this.noUseCurrencyPropData.Remove(index_ + 1);
            if (useCurrencyPropData.Contains(index_ + 1))
            {
                var emitEvent = new GameDataEventArgs.ReturnProp();
                emitEvent.propID = index_ + 1;
                this.InvokeEvent(emitEvent);
                useCurrencyPropData.Remove(index_ + 1);
              
            }
            // Passes false so the other selections survive the redraw.
            RefshLevelPropDate(false);
        }
        else if(isAllPropFreeByAd)
        {
            // In ad mode, the pick replaces any earlier ad pick.
            this._slectPropIndxByAdFreeList.Clear();
            useAdFreePropData.Add(index_ + 1);
            this._slectPropIndxByAdFreeList.Add(_propDic[index_]);
            this._slectPropByIsAdFreeList.Add(_propDic[index_], true);
            propActiveList[index_].SetActive(true);
            propDesc.text = calmefen.Base.Localization.GetText(itemConfig.item_des_key);
            // Ends ad mode and hides the free price on every usable slot, then shows it again only
            // on the chosen one, so just one prop is free.
            this.ShowFreePrice(false);
            propList[index_].ShowFreePrice(true);
        }
        else if(_propNumDic[index_] <= 0)
        {
            // With none owned, this asks to buy one unit. ChangePropRefsh selects the slot once
            // the purchase refresh event arrives.
            var emitEvent_ = new GameDataEventArgs.LevelBuyPropArg();
            emitEvent_.propConfId = _propDic[index_];
            emitEvent_.propNum = 1;
            this.InvokeEvent(emitEvent_);
        }
        else
        {
            noUseCurrencyPropData.Add(index_ + 1);
            this._slectPropIndxList.Add(_propDic[index_]);
            this._slectPropByIsAdFreeList.Add(_propDic[index_], false);
            propActiveList[index_].SetActive(true);
            propDesc.text = calmefen.Base.Localization.GetText(itemConfig.item_des_key);
        }
    }

    private void ChangePropRefsh(object sender, BaseEventArg arg)
    {
        // Acts on the slot from the last SlectProp call. Dictionary.Add below throws if that item
        // is already selected; the buy path is reached only from an unselected slot.
        var itemConfig = ModelInstance.Instance.itemConfig.GetItemByID(propIndex + 1);

        useCurrencyPropData.Add(itemConfig.id);
        this._slectPropIndxList.Add(_propDic[propIndex]);
        this._slectPropByIsAdFreeList.Add(_propDic[propIndex], false);        
        propActiveList[propIndex].SetActive(true);
        propDesc.text = calmefen.Base.Localization.GetText(itemConfig.item_des_key);

        // Redraws only while the panel is active, and with false so existing picks are kept.
        if (this.gameObject.activeInHierarchy)
            RefshLevelPropDate(false);
    }

    private void CompleteChangeAvator(object sender, BaseEventArg arg)
    {
        RefshAvataDate();
    }

    void RefashDate(BaseEventArg arg)
    {
        // Re-arms EnterLevelConfirm for this visit.
        isEnteringLevel = false;
        RefshLevelDate(arg);
        RefshStarDate();
        RefshPassLevelCondition();
        RefreshHardLevel();
        RefshLevelPropDate();
        RefshAvataDate();
        anima.SetActive(false);
        anima_heart.SetActive(false);
        effect_heart.SetActive(false);
        start_light.SetActive(false);
    }

    int _level;
    void RefshLevelDate(BaseEventArg arg)
    {
        // The open or resume argument must be an OpenMapLevelSelectArgs, or this cast throws.
        var arg_ = (UIViewArgs.OpenMapLevelSelectArgs)arg;
        
        // A non-empty specialTitle wins over every level-type title.
        if (string.IsNullOrEmpty(arg_.specialTitle))
        {
            if (!EditorLoader.isActive && LevelType.IsTreasureLevel(arg_.level))
            {
                int est_id = ModelInstance.Instance.levelListService.currentTreasureUnlockLevelID;
                int cleared_level = TreasureConfig.GetClearedProgress(est_id);
                int current_progress = TreasureConfig.GetCurrentProgress(est_id);
                levelTx.text = Localization.GetTextFormat("treasure_prestart_title2", current_progress);
            }
            else
            {
                if (LevelType.IsEventLevel(arg_.level) && !EditorLoader.isActive)
                {
                    if (LevelType.IsSerialLevel(arg_.level))
                    {
                        try
                        {
                            var serialLevelConfig = SerialLevelConfig.GetSerialLevelInfo(SerialLevelConfig.GetSerialID(arg_.level));
                            int index = serialLevelConfig.levels.IndexOf(arg_.level);
                            // Shows the 1-based position in the series; the first level of a
                            // series shows 1.
                            levelTx.text = calmefen.Base.Localization.GetTextFormat("serial_title2", (index + 1).ToString());
                        }
                        catch(System.Exception)
                        {
                            Debug.LogError("Serial Level error");
                            // Logs, then rethrows the original exception, so the open fails.
                            throw;
                        }
                    }
                    else
                    {
                        var activityData = ModelInstance.Instance.activityConfigService.GetActivityByEventLevelID(arg_.level);
                        // Numbers event levels from the activity's start. For example, level 5003
                        // with a start of 5001 shows 3.
                        int level = arg_.level - activityData.startLevelID + 1;
                        levelTx.text = calmefen.Base.Localization.GetTextFormat("event_prestart_title", level.ToString());
                    }
                }
                else
                {
                    levelTx.text = calmefen.Base.Localization.GetTextFormat("stage_title", arg_.level);
                }
            }
        }
        else
        {
            levelTx.text = arg_.specialTitle;
        }
       
        this._level = arg_.level;
    }

    void RefshStarDate()
    {
        //LevelData user data
        var userLevelData = ModelInstance.Instance.user.GetLevelData(_level);
        // A level with no saved data shows zero stars.
        int star = userLevelData != null ? userLevelData.star : 0;
        for (int i = 0; i < starList.Count; ++i)
        {
            // With 2 stars and 3 slots, slots 0 and 1 are filled and slot 2 shows empty.
            var active = star > i;
            starList[i].SetActive(active);
            nostarList[i].SetActive(!active);
        }
    }

    void RefreshHardLevel()
    {
        //Custom Level
        if (ModelInstance.Instance.customLevelDic.GetItemByLevel(_level).hard_mark == 1)
        {
            normalLevelBg_1.SetActive(false);
            normalLevelBg_2.SetActive(false);
            hardLevelBg_1.SetActive(true);
            hardLevelBg_2.SetActive(true);
            hardLevelFlag.SetActive(true);
            
        }
        else
        {
            normalLevelBg_1.SetActive(true);
            normalLevelBg_2.SetActive(true);
            hardLevelBg_1.SetActive(false);
            hardLevelBg_2.SetActive(false);
            hardLevelFlag.SetActive(false);
        }
    }

    void RefshPassLevelCondition()
    {
        var conditions = LevelObjectiveSingleton.Instance.GetLevelInitObjectiveProgress();
        if (conditions == null || conditions.Count == 0)
        {
            // Logs and returns, so the target widget keeps whatever it showed before.
            calmefen.Log.Error("MapLevelStartView_UGUI==>RefshPassLevelCondition==>_Conditions is Null or Count is Zero");
            return;
        }
        levelCondition.SetShowTargetData(conditions);
    }

    /// <summary>
    /// With isInit_ true this clears every selection and the slot map before rebuilding. SlectProp
    /// and ChangePropRefsh pass false to keep the current picks.
    /// </summary>
    void RefshLevelPropDate(bool isInit_ =true)
    {
        if (isInit_)
        {
            this._slectPropIndxList.Clear();
            this._slectPropByIsAdFreeList.Clear();
            this._slectPropIndxByAdFreeList.Clear();
            this.useAdFreePropData.Clear();
            _propDic.Clear();
            propDesc.text = calmefen.Base.Localization.GetText("ready_itemtitle");
            this.ShowFreePrice(false);
        }

        for (int i = 0; i < propActiveList.Count; ++i)
        {
            // Lights a slot when its number plus one is among the selected ids or ad-picked keys.
            if (this._slectPropIndxList.Contains(i + 1) || this._slectPropByIsAdFreeList.ContainsKey(i+1))
                propActiveList[i].SetActive(true);
            else
                propActiveList[i].SetActive(false);
        }

        var levelSetting = ModelInstance.Instance.customLevelDic.GetItemByLevel(_level);
        List<StartItemDiscountInfo> startItems = levelSetting.GetStartItems();
        if (startItems == null)
        {
            startItems = new List<StartItemDiscountInfo>();
        }

        _propNumDic.Clear();
        int itemCount = 0;
        int itemNum = 0;

        // The sale state gates both the discount badge and free pricing for every slot.
        bool isSale = ModelInstance.Instance.activityConfigService.IsOpenedActivity(ActivityType.DiscountStartItem);
        
        for (int i = 0; i < propList.Count; ++i)
        {
            bool isDiscountShow = false;
            IItem itemCfg = null;
            // startItems is indexed by slot, so it needs an entry for each of the propList.Count
            // slots.
            if (startItems[i].canUse)
            {
                itemCfg = ModelInstance.Instance.itemConfig.GetItemByID(startItems[i].item_id);
                ++itemCount;
                itemNum = 0;
                itemNum = ModelInstance.Instance.user.GetItemNum(startItems[i].item_id);
                isDiscountShow = isSale && itemCfg.discountRate <1f;

                // Guarded, because a refresh with isInit_ false keeps the old map. _propNumDic is
                // cleared above, so a plain Add is used for it.
                if (!_propDic.ContainsKey(i))
                    _propDic.Add(i, startItems[i].item_id);
                _propNumDic.Add(i, itemNum);
                propList[i].icoObj.GetComponent<Image>().sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + startItems[i].itemBaseInfo.item_icon);

                propActivityFlagList[i].SetActive(isDiscountShow);
                propLockList[i].SetActive(false);
                propList[i].buttonItem.enabled = true;
                propList[i].ShowHideObjTx(true);

                // During the sale, a free item shows the free price and hides the discount badge.
                if (isSale && itemCfg.isFree)
                {
                    propList[i].ShowFreePrice(true);
                    propActivityFlagList[i].SetActive(false);
                }
                else
                {
                    // Owned props show their count and hide the price; unowned ones show a coin or
                    // ruby price.
                    if(itemNum > 0)
                    {
                        itemsPrice[i].textPrice.gameObject.SetActive(false);
                        rubyIcons[i].SetActive(false);
                        coinIcons[i].SetActive(false);
                        propList[i].SetInform(itemNum.ToString());
                        propList[i].informTx.text = itemNum.ToString() + calmefen.Base.Localization.GetText("itemout_num");
                        propList[i].ShowHideObjTx(true, true, true);
                    }
                    else
                    {
                        if(itemCfg.costtype == CostType.Coin)
                        {
                            coinIcons[i].SetActive(true);
                            rubyIcons[i].SetActive(false);
                        }
                        else
                        {
                            coinIcons[i].SetActive(false);
                            rubyIcons[i].SetActive(true);
                        }
                        itemsPrice[i].textPrice.gameObject.SetActive(true);
                        itemsPrice[i].textPrice.text = itemCfg.price.ToString();
                    }

                    if(isDiscountShow)
                    {
                        if(itemCfg != null && isDiscountShow)
                        {
                            // Shows the amount taken off. For example, a discountRate of 0.8 shows
                            // about 20%.
                            itemsPrice[i].textDiscountRate.text = ((1f - itemCfg.discountRate) * 100f)+ "%";
                        }
                    }
                }
            }
            else
            {
                coinIcons[i].SetActive(false);
                rubyIcons[i].SetActive(false);
                propLockList[i].SetActive(true);
                propList[i].ShowHideObjTx(false, false, true);
                propList[i].buttonItem.enabled = false;
                propActivityFlagList[i].SetActive(false);
                // Hides the whole price group of a locked slot, not just its text.
                itemsPrice[i].textPrice.transform.parent.gameObject.SetActive(false);
            }

        }

        // The description is shown only when at least one slot is usable.
        propDesc.gameObject.SetActive(itemCount > 0);
    }

    void RefshAvataDate()
    {
        int avatarID_ = ModelInstance.Instance.user.GetCurrentAvatar();
        string icoName = AvatarConfig.Instance.GetAvatar(avatarID_).icon;
        // Loads the avatar icon by name from the avatar icon folder.
        avartIco.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/Avatar/AvatarIcon/" + icoName);
        avatarName.text = Localization.GetTextFormat(AvatarConfig.Instance.GetAvatar(avatarID_).name);
    }

    void PlayHeartAnimation()
    {
        anima.SetActive(true);
        anima_heart.SetActive(true);
        MapScreenTopView_UGUI heartView = calmefen.UIManager.GetUIComponent<MapScreenTopView_UGUI>();
        // Starts the heart on the energy heart in the top bar at half scale, then grows it to 1.4
        // over 0.2 seconds before it moves.
        anima_heart.transform.position = heartView.GetHeartPosition();
        anima_heart.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        var anima_bg = anima_heart.GetComponent<Image>();
        anima_bg.color = new Color(255, 255, 255, 1f);
        var tweenScale = anima_heart.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.2f);
        tweenScale.OnComplete(() =>
        {
            PlayDoPath();
        });
    }

    void PlayDoPath() {
        Vector3[] des = new Vector3[2];
        // The first waypoint lies 1 unit left of and 3.5 units below the heart's world position,
        // which bends the curve toward the start button.
        des[0] = new Vector3(anima_heart.transform.position.x - 1, anima_heart.transform.position.y - 3.5f, 0);
        des[1] = start.position;

        var tweenPath = anima_heart.transform.DOPath(des, 0.75f, PathType.CatmullRom).SetEase(Ease.InQuad)
            .OnComplete(() =>
            {
                anima_heart.transform.localScale = new Vector3(1, 1, 1);
                var anima_bg = anima_heart.GetComponent<Image>();
                anima_bg.color = new Color(255, 255, 255, 0.5f);

                // After a 0.1 second queued delay, plays the start voice and begins both the heart
                // burst and the light flash.
                Loom.QueueOnMainThread(()=> { ModelInstance.Instance.audioService.PlayVoice(VoiceId.startLevel, 0.7f); PlayAlphaAndScale(); startLightAlpha(); }, 0.1f);
                
            });
    }

    void startLightAlpha()
    {
        Image st = start_light.GetComponent<Image>();
        // Starts the light at alpha 0.2, raises it to 0.4 over 0.3 seconds, then fades it to 0
        // over 0.4 seconds.
        st.color = new Color(255, 255, 255, 0.2f);
        start_light.SetActive(true);
        var tween = DOTween.ToAlpha(() => st.color,
                               x => st.color = x,
                               0.4f,
                               0.3f
        );
        tween.OnComplete(() => { DOTween.ToAlpha(() => st.color,
                               x => st.color = x,
                               0,
                               0.4f); });
    }

    void PlayAlphaAndScale()
    {
        anima_heart.SetActive(false);

        effect_heart.transform.localScale = new Vector3(1, 1, 1);
        Image eff_icon = effect_heart.GetComponent<Image>();
        eff_icon.color = new Color(255, 255, 255, 0.5f);
        effect_heart.SetActive(true);
        // The burst grows to three times its size while fading to transparent, both over one
        // second.
        effect_heart.transform.DOScale(new Vector3(3, 3, 0.9f), 1f);

        var tweenAlpha = DOTween.ToAlpha(() => eff_icon.color,
                                  x => eff_icon.color = x,
                                  0f,
                                  1);

        // The fade's completion is the end of the chain. It hides every animation object and
        // enters the level.
        tweenAlpha.OnComplete(() => {
            anima.SetActive(false);
            anima_heart.SetActive(false);
            effect_heart.SetActive(false);
            start_light.SetActive(false);
            EnterMap();
        });

    }

    /// <summary>
    /// 章看廣告獲得道具回調
    /// </summary>
    public void OnClickAdWatchBtn()
    {
        this.adBtnController.OnClickAdBtnCallback();
    }

    public void OnClickAdPopupSureAdBtn()
    {
        // Gives back bought props and clears all picks before free mode starts, so nothing is both
        // paid for and free.
        this.removeAllSelectedProp();

        this.noUseCurrencyPropData.Clear();
        this.useCurrencyPropData.Clear();
        this.useAdFreePropData.Clear();

        this.ShowFreePrice(true);
    }

    /// <summary>
    /// Sets the ad mode flag and toggles the free price on every usable slot. It reads the level's
    /// start items the same way RefshLevelPropDate does.
    /// </summary>
    public void ShowFreePrice(bool falg)
    {
        this.isAllPropFreeByAd = falg;

        var levelSetting =ModelInstance.Instance.customLevelDic.GetItemByLevel(_level);
        List<StartItemDiscountInfo> startItems = levelSetting.GetStartItems();
        if (startItems == null)
        {
            startItems = new List<StartItemDiscountInfo>();
        }
        for (int i = 0; i < propList.Count; ++i)
        {
            if (startItems[i].canUse)
            {
                propList[i].ShowFreePrice(falg);
            }
        }
    }

    void OnDestroy()
    {
        // Stops the polling started in Awake, which keeps the timer from calling into a destroyed
        // component.
        this.CancelInvoke("refreshAdWatchBtn");
    }

  
}
