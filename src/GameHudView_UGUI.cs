/*
 * Drives the in-game HUD: moves, the score bar with stars, level objective counters, combo
 * effects, the score buff, the tutorial hand and the player's avatar animation. OnUIInit
 * subscribes gameplay, tutorial and UI events on this GameObject, and OnDestroy removes them all.
 * The UI manager's open and resume calls rebuild the view from the current level through
 * RefreshView, and close destroys the avatar. Level data is read from
 * ModelInstance.Instance.levelListService.level. Score events later write into the objective Text
 * list built in MakeTagetIcoText, by index. Objective setup ends by opening the level target view
 * one frame later.
 */
using UnityEngine;
using Canvas = UnityEngine.Canvas;
using System.Collections;
using calmefen.Base;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using calmefen;
using Alsanor.Hex4;
public class GameHudView_UGUI : MonoBehaviour{
    public calmefen.NumberLoopScrollAction scoreTx;
	public Text stepTx;
	public Image slider;
    public Image imageEventMoveUpFlag;
	public GameObject[] stars;

    public Transform avatarAnimaTr;
    
    public LevelConditions levelConditions;
    /// <summary>
    /// Filled by MakeTagetIcoText in the same order as the levelConditions targets.
    /// RefshPassLevelTaget writes counts into it by index, so its length must cover
    /// conditionTotalList.
    /// </summary>
    private List<Text> conditionTxList = new List<Text>();

    /// <summary>
    /// The star bar spans local x from X_MIN to X_MIN + SLIDER_WIDTH, that is -145 to 145, and star
    /// markers are placed along it by threshold ratio.
    /// </summary>
    const int SLIDER_WIDTH = 290;
	const int X_MIN = -145;

    public GameObject stepOj;

    public GameObject comboText;
    public GameObject comboCount;
    public GameObject comboStarPos;
    public GameObject comboCountPos;
    public GameObject randingBoardText;
    public GameObject correctAmountTips;
    public Text correctAmountTipsText;

    public GameObject hudButton;
    public GameObject topUI;
    private GameObject _tutorialHandAnimationPrefab;
    private bool isTutorial = false;
    
    public GameObject spineFlyBird;
    public Transform flyBirdFinishPoint;
    public Transform movesView;
    public Transform scoreView;
    public Text scoreBuff;

    Camera _cameraUI;
    Camera _cameraGame;
    Vector3 _vec3FlyBirSourcePosition = Vector3.zero;
    
    /// <summary>
    /// Holds the last animation played on the avatar. It starts as normal, so a request for normal
    /// is skipped until another name has been played.
    /// </summary>
    private string avatarAnimationName = "normal";
    private Spine.Unity.SkeletonGraphic skeletonGraphic;
    
