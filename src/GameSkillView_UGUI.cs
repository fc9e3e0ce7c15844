/*
 * Drives the skill button, energy bar and in-level prop slots of a game screen, and keeps them in
 * step with gameplay through events. OnUIInit registers handlers on this GameObject, OnUIOpen and
 * OnUIResume rebuild the bar through InitDate, and OnDestroy removes every handler. Button clicks
 * raise request events and show a mask while a prop or skill waits. Completion events then hide
 * the mask, play sounds and reset the bar. The slot index is the shared key across propObjList,
 * lockObjList, propActivityFlagList, _propDic and _propNumDic, and _useProp with _curUseIndex
 * records what the mask is waiting on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Canvas = UnityEngine.Canvas;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Alsanor.Hex4;
using static Achievement;
using DG.Tweening;
using Spine;
using Spine.Unity;
using calmefen;
using calmefen.Base;

public class GameSkillView_UGUI : MonoBehaviour {

/// <summary>
/// Written only by RefshEnergStorage, and true only when the given percent is at least 1.
/// ReleaseEnergStorageSkill refuses to fire while it is false.
/// </summary>
public bool _isEnergStorageComplete { get; private set; }
public GameObject skillObj;
public SkeletonGraphic skillProggress;
public SkeletonGraphic skillBg;
public SkeletonGraphic skillReady;
public SkeletonGraphic skillCharge;
public GameObject skillShootItem;
public GameObject tutorialMask;
public RectTransform GMWinBtn;
public GameObject UseSkillMask;
public GameObject AutoBtObj;
public Image maskIcon;
public Text maskText;
public Button buttonGamePause;
public GameObject propPane;
public Image imageSkillChargeSpeedUpFlag;

//	****	道具栏
public List<ViewInnerDate.IcoTextDate> propObjList = new List<ViewInnerDate.IcoTextDate>();
/// <summary>
/// Parallel to propObjList. RefshePropDate indexes this list and propActivityFlagList with the same
/// i, so each must be at least as long as propObjList.
/// </summary>
public List<GameObject> lockObjList = new List<GameObject>();
public List<GameObject> propActivityFlagList = new List<GameObject>();
public List<UnityEngine.UI.Button> propButtons;

/// <summary>
/// Slot of the prop last sent for use, or -1 when none. CancelSkillBt range-checks it before
/// touching the slot label.
/// </summary>
private int _curUseIndex = -1;
/// <summary>
/// Slot index to item id. Like _propNumDic (slot to owned count at last refresh), it holds keys
/// only for usable slots, so other slots throw on lookup.
/// </summary>
private Dictionary<int, int> _propDic = new Dictionary<int, int>();
private Dictionary<int, int> _propNumDic = new Dictionary<int, int>();
/// <summary>
/// Tells UseAuto and CancelSkillBt whether the open mask belongs to a prop or to the skill. None
/// makes UseAuto send nothing.
/// </summary>
enum UseSkillProp{
	None,
	Prop,
	Skill
}
private UseSkillProp _useProp;
private GameObject _tutorialHandAnimationPrefab;
private bool _isGuidingUseSkill = false;
bool isTutorial;
/// <summary>
/// EnergStorage ignores charge updates below this level index. ShowOrHideSkillButton checks its own
/// literal 6.
/// </summary>
private int minLevel=6;
static Action cmp;
//----------- UI生命周期接口 --------------
public void OnUIInit(BaseEventArg arg) {
    // Repositions the panes before any handler is added, so layout is fixed once per init.
    ForIPhoneX();

    // Every handler is bound to this GameObject, which lets OnDestroy drop them all in one call.
    EventManagerExtensionsClass.AddEvent<GamingEventArgs.EnergyStorageArg>(gameObject, EnergStorage);
    EventManagerExtensionsClass.AddEvent<GamingEventArgs.RestartGameArg>(gameObject, CompleteTotalStarGame);
    EventManagerExtensionsClass.AddEvent<GamingEventArgs.InnerLevelCompleteUsePropArg>(gameObject, CompleteUseProp);
    EventManagerExtensionsClass.AddEvent<GamingEventArgs.RefshInnerPropArg>(gameObject, PropChangeRefsh);
    EventManagerExtensionsClass.AddEvent<GamingEventArgs.CompleteReleaseSkillArg>(gameObject, CompleteReleaseSkill);
    EventManagerExtensionsClass.AddEvent<GamingEventArgs.GameWinArg>(gameObject, OnGameWinCallBack);
    EventManagerExtensionsClass.AddEvent<TutorialEventArgs.ShowSkillCompleteChargingAnimationArg>(gameObject, OnShowSkillCompleteChargingAnimationArgCallBack);
    EventManagerExtensionsClass.AddEvent<TutorialEventArgs.ShowSkillHighlightArg>(gameObject, ShowTutorialHighlightArgCallBack);
    EventManagerExtensionsClass.AddEvent<TutorialEventArgs.DoTutorialStepArg>(gameObject, CheckCloseTutorialHand);
    EventManagerExtensionsClass.AddEvent<TutorialEventArgs.CompleteTutorialArg>(gameObject, RestorePauseButton);
    EventManagerExtensionsClass.AddEvent<GameDataEventArgs.BuyPropSuccess>(gameObject, BuySuccessAutoUseProp);
    EventManagerExtensionsClass.AddEvent<GamingEventArgs.SkillShootingAnimArg>(gameObject, SkillShootingAnim);
    EventManagerExtensionsClass.AddEvent<GamingEventArgs.ChargeSkillAnimationEnd>(gameObject,ChargeSkillAnimationEndCallBack);//充能动画播完
}

public void OnUIOpen(BaseEventArg arg) {
    InitDate();
}

public void OnUIHide(BaseEventArg arg) {}

public void OnUIResume(BaseEventArg arg) {
	InitDate();
}

public void OnUIClose(BaseEventArg arg) {
	// Frees the textures of the four Spine graphics when the view closes.
	Resources.UnloadAsset(skillProggress.mainTexture);
	Resources.UnloadAsset(skillBg.mainTexture);
	Resources.UnloadAsset(skillReady.mainTexture);
	Resources.UnloadAsset(skillCharge.mainTexture);
}

public void WillUIPopup(BaseEventArg arg) {
    // When another popup appears, a pending prop or skill is cancelled first. Otherwise the game
    // pauses, but only if no pause view is open and the pause button is still interactable, which
    // is not the case after a win or a tutorial step.
    if (UseSkillMask.activeInHierarchy) {
        CancelSkillBt();
    } else if(null == UIManager.GetUIComponent<GamePauseView_UGUI>(false) && buttonGamePause.interactable) {
        GamePause();
    }
}

private void ChargeSkillAnimationEndCallBack(System.Object sender, BaseEventArg arg){
	skillCharge.gameObject.SetActive(true);
	GlobalGameFunction.PlaySpineAnimationSafe(skillCharge,"skill_charge");
}

private void ShowOrHideSkillButton() {
	var user = ModelInstance.Instance.user;
    var levelList = ModelInstance.Instance.levelListService;
	// && binds tighter than ||, so an active editor loader always shows the button. In play, max
	// cleared level 5 with index 6 shows it, while index 5 hides it.
	if(user.GetMaxClearedMainLevel() >= 5 && levelList.currentLevelIndex >=6 ||EditorLoader.isActive){
		skillObj.SetActive(true);
	} else {
		skillObj.SetActive(false);
	}
}

public void GamePause() {
    // 如果接触任意道具购买界面正打开则直接关闭界面
    if (UIManager.GetUIComponent<GamePropBuyView_UGUI>(false) != null) {
        UIManager.CloseUI<GamePropBuyView_UGUI>();
    }
	ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
	// The pause event and the pause view are queued on the main thread, and the ready effect is
	// hidden first.
	Loom.QueueOnMainThreadForCloseButton(()=> {
		skillReady.gameObject.SetActive(false);
		EventManagerExtensionsClass.InvokeEvent(gameObject,new GamingEventArgs.GamePauseArg());
        UIManager.OpenUI<GamePauseView_UGUI>();
	});
}

//释放全部能量技能
public void ReleaseEnergStorageSkill() {
	// UI input is locked with 0.6f even when the release below is refused.
	BlockInput.Instance.LockUI(0.6f);
	// A release with an empty bar or an open mask does nothing, except move the tutorial on when a
	// tutorial step is active.
	if (!_isEnergStorageComplete || UseSkillMask.activeInHierarchy) {
		if( isTutorial){
		    GameMediator_UGUI.Instance.advanceTutorial.Dispatch();
		}
		return;
	}

	if (isTutorial) {
		// Board input comes back through a queued call with a 1f argument during the tutorial.
		Loom.QueueOnMainThread(() => {
			GameMediator_UGUI.Instance.boardView.acceptingInput = true;
		},1f);
	}

	var arg = new GamingEventArgs.ReleaseSkillArg();
	// The release event is raised before _useProp is set and before the confirm event below, so
	// listeners see release first and confirm second.
	EventManagerExtensionsClass.InvokeEvent(this,arg); //播放清除动画

	_useProp = UseSkillProp.Skill;
	var comfirmArg = new GamingEventArgs.ComfirmAutoReleaseSkillArg();
	//新手引导的
	if(isTutorial){
        // The first tutorial release clears both masks and tags the confirm with the
        // TouchSkillAndPop step. Resetting isTutorial keeps later releases on the normal path.
        UIManager.GetUIComponent<TutorialGameView_UGUI>(false).mask.SetActive(false);
        tutorialMask.SetActive(false);
        comfirmArg.index = (int)TutorialStepMask.TouchSkillAndPop;
		isTutorial = false;
	}
	EventManagerExtensionsClass.InvokeEvent(this,comfirmArg);
}

//使用道具
public void UseInLevelProp(int index_) {
	// Prop taps are ignored while a prop or skill mask is showing.
	if (UseSkillMask.activeInHierarchy) {
		return;
	}
	ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);

	_useProp = UseSkillProp.Prop;
	// With no stock, a buy view opens for one unit instead. A later purchase reaches
	// BuySuccessAutoUseProp, which enters use mode on its own.
	if (_propNumDic[index_] <= 0) {
        UIManager.OpenUI<GamePropBuyView_UGUI>(new GameDataEventArgs.LevelBuyPropArg {
            propConfId = _propDic[index_],
            propNum = 1
        });
	} else {
		ShowUseProSkillMask(true, _propDic[index_]);
        EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.InnerLevelUsePropArg {
            propId = _propDic[index_]
        });
		_curUseIndex = index_;
		// Clamping between 0 and the count itself leaves a non-negative count unchanged, so the
		// label is rewritten with the stored number.
		_propNumDic[index_] = Mathf.Clamp(_propNumDic[index_],0,_propNumDic[index_]);
		propObjList[index_].SetInform(_propNumDic[index_].ToString());
	}
}
 //常驻道具商券购买后自动切换为使用
public void BuySuccessAutoUseProp(object sender,BaseEventArg arg)
{	
	var levelItems = ModelInstance.Instance.customLevelDic.GetItemByLevel(ModelInstance.Instance.levelListService.currentLevelIndex).GetLevelItems();
	_useProp = UseSkillProp.Prop;
	GameDataEventArgs.BuyPropSuccess _item = arg as GameDataEventArgs.BuyPropSuccess;
	var item = _item.item;
	// The slot is the bought id minus the level's first item id. For example, a first id of 101
	// and a bought id of 103 gives slot 2.
	var pregresNum = item.id -levelItems[0].item_id; // 进度条位置计算
	ShowUseProSkillMask(true, _propDic[pregresNum]);

	EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.InnerLevelUsePropArg {
		propId = _propDic[pregresNum]
	});
	_curUseIndex = pregresNum;
	_propNumDic[pregresNum] = Mathf.Clamp(_propNumDic[pregresNum],0,_propNumDic[pregresNum]);
	propObjList[pregresNum].SetInform(_propNumDic[pregresNum].ToString());
}
//取消道具或技能释放
public void CancelSkillBt() {
	ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
	// The work is queued. The mask hides and the cancel event goes out even when _curUseIndex is
	// out of range, but then _useProp is left unchanged.
	Loom.QueueOnMainThreadForCloseButton(()=> {
		ShowUseProSkillMask(false);
		EventManagerExtensionsClass.InvokeEvent(this,new GamingEventArgs.InnerLevelCancelUsePropArg());
		if (_curUseIndex < 0 || _curUseIndex >= _propNumDic.Count) {
			return;
		}
		if (_useProp == UseSkillProp.Prop) {
			// Only a prop cancel rewrites its slot label with the stored count, after which the
			// mode falls back to Skill.
			propObjList[_curUseIndex].SetInform(_propNumDic[_curUseIndex].ToString());
		}
		_useProp = UseSkillProp.Skill;
	});
}

public void UseAuto() {
    ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
	// The confirm event follows the pending mode and the auto button always hides, so with None it
	// only hides.
	if (_useProp == UseSkillProp.Prop) {
		EventManagerExtensionsClass.InvokeEvent(this,new GamingEventArgs.InnterLevelComfirmAutoUsePropArg());
	} else if (_useProp == UseSkillProp.Skill) {
		EventManagerExtensionsClass.InvokeEvent(this,new GamingEventArgs.ComfirmAutoReleaseSkillArg());
	}
	AutoBtObj.SetActive(false);
}

public void WinGame() {
    ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
}

//----------------私有方法----------------
//刷新可使用的道具
void RefshePropDate() {
    // Both dictionaries are rebuilt from scratch on each refresh, which is why the Add below
    // cannot hit a duplicate key.
    _propDic.Clear();
    _propNumDic.Clear();
    var itemList = ModelInstance.Instance.customLevelDic.GetItemByLevel(ModelInstance.Instance.levelListService.currentLevelIndex).GetLevelItems();
    // A level with no item list is treated as empty, so every slot shows as locked.
    if (itemList == null) {
        itemList = new List<LevelItemDiscountInfo>();
    }
    int itemCount = itemList.Count;
    int itemNum = 0;
    bool discountflag = ModelInstance.Instance.activityConfigService.IsOpenedActivity(ActivityType.DiscountLevelItem);
    for (int i = 0; i < propObjList.Count; i++) {
        bool dis = false;
        // A slot is usable only if the level has an item at that index and the item can be used.
        // Every other slot is locked and its button disabled.
        if (i < itemCount && itemList[i].canUse) {
            var item = ModelInstance.Instance.itemConfig.GetItemByID(itemList[i].item_id);
            itemNum = ModelInstance.Instance.user.GetItemNum(itemList[i].item_id);
            // The discount flag needs the discount activity open and a rate below 1, so a 0.8 rate
            // shows it while 1.0 does not.
            if (discountflag && item.discountRate < 1f) {
                dis = true;
            }
            if (!_propDic.ContainsKey(i)) {
                _propDic.Add(i, itemList[i].item_id);
            }
            _propNumDic.Add(i, itemNum);
            propObjList[i].icoObj.GetComponent<Image>().sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + itemList[i].itemBaseInfo.item_icon);
            propObjList[i].SetInform(itemNum.ToString());
            // A zero count keeps the slot usable but hides the count badge, and tapping it then
            // opens the buy view.
            if (itemNum == 0) {
                propObjList[i].ShowHideObjTx(true, false);
                propObjList[i].informTx.transform.parent.gameObject.SetActive(false);
            } else {
                propObjList[i].ShowHideObjTx(true);
                propObjList[i].informTx.transform.parent.gameObject.SetActive(true);
            }
            lockObjList[i].SetActive(false);
            propObjList[i].buttonItem.enabled = true;
        } else {
            lockObjList[i].SetActive(true);
            propObjList[i].ShowHideObj(false);
            propObjList[i].buttonItem.enabled = false;
            propObjList[i].ShowHideObjTx(false, false);
            propObjList[i].informTx.transform.parent.gameObject.SetActive(false);
        }
        // Locked slots always clear the discount flag because dis stays false.
        propActivityFlagList[i].SetActive(dis);
    }
}
///
/// 获取检查是否完成，
/// 刷新能量存储条
///
private void EnergStorage(System.Object sender, BaseEventArg arg) {
	GamingEventArgs.EnergyStorageArg useArg = (GamingEventArgs.EnergyStorageArg)arg;
    // The percent is clamped to 0..1 before use, so an overshoot of 1.3 counts as 1 and marks the
    // bar complete.
    useArg.percent = Mathf.Clamp(useArg.percent,0f,1f);
	if(ModelInstance.Instance.levelListService.currentLevelIndex >=minLevel){
		RefshEnergStorage(useArg.percent);
	}
}
//重新开始游戏
private void CompleteTotalStarGame(System.Object sender, BaseEventArg arg) {
    InitDate();
}
//完成使用Prop
private void CompleteUseProp(System.Object sender, BaseEventArg arg) {
    var _arg = arg as GamingEventArgs.InnerLevelCompleteUsePropArg;
    if (_arg.isSuccess) {
        Log.Info("Use Prop Successful ! propID=" + _arg.propId);

        // Only the first slot holding the used id picks the sound. Slots 0 and 1 also play a voice
        // line, and slots above 3 reuse the first sound.
        if(_propDic.ContainsValue(_arg.propId)){
	        foreach (var item in _propDic)
	        {
	        	if(item.Value == _arg.propId){
	        		switch (item.Key)
			        {
			            case 0:
			                ModelInstance.Instance.audioService.Play(AudioId.GameUseProp1, 0.26f, true);
							ModelInstance.Instance.audioService.PlayVoice(VoiceId.item_1, 0.7f, true);
							break;
						case 1:
							ModelInstance.Instance.audioService.Play(AudioId.GameUseProp2, 0.26f, true);
                            ModelInstance.Instance.audioService.PlayVoice(VoiceId.item_2, 0.7f, true);
							break;
						case 2:
							ModelInstance.Instance.audioService.Play(AudioId.GameUseProp3, 0.26f, true);

							break;
						case 3:
							ModelInstance.Instance.audioService.Play(AudioId.GameUseProp4, 0.26f, true);
							break;
						default:
							ModelInstance.Instance.audioService.Play(AudioId.GameUseProp1, 0.26f, true);
							break;
			        }
			        break;
	        	}
	        }  
        }

        //增加成就数据
        EventManagerExtensionsClass.InvokeEvent(this,new GameDataEventArgs.AchievementDataRefresh(Achievement_Type.Achievement_Type_Use_Boost, 1,false));// 成就统计
        EventManagerExtensionsClass.InvokeEvent(this,new GameDataEventArgs.AchievementSaveArg());
    }
    // The mask is hidden whether or not the use succeeded.
    ShowUseProSkillMask(false);
}
//刷新道具
private void PropChangeRefsh(System.Object sender, BaseEventArg arg) {
    // Refreshes arriving while the view is inactive are dropped. InitDate rebuilds the slots on
    // the next open or resume.
    if(gameObject.activeInHierarchy) {
        RefshePropDate();
    }
}

private void CompleteReleaseSkill(System.Object sender, BaseEventArg arg) {
    var _arg = arg as GamingEventArgs.CompleteReleaseSkillArg;
    if (_arg.isSuccess) {
		// After a successful release, "putout" plays and "wait" is queued on track 1 with 1.2f.
		// The bar then returns to 0, which clears the complete flag and hides the ready effect.
		skillBg.AnimationState.ClearTracks();
		GlobalGameFunction.PlaySpineAnimationSafe(skillBg,"putout",false);
		skillBg.AnimationState.AddAnimation(1,"wait",true,1.2f);
		RefshEnergStorage(0f);
    }
    ShowUseProSkillMask(false);
    // The mask and the guiding flag are cleared even on failure.
    _isGuidingUseSkill = false;
}
private void SkillShootingAnim(System.Object sender, BaseEventArg arg) {
	GamingEventArgs.SkillShootingAnimArg g_arg = arg as GamingEventArgs.SkillShootingAnimArg;
	// The effect flies from the bar's origin toward the target's world position. That position
	// goes through the game camera to the screen and then through the UI camera back to world
	// space. Without either camera, nothing happens.
	Camera uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
	Camera gameCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("Default"));
	if (uiCamera != null && gameCamera != null) {
		skillShootItem.SetActive(true);
		skillShootItem.transform.localPosition = Vector3.zero;
		//计算 位置坐标
		Vector3 screenPos = gameCamera.WorldToScreenPoint(g_arg.targetWorldPos);
		Vector3 uiPos = uiCamera.ScreenToWorldPoint(screenPos);
		//执行 飞行动画
		skillShootItem.transform.DOMove(uiPos,0.6f).onComplete = ()=>{
    		skillShootItem.SetActive (false);
		}; 
	}
}
///
/// 通关游戏开始，禁用暂停、能量释放和道具按钮
///
private void OnGameWinCallBack(System.Object sender, BaseEventArg arg) {
    // After a win, pause, skill and every prop button stop responding, until InitDate re-enables
    // only the pause button.
    buttonGamePause.interactable = false;
	skillObj.GetComponent<Button>().interactable = false;
	skillReady.gameObject.SetActive(false);

	for(int i = propObjList.Count - 1; i>=0;i--) 
	{
        propObjList[i].buttonItem.interactable = false;
	}
}
//--------------------新手引导启动----------------------
/// <summary>
/// Shows the tutorial highlight arg call back.
/// 点击 技能释放按钮
/// </summary>
/// <param name="sender">Sender.</param>
/// <param name="arg">Argument.</param>
private void ShowTutorialHighlightArgCallBack(System.Object sender, BaseEventArg arg)
{
	isTutorial = true;
	// An overriding Canvas with sorting order 2 draws the skill button above the tutorial mask.
	// The added GraphicRaycaster keeps it clickable on that canvas.
	var canvas = skillObj.GetComponent<Canvas>();
	if (canvas == null)
	{
		canvas = skillObj.AddComponent<Canvas> ();
		skillObj.AddComponent<GraphicRaycaster>();
	}
	else
	{
		canvas = skillObj.GetComponent<Canvas>();
	}
	canvas.overrideSorting = true;
	canvas.sortingOrder = 2;
	canvas.sortingLayerID = 2;
}
/// <summary>
/// Touchs to continue tutorial.
/// </summary>
private void TouchToContinueTutorial()
{
    // Sends the shared tutorial-advance signal, the same one a refused release uses.
    GameMediator_UGUI.Instance.advanceTutorial.Dispatch();
}

/// <summary>
/// 引导：释放技能后 启动这个
/// 生成提供动画物体
/// </summary>
/// <param name="sender">Sender.</param>
/// <param name="arg">Argument.</param>
private void OnShowSkillCompleteChargingAnimationArgCallBack(System.Object sender, BaseEventArg arg)
{
	isTutorial = true;
	// Board input stays off until CheckCloseTutorialHand runs. A hand prefab is then spawned under
	// skillObj at its centre, showing hand_2 only.
	GameMediator_UGUI.Instance.boardView.acceptingInput = false;
	GameObject handObj = ResourcesEx.LoadResourcesOrLocal<GameObject>("Kikirara/Prefabs/TutorialHand");
	_tutorialHandAnimationPrefab = UnityEngine.Object.Instantiate(handObj);
	UnityHelper.ChangeParentLocalPosition(_tutorialHandAnimationPrefab, skillObj);

	var handView = _tutorialHandAnimationPrefab.GetComponent <TutorialHandView_UGUI>();
	handView.hand_1.SetActive(false);
	handView.hand_2.SetActive(true);

	var r = _tutorialHandAnimationPrefab.GetComponent<RectTransform>();
	r.anchoredPosition = Vector2.zero;


	var canvas = skillObj.GetComponent<Canvas>();
	if (canvas == null)
	{
		canvas = skillObj.AddComponent<Canvas> ();
		skillObj.AddComponent<GraphicRaycaster>();
	}
	else
	{
		canvas = skillObj.GetComponent<Canvas>();
	}

	canvas.overrideSorting = true;
	canvas.sortingOrder = 2;
	canvas.sortingLayerID = 2;

	_isGuidingUseSkill = true;
}
/// <summary>
/// Checks the close tutorial hand.
/// 关闭手
/// </summary>
/// <param name="sender">Sender.</param>
/// <param name="arg">Argument.</param>
private void CheckCloseTutorialHand(System.Object sender, BaseEventArg arg) {
	// The pause button stays disabled here, while board input, the button's sorting and the
	// tutorial mask are all restored.
	buttonGamePause.interactable = false;
	GameMediator_UGUI.Instance.boardView.acceptingInput = true;

	//恢复图层
	if(skillObj.GetComponent<Canvas>() != null) {
		skillObj.GetComponent<Canvas>().overrideSorting = false;
	}

	if(tutorialMask.GetComponent<Button>() != null) {
		tutorialMask.GetComponent<Button>().enabled = false;
	}
	tutorialMask.SetActive(false);
	// The reference is nulled after destruction, so repeated tutorial steps skip this part.
	if( null != _tutorialHandAnimationPrefab){
		GameObject.Destroy(_tutorialHandAnimationPrefab.gameObject);
		_tutorialHandAnimationPrefab = null;
	}
}

private void RestorePauseButton(System.Object sender, BaseEventArg arg) {
}

 public void RefshEnergStorage(float percent = 0f) { 
	// Full means at least 1 before clamping. The bar's Y is percent*100-100, so 0 gives -100, 0.5
	// gives -50 and 1 gives 0, tweened over 0.3f.
	_isEnergStorageComplete = percent >= 1f;
	skillProggress.transform.DOLocalMoveY(Mathf.Clamp01(percent) * 100f - 100f, 0.3f);
	skillReady.gameObject.SetActive(_isEnergStorageComplete);
} 

//显示界面蒙板
private void ShowUseProSkillMask(bool isActive_, int propID = 0) {
    UseSkillMask.SetActive(isActive_);
    // A propID of -1 always hides the auto button. A real id shows its icon and text and allows
    // auto only when the item can auto-use. The default of 0 makes the auto button follow the
    // mask.
    if (propID == -1) {
        AutoBtObj.SetActive(false);
    } else if (propID != 0) {
        var item = ModelInstance.Instance.itemConfig.GetItemByID(propID);
        maskIcon.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + item.item_icon);
        maskText.text = Localization.GetText(item.detail, string.Empty);
        AutoBtObj.SetActive(isActive_ && item.canAutoUse);
    } else {
        AutoBtObj.SetActive(isActive_);
    }
}

private void ForIPhoneX() {
    // Multiplying by 1f makes the ratio a float division. A 1024x768 screen gives 0.75, which
    // moves both panes, while tall screens keep the default layout.
    if (1f * Screen.height / Screen.width <= 1.4f) {
        propPane.GetComponent<RectTransform>().anchoredPosition = new Vector3(-115f, -6f);
        skillObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(-400f, 99f);
    }
}

private void InitDate() {
    // Each open, resume or restart re-enables pause, rebuilds the slots and resets the bar to
    // empty. The charge speed-up flag is shown only while that activity is open.
    buttonGamePause.interactable = true;
	ShowOrHideSkillButton();
	ShowUseProSkillMask(false);
    RefshePropDate();
	RefshEnergStorage();	
    GlobalGameFunction.PlaySpineAnimationSafe(skillBg, "wait", true);
    skillShootItem.SetActive(false);
	GMWinBtn.gameObject.SetActive(false);
	imageSkillChargeSpeedUpFlag.gameObject.SetActive(ModelInstance.Instance.activityConfigService.IsOpenedActivity(ActivityType.SkillChargeSpeedUp));
}

private void OnDestroy() {
    // Removes every handler added in OnUIInit, so no event reaches a destroyed view.
    EventManagerExtensionsClass.RemoveAllEvent(this.gameObject);
}

}