    /// <summary>
    /// Returns the live list, not a copy; it is cleared and refilled each time the objectives are
    /// rebuilt.
    /// </summary>
    public List<Text> GetConditionTxList()
    {
        return conditionTxList;
    }
    public void OnUIInit(BaseEventArg arg)
    {
        // Handlers are tied to this GameObject so that OnDestroy can remove them all in one call.
        EventManagerExtensionsClass.AddEvent<GamingEventArgs.UpdateAvatarAnimationEventArg>(this.gameObject, RefshAnimation);

        EventManagerExtensionsClass.AddEvent<GamingEventArgs.UpdateObjectiveAndScoreEventArg>(this.gameObject, RefshPassLevelTaget);
        EventManagerExtensionsClass.AddEvent<GamingEventArgs.UpdateMovesEventArg>(this.gameObject, UpdateMoves);
        EventManagerExtensionsClass.AddEvent<GamingEventArgs.PlayCombosAnim>(this.gameObject, PlayComboAnim);
        EventManagerExtensionsClass.AddEvent<TutorialEventArgs.ShowHudHighlightArg>(this.gameObject, ShowHudHighlightTutorial);
        EventManagerExtensionsClass.AddEvent<TutorialEventArgs.DoTutorialStepArg>(this.gameObject, CheckCloseTutorialHand);
        EventManagerExtensionsClass.AddEvent<UIEventArgs.SetScoreBuffArg>(this.gameObject, OnSetScoreBuffArg);
        EventManagerExtensionsClass.AddEvent<GamingEventArgs.RandBoardIndexArg>(this.gameObject, RandBoardIndex);
        EventManagerExtensionsClass.AddEvent<GamingEventArgs.ComboCorrectAmountTipsArg>(this.gameObject, CorrectAmountTips);

	}
    public void OnUIOpen(BaseEventArg arg)
	{
        // Layout is adjusted only on open; resume just refreshes the data.
        ForIPhoneX();
        RefreshView();
    }
	public void OnUIHide(BaseEventArg arg)
	{

	}
	public void OnUIResume(BaseEventArg arg)
	{
		RefreshView();
	}
	public void OnUIClose(BaseEventArg arg)
	{
        CleanAvatarAnimation();
	}
    void ForIPhoneX()
    {
        // This is integer division, so the ratio reaches 2 only when height is at least twice the
        // width. For example, 1080x2400 gives 2 and takes this branch with topUI at 1100.
        // 1080x2100 gives 1 and falls to the float check, where 1.94 puts topUI at 1060.
        if (Screen.height / Screen.width >= 2)
        {
            if (Screen.height > 2500) {
                topUI.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 1150,0);
            } else {
                topUI.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 1100,0);
            }
            comboCountPos.GetComponent<RectTransform>().anchoredPosition = new Vector3(-30, 130,0);
        } else if (Screen.width >= 1080 && Screen.height / (Screen.width*1.0f) >= 1.9f) {
            topUI.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 1060,0);
        }
        // Checked independently of the branches above: squat screens such as 1536x2048, with a
        // ratio of 1.33, move the moves counter.
        if (Screen.height * 1.0f / Screen.width <= 1.4f) {
            stepOj.GetComponent<RectTransform>().anchoredPosition = new Vector3(-657, 267,0);
        }
    }
    void ShowHudHighlightTutorial(object sender, BaseEventArg arg)
    {
        isTutorial = true;
        // Each call instantiates a new hand, and the reference kept here is the one
        // CheckCloseTutorialHand destroys.
        var prefab = ResourcesEx.LoadResourcesOrLocal<GameObject>("Kikirara/Prefabs/TutorialHand");
        _tutorialHandAnimationPrefab = GameObject.Instantiate(prefab);
        UnityHelper.ChangeParentLocalPosition(_tutorialHandAnimationPrefab, topUI);
        RectTransform tutorialHandRT = _tutorialHandAnimationPrefab.GetComponent<RectTransform>();

        tutorialHandRT.anchoredPosition = new Vector2(180, -130);
        // A 180 degree turn about Y mirrors the hand horizontally.
        tutorialHandRT.localRotation = Quaternion.Euler(0, 180, 0);

        Canvas _cp;
        // The Canvas and raycaster are added only once; later calls reuse the Canvas and just
        // raise its sorting again. The button is added whenever it is missing.
        if (hudButton.GetComponent<Canvas>() == null)
        {
            _cp = hudButton.AddComponent<Canvas>();
            hudButton.AddComponent<GraphicRaycaster>();
        }
        else
        {
            _cp = hudButton.GetComponent<Canvas>();
        }
        if (hudButton.GetComponent<Button>() == null)
        {
            var _button = hudButton.AddComponent<Button>();
            // The click advances the tutorial once, then removes its listeners and the Button
            // component itself, so a later highlight call adds a fresh Button.
            _button.onClick.AddListener(() =>
            {
                GameMediator_UGUI.Instance.advanceTutorial.Dispatch();
                hudButton.GetComponent<Button>().onClick.RemoveAllListeners();
                GameObject.Destroy(hudButton.GetComponent<Button>());
            });
        }
        // Overriding sorting lifts hudButton above the rest of its canvas while it is highlighted.
        // CheckCloseTutorialHand turns the override off but leaves the Canvas in place.
        _cp.overrideSorting = true;
        _cp.sortingOrder = 2;
        _cp.sortingLayerID = 2;

    }

    void CheckCloseTutorialHand(object sender, BaseEventArg arg)
    {
        // Only sorting is reset here; the Canvas, the raycaster and any unclicked Button stay on
        // hudButton.
        if (hudButton.GetComponent<Canvas>() != null)
        {
            hudButton.GetComponent<Canvas>().overrideSorting = false;
        }
        if (null != _tutorialHandAnimationPrefab)
        {
			GameObject.Destroy(_tutorialHandAnimationPrefab.gameObject);
            _tutorialHandAnimationPrefab = null;
        }
    }
    public void PlayFlyBirdAnimation(float duration)
    {
        spineFlyBird.gameObject.SetActive(true);
        // The start position is saved so the completion callback can put the bird back for the
        // next flight.
        _vec3FlyBirSourcePosition = spineFlyBird.transform.localPosition;
        // The target is the world position of flyBirdFinishPoint, read at call time.
        MoveTo action = spineFlyBird.MoveTo(flyBirdFinishPoint.position, duration, true);
        action.onCompleteFunc += delegate (ActionS completedAction) {
            spineFlyBird.gameObject.SetActive(false);
            spineFlyBird.transform.localPosition = _vec3FlyBirSourcePosition;
        };
    }
    public Vector3 GetFlyBirdWorldPosition()
    {
        // Cameras are looked up on first use and then cached; the UI camera is found by its
        // UICamera tag.
        if (null == _cameraUI)
        {
            _cameraUI = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        }
        if (null == _cameraGame)
        {
            _cameraGame = Camera.main;
        }
        // Converts through screen space, projecting the bird's point as seen by the UI camera into
        // the game camera's world. The screen point's z, its depth from the UI camera, is reused
        // as the distance from the game camera.
        Vector3 currentPosUI = _cameraUI.WorldToScreenPoint(spineFlyBird.transform.position);
        Vector3 toWorldPosGame = _cameraGame.ScreenToWorldPoint(currentPosUI);

        return toWorldPosGame;
    }
        /// <summary>
        /// 更新剩余步数
        /// </summary>
    void UpdateMoves(object sender, BaseEventArg arg )
    {
        // This is a direct cast, so any other argument type throws.
        GamingEventArgs.UpdateMovesEventArg moveArg = (GamingEventArgs.UpdateMovesEventArg)arg;
        stepTx.text = moveArg.leftMoves.ToString();
    }

    void PlayComboAnim(object sender, BaseEventArg arg )
    {
        GamingEventArgs.PlayCombosAnim _comboArg = (GamingEventArgs.PlayCombosAnim)arg;
        // Zero or negative combo counts do nothing.
        if (_comboArg.comboNum <= 0)
        {
            return;
        }

        if (!_comboArg.isLastCombo)
        {
            // Turning the object off and on in one call re-runs its enable handlers, which
            // restarts the count display for each combo step.
            comboCount.SetActive(false);
            comboCount.SetActive(true);
            GlobalUtility.BeginProfilerSample("Combo animation");
            comboCount.transform.Find("Count").GetComponent<Text>().text = _comboArg.comboNum.ToString();
            // Each step spawns a pooled star effect under comboStarPos with a random vertical
            // offset and tilt, then hands it back to the pool through Despawn.
            var target = GameObjectAndAssetBundleManager.Instance.Spawn("stage_combo", "stage_combo");
            target.transform.SetParent(comboStarPos.transform);
            target.transform.localPosition = new Vector3(0, UnityEngine.Random.Range(-50, 50), 0);
            target.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, -20));
            target.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            target.gameObject.SetActive(true);
            Spine.Unity.SkeletonGraphic skeletonGraphic = target.GetComponent<Spine.Unity.SkeletonGraphic>();
            GlobalGameFunction.PlaySpineAnimationSafe(skeletonGraphic, "combo1", false);
            GameObjectAndAssetBundleManager.Instance.Despawn(target.transform, 4);

            GlobalUtility.EndProfilerSample("Combo animation");
        }
        else
        {
            // On the last combo, a rating text plays only from 3 combos up: 3 to 5 gives Cool, 6
            // to 8 gives Good, and 9 or more gives Amazing, so a chain of 7 shows Good combo!.
            if (_comboArg.comboNum >= 3)
            {
                Text _comText = comboText.GetComponentInChildren<Text>();
                if (_comboArg.comboNum <= 5)
                {
                    _comText.text = "Cool combo!";
                }
                else if (_comboArg.comboNum <= 8)
                {
                    _comText.text = "Good combo!";
                }
                else
                {
                    _comText.text = "Amazing combo!";
                }
                comboText.GetComponent<Animation>().Play("Combo_Text");
            }
        }
    }

    void RandBoardIndex(object sender, BaseEventArg arg) {
        GamingEventArgs.RandBoardIndexArg _arg = arg as GamingEventArgs.RandBoardIndexArg;
        // Visible exactly while the argument's isRanding flag is set.
        randingBoardText.SetActive(_arg.isRanding);
    }

    void CorrectAmountTips(object sender, BaseEventArg arg)
    {
        GamingEventArgs.ComboCorrectAmountTipsArg _arg = arg as GamingEventArgs.ComboCorrectAmountTipsArg;
        // Stays visible until InitDate hides it on the next open or resume.
        correctAmountTips.SetActive(true);
        correctAmountTipsText.text = _arg.hintMessage;
    }
    /// <summary>
    /// 初始化 avatar 动画
    /// </summary>
    private void InitAvatarAnimation()
	{
		// The prefab path is built from the current avatar's animtorName.
		int avatarIndex = ModelInstance.Instance.user.GetCurrentAvatar();
		IAvatar avatar = AvatarConfig.Instance.GetAvatar(avatarIndex);
		GameObject LeadingRolePrefab = ResourcesEx.LoadResourcesOrLocal<GameObject>("Kikirara/Avatar/AvatarPrefable/"+avatar.animtorName);
		GameObject _spineInstance = GameObject.Instantiate(LeadingRolePrefab);
		var rt = _spineInstance.GetComponent<RectTransform> ();
		rt.SetParent (avatarAnimaTr);
		rt.localPosition = Vector3.zero;
		rt.localScale = Vector3.one;
		_spineInstance.SetActive (true);
		// Only the root's layer is changed, to match avatarAnimaTr.
		_spineInstance.layer = avatarAnimaTr.gameObject.layer;
		skeletonGraphic = _spineInstance.GetComponent<Spine.Unity.SkeletonGraphic> ();
	}
    /// <summary>
    /// 销毁 avatar 动画
    /// </summary>
    private void CleanAvatarAnimation()
	{
		if (null != skeletonGraphic) {
			// This destroys the avatar GameObject created in InitAvatarAnimation.
			Destroy (skeletonGraphic.gameObject);
			skeletonGraphic = null;
		}
	}
    /// <summary>
    /// 刷新 avatar 动画 
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="arg">Argument.</param>
    private void RefshAnimation (object sender, BaseEventArg arg)
	{
        GamingEventArgs.UpdateAvatarAnimationEventArg animationArg = (GamingEventArgs.UpdateAvatarAnimationEventArg)arg;
        // Repeated requests for the animation already playing are dropped. The name is recorded
        // only when an avatar exists, so a request made with no avatar is not remembered.
        if (animationArg.animationName == avatarAnimationName)
        {
            return;
        }
        if (null != skeletonGraphic)
        {
            GlobalGameFunction.PlaySpineAnimationSafe(skeletonGraphic, animationArg.animationName, animationArg.isLoop);
            avatarAnimationName = animationArg.animationName;
        }
	}
    /// <summary>
    /// 刷新关卡目标分数信息
    /// </summary>
	void RefshPassLevelTaget(object sender, BaseEventArg arg )
    {
		GamingEventArgs.UpdateObjectiveAndScoreEventArg _scoreArg = (GamingEventArgs.UpdateObjectiveAndScoreEventArg)arg;
		// scoreTx's text is set directly to the new score.
		scoreTx.text = _scoreArg.score.ToString();
		GamingEventArgs.UpdateObjectiveAndScoreEventArg tempScoreArg = (GamingEventArgs.UpdateObjectiveAndScoreEventArg)arg;
		// Index of the top threshold. With fewer than two thresholds, the bar and stars are left
		// unchanged.
		int starSourceArrCount = ModelInstance.Instance.levelListService.level.starThresholds.Count - 1;
		if (starSourceArrCount > 0) {
			// The bar fills relative to the top threshold: thresholds 1000, 2000 and 3000 with a
			// score of 1500 give 0.5, with only the first star active.
			slider.fillAmount = (tempScoreArg.score * 1f) / (ModelInstance.Instance.levelListService.level.starThresholds[starSourceArrCount]);
			// Iterates by threshold count, so stars needs at least as many entries as the level
			// has thresholds.
			for (int iStar = 0; iStar < ModelInstance.Instance.levelListService.level.starThresholds.Count; iStar++) {
				stars [iStar].transform.Find ("notActive").gameObject.SetActive ((tempScoreArg.score < ModelInstance.Instance.levelListService.level.starThresholds [iStar]));
				stars [iStar].transform.Find ("active").gameObject.SetActive ((tempScoreArg.score >= ModelInstance.Instance.levelListService.level.starThresholds [iStar]));
			}
		}

		// Counts are remaining amounts matched to conditionTxList by index. At zero or below the
		// Clear mark is shown, and it is hidden again only when the objectives are rebuilt.
		for (int i = 0;i < _scoreArg.conditionTotalList.Count; i++) {
			int numb = _scoreArg.conditionTotalList [i];
			conditionTxList [i].text = numb.ToString ();
			if (numb <= 0) {
				var _tem = conditionTxList [i].transform.Find ("Clear").GetComponent<Image> ();
				_tem.gameObject.SetActive (true);
			}
		}
	}
    /// <summary>
    /// 设置积分倍数效果
    /// </summary>
    void OnSetScoreBuffArg(object sender, BaseEventArg arg) {
        scoreBuff.gameObject.SetActive(true);
        UIEventArgs.SetScoreBuffArg _buffArg = arg as UIEventArgs.SetScoreBuffArg;
        // scoreUp is shown as a percentage; for example, 25 becomes +25%.
        scoreBuff.text = "+" + _buffArg.scoreUp + "%";
    }
    /// <summary>
    /// 刷新
    /// </summary>
	void RefreshView()
	{
		// Data is reset before the avatar is rebuilt, and InitDate also rebuilds the objectives
		// and schedules the target view.
		InitDate();
		// Every open or resume replaces the avatar under avatarAnimaTr with a new one.
		CleanAvatarAnimation ();
		InitAvatarAnimation ();
	}
    /// <summary>
    /// 初始化数据
    /// </summary>
	void InitDate()
	{
		// Moves start at the level's maxMoves, every star goes back to inactive and the bar
		// empties.
		stepTx.text = (ModelInstance.Instance.levelListService.level.maxMoves).ToString();
		scoreTx.text = "0";
		slider.fillAmount = 0;
		for(int i = 0;i< stars.Length;i++)
		{
			stars[i].transform.Find("notActive").gameObject.SetActive(true);
			stars[i].transform.Find("active").gameObject.SetActive(false);
		}
		setStarsPositionByScore();
		RefshPassLevelCondition ();
        spineFlyBird.gameObject.SetActive(false);
        scoreBuff.gameObject.SetActive(false);
        randingBoardText.SetActive(false);
        correctAmountTips.SetActive(false);
        // The move-up flag tracks whether the LevelMoveUp activity is open at refresh time.
        imageEventMoveUpFlag.gameObject.SetActive(ModelInstance.Instance.activityConfigService.IsOpenedActivity(ActivityType.LevelMoveUp));
	}

    /// <summary>
    /// 刷新关卡完成条件信息
    /// </summary>
    void RefshPassLevelCondition() 
	{
		IList<Alsanor.Hex4.ObjectiveProgress> Conditions_ = Alsanor.Hex4.LevelObjectiveSingleton.Instance.GetLevelInitObjectiveProgress();
		// With no objectives nothing is rebuilt, so conditionTxList keeps its previous contents
		// and no target view opens.
		if (Conditions_ == null || Conditions_.Count == 0) {
			return;
		}
		Dictionary<int,int> _Dic = new Dictionary<int, int> ();
		List<int> _Numbs = new List<int> ();
		int _i = 0;
		foreach(Alsanor.Hex4.ObjectiveProgress _condIt in Conditions_)
		{
			// Keys run from 1 in objective order, and each holds that objective's icon count.
			_Dic.Add (++_i, _condIt.objectiveIcons.Count);
			_Numbs.Add (_condIt.target);
		}	
		// levelConditions builds the target views synchronously; the coroutine then shows them.
		List<calmefen.ListView> listTargets = MakeTagetIcoText(Conditions_,_Dic,_Numbs);
		StartCoroutine(GameStarShowTaget(listTargets));
    }
    /// <summary>
    /// 游戏开始展示所要收集的物体
    /// </summary>
    IEnumerator GameStarShowTaget(List<calmefen.ListView> listTargets) 
	{
		// Transforms are gathered only after the current frame has finished rendering.
		yield return new WaitForEndOfFrame ();
		List<Transform> _TargetPosTrList = new List<Transform> ();
		for (int i = 0;i < listTargets.Count;i++) {
			calmefen.ListView _TargetView = listTargets [i];
			_TargetPosTrList.Add (_TargetView.transform);
		}	
		UIViewArgs.OpenShowLevelTargetViewArg viewArg = new UIViewArgs.OpenShowLevelTargetViewArg();
        viewArg.tagetPostList = _TargetPosTrList;
        // The track list is reset to hold only 1 before the target view opens.
        GameMediator_UGUI.Instance.showLevelTargetAndItemTrack.Clear();
        GameMediator_UGUI.Instance.showLevelTargetAndItemTrack.Add(1);

        // In the level editor the target view is not opened, though the track list is still reset.
        if (!EditorLoader.isActive)
        {
            UIManager.OpenUI<ShowLevelTarget_UGUI>(viewArg);
        }
	}
    /// <summary>
	/// 游戏中显示目标展示的数据
	/// </summary>
	List<calmefen.ListView> MakeTagetIcoText(IList<Alsanor.Hex4.ObjectiveProgress> Conditions_,Dictionary<int,int> _Dic,List<int> _Numbs) 
	{
		// Rebuilds the displayed targets from the objectives; only Conditions_ is used here.
		levelConditions.SetShowTargetData (Conditions_);
		var listTargetText = levelConditions.GetShowTarget();
		
		conditionTxList.Clear();
		for (int i = 0; i < listTargetText.Count; i++) {
			var _text = levelConditions.GetText(i);
			conditionTxList.Add(_text);
			// Every Text must have a child named Clear with an Image. It starts hidden, and
			// RefshPassLevelTaget shows it when the count reaches zero.
			var _Clear = _text.transform.Find("Clear").GetComponent<Image>();
			_Clear.gameObject.SetActive(false);
		}
		return listTargetText;
    }

    /// <summary>
    /// 根据分数调整星星位置
    /// </summary>
    void setStarsPositionByScore()
	{
		// Needs at least two thresholds, like the bar fill.
		int starSourceArrCount = ModelInstance.Instance.levelListService.level.starThresholds.Count - 1;
		if (starSourceArrCount > 0) {
			for (int iStar = 0; iStar < ModelInstance.Instance.levelListService.level.starThresholds.Count; iStar++) {
				setStarPosition (stars[iStar], iStar);
			}
		}
	}

    void setStarPosition(GameObject star, int index)
	{
		int starSourceArrCount = ModelInstance.Instance.levelListService.level.starThresholds.Count - 1;
		// The last star is never moved and keeps its layout position at the bar's end. The others
		// sit at X_MIN + ratio * SLIDER_WIDTH: with thresholds 1000, 2000 and 4000, the first goes
		// to -72.5 and the second to 0.
		if (starSourceArrCount != index) {
			float fMax = ModelInstance.Instance.levelListService.level.starThresholds [starSourceArrCount];
			float fScore = ModelInstance.Instance.levelListService.level.starThresholds [index];
			float Percentage = fScore/fMax;
			float fX = X_MIN + Percentage*SLIDER_WIDTH;
			// Only x changes; y and z are kept from the current local position.
			Vector3 _vector3 = star.GetComponent<RectTransform> ().localPosition;
			Vector3 _Resul = new Vector3 (fX, _vector3.y, _vector3.z);
			star.GetComponent<RectTransform>().localPosition = _Resul;
		}
    }
    void OnDestroy()
    {
        // Removes every handler registered on this GameObject in OnUIInit.
        EventManagerExtensionsClass.RemoveAllEvent(this.gameObject);
    }
	
}
