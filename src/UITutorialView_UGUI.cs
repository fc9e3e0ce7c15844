/*
 * Drives step-by-step UI tutorials. UI open and resume events and level-target events pick a
 * tutorial for the triggering view. Each step is then read from UITutorialConfig and shown after
 * its delay, with dialogue text, voice, character icon, a dimming mask and optionally a
 * highlighted button with a hand pointer. GoOnTutorialStep undoes the step's side effects,
 * increments step, and either shows the next step or completes the tutorial. curTutorId, step and
 * stepInfor are the shared state: -1, -1 and null mean idle, and global input stays disabled until
 * CompleteTutorial restores it.
 */
using UnityEngine;
using Canvas = UnityEngine.Canvas;
using UnityEngine.UI;
using calmefen;
using System;
using Alsanor.Hex4;
using UnityEngine.Networking;
using System.Collections.Generic;
using DG.Tweening;
using calmefen.Base;
using Spine.Unity;

[UILayer((int)strUILayer.Tutorial)]
public class UITutorialView_UGUI : MonoBehaviour
{
    /// <summary>
    /// 是否在执行ui弹出式剧情引导。
    /// </summary>
    public static bool isTutorial { get; private set; }

    /// <summary>
    /// Index 0 holds the default position of the words panel. Entries from index 1 are matched by
    /// name against a step's WordsPos.
    /// </summary>
    public List<Transform> posList = new List<Transform>();

    private GameObject hand;
    private string HAND_PATH = "Kikirara/Prefabs/TutorialHand";

    public Text words;
    public Text characterName;
    public GameObject characterIcon1;
    public GameObject characterIcon2;
    public GameObject panelWords;
    public GameObject mask;
    List<GameObject> tutorialButtons;
    private GameObject currentHand;
    string CHARACTER_ICON_PATH = "Kikirara/PictureBooks/Tutorial_Icon/";
    string VOICE_PATH = "Kikirara/Audio/Voice/";

    private List<string> handsNames = new List<string>();
    /// <summary>
    /// -1 means no tutorial is active. JugeTutorial sets it, and CompleteTutorial resets it.
    /// </summary>
    private int curTutorId = -1;
    /// <summary>
    /// 1-based index of the current step. It starts at 1 when a tutorial is chosen and is
    /// incremented in GoOnTutorialStep.
    /// </summary>
    private int step = -1;
    /// <summary>
    /// Copied from the chosen tutorial's config. DoTutorial completes the tutorial at once when the
    /// user's max completed tutorial exceeds it.
    /// </summary>
    private int levelId = -1;
    IUser user;
    private int curLevel { get { return ModelInstance.Instance.levelListService.currentLevelIndex; } }
    GameObject highlightTarget;
    GameObject curGameObject;
    UITutorialConfig.UITutorialStepInform stepInfor;
    int openLevel_;
    /// <summary>
    /// Replaces the delay of the skill steps. It is set by the SetInnerPropTutorialDelayTime event
    /// and is 0 until then.
    /// </summary>
    float innerPropDelayTime = 0f;

    /// <summary>
    /// While a tutorial is running, opening or resuming one of these views only updates
    /// curGameObject and does not start a new tutorial.
    /// </summary>
    List<string> _ListViews = new List<string>() { "AchievementView_UGUI", "AvatarView_UGUI", "GameMenuView_UGUI" ,"MapScreenView_UGUI" };
    /// <summary>
    /// Resets the panels, caches the user, and subscribes the three trigger events plus the delay
    /// setter. The loop only logs which tutorials are already complete.
    /// </summary>
    public void OnUIInit(BaseEventArg arg)
    {
        InitDate();
        this.AddEvent<UIStateChangedArgs.OnUIOpenArg>(OpenUITutorial);
        this.AddEvent<UIStateChangedArgs.OnUIResumeArg>(ResumeUITutorial);
        this.AddEvent<UIEventArgs.LevelTargetFlyComplteArg>(EventTriggerTutorial);
        this.AddEvent<GameDataEventArgs.SetInnerPropTutorialDelayTime>(SetInnerPropTutorialDelayTimeCallBack);
        int tutId = -1;
        for (int i = 0; i < UITutorialConfig.GetTutorialIds().Count; i++)
        {
            tutId = UITutorialConfig.GetTutorialIds()[i];
            if (ModelInstance.Instance.user.IsTutorialComplete(tutId))
                calmefen.Log.Info("complete Tutorial  _Id ：" + tutId.ToString());
        }
    }
    void EventTriggerTutorial(System.Object sender, BaseEventArg arg)
    {
        var arg_ = arg as UIEventArgs.LevelTargetFlyComplteArg;
        OpenTutorial(arg_.viewName, arg_.gameObj, arg_.eventName);
    }
    void ResumeUITutorial(System.Object sender, BaseEventArg arg)
    {
        var arg_ = arg as UIStateChangedArgs.OnUIResumeArg;
        OpenTutorial(arg_.uiKey, arg_.uiTarget);
    }

    void OpenUITutorial(System.Object sender,BaseEventArg arg)
    {
        var arg_= arg as UIStateChangedArgs.OnUIOpenArg;
        OpenTutorial(arg_.uiKey, arg_.uiTarget);
    }
    void OpenTutorial(string uiKey_, GameObject uiTarget_,string eventName_=null)
    {
        // Moves this layer's parent to the end of its siblings so it draws above the view that
        // just opened.
        transform.parent.SetAsLastSibling();
        if (curTutorId == -1)
            {
                if (JugeTutorial(uiKey_,eventName_))
                {
                    curGameObject = uiTarget_;
                    DoTutorial(curTutorId,step);
                }
            }
            else if(_ListViews.Contains(uiKey_))
            {
                curGameObject = uiTarget_;
            }
    }

    void SetInnerPropTutorialDelayTimeCallBack(System.Object sender, BaseEventArg arg)
    {
        var arg_ = arg as GameDataEventArgs.SetInnerPropTutorialDelayTime;
        innerPropDelayTime = arg_.delayTime;
    }
    void DoTutorial(int _curTutorId,int _step)
    {
        // Goes straight to completion, which records the tutorial and restores input, when the
        // user's max completed tutorial is above this tutorial's levelId.
        if (user.GetMaxCompleteTutorial() > levelId)
        {
            CompleteTutorial();
            return;
        }
        {
            //读取新的回调
            stepInfor = UITutorialConfig.GetUiTutoriaStepInform(_curTutorId, _step);
            // The lock lasts 0.2 longer than the step's configured delay, outlasting the deferred
            // display below.
            BlockInput.Instance.LockUI(stepInfor.delayTime+0.2f);
            UIManager.GetUIComponent<GlobalGameInput_UGUI>(false).enabled = false;
            if (stepInfor.viewName == typeof(MapScreenView_UGUI).ToTypeString())
            {
                // Map steps on targets "1" and "2" freeze map scrolling. GoOnTutorialStep
                // re-enables it for the same targets.
                if (stepInfor.gameObj == "1" || stepInfor.gameObj == "2")
                    UIManager.GetUIComponent<MapScreenView_UGUI>(false).mapListView.GetComponent<ScrollRectEx>().enabled = false;
            }
            // A disposable step records the whole tutorial id as complete and saves at once, so
            // the tutorial is not triggered again even if later steps are never reached.
            if(stepInfor.disposable)
            {
                user.AddTutorialId(_curTutorId);
                EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.DateChangeSaveArg());
            }
            // Skill steps fire InnerPropTutorialArg and take innerPropDelayTime as their delay.
            // The queued display below uses this new value, while the input lock above already
            // used the configured one.
            if (stepInfor.gameObj == "0_Skill" || stepInfor.gameObj == "1_Skill" || stepInfor.gameObj == "2_Skill" || stepInfor.gameObj == "3_Skill")
            {
                EventManagerExtensionsClass.InvokeEvent(this, new TutorialEventArgs.InnerPropTutorialArg());
                stepInfor.delayTime = innerPropDelayTime;
            }
            isTutorial = true;
            // The step's display is deferred by stepInfor.delayTime, but FunnelTrack after this
            // call runs immediately.
            Loom.QueueOnMainThread(() =>
            {
                if (_curTutorId < 0||_step <0) return;
                if (EventManager.HasEventID<UIEventArgs.TutorialStepChangedArg>())
                    EventManagerExtensionsClass.InvokeEvent(this, new UIEventArgs.TutorialStepChangedArg() { stepInfo=stepInfor});
                if (stepInfor.viewName == typeof(TutorialPictureBookView_UGUI).ToTypeString())
                {
                    UIManager.OpenUI<TutorialPictureBookView_UGUI>(
                        new UIViewArgs.OpenTutorialPictureBookViewArg()
                        {
                            pictureBooksFileName = stepInfor.openPictureBook
                        });
                }
                panelWords.SetActive(!string.IsNullOrEmpty(stepInfor.words));
                words.text = Localization.GetTextFormat(stepInfor.words);

                if (!string.IsNullOrEmpty(stepInfor.characterName))
                {
                    characterName.gameObject.SetActive(true);
                    characterName.text = Localization.GetTextFormat(stepInfor.characterName)+":";
                }
                else
                {
                    characterName.gameObject.SetActive(false);
                }

                if (stepInfor.voice!=0 && user.isSeOn)
                {
                    // Voice numbers map to clip names: 5 gives "K05", and 25 is above 21 so it
                    // gives "L04". Nothing plays when voice is 0 or sound effects are off.
                    string voiceString = "K" + stepInfor.voice.ToString().PadLeft(2, '0');  // 00   --  99;
                    if (stepInfor.voice > 21) //lala的语音序号比kiki的序号大21
                        voiceString = "L" + (stepInfor.voice-21).ToString().PadLeft(2, '0');
                    AudioClip voice= ResourcesEx.LoadResourcesOrLocal<AudioClip>(VOICE_PATH + voiceString);
                    ModelInstance.Instance.audioService.audioRegistry.voiceAudioSource.PlayOneShot(voice,0.7f);

                }
                if (!string.IsNullOrEmpty(stepInfor.characterIcon))
                {
                    // Only these two icon names switch the icons. Any other non-empty name leaves
                    // both icons as they were.
                    if (stepInfor.characterIcon == "prineza_1")
                    {
                        characterIcon1.SetActive(true);
                        characterIcon2.SetActive(false);

                    }
                    if (stepInfor.characterIcon == "prineza_2")
                    {
                        characterIcon1.SetActive(false);
                        characterIcon2.SetActive(true);
                    }
                }
                else
                {
                    characterIcon1.SetActive(false);
                    characterIcon2.SetActive(false);
                }
                //文字摆放位置
                panelWords.transform.localPosition = posList[0].localPosition;
                var isFind = false;

                // Falls back to posList[0] when no entry from index 1 matches WordsPos. ForIPhoneX
                // may already have moved that default.
                for (int i = 1; i < posList.Count; i++)
                {
                    if (posList[i].name == stepInfor.WordsPos)
                    {
                        panelWords.transform.localPosition = posList[i].localPosition;
                        break;
                    }

                }

                if (!string.IsNullOrEmpty(stepInfor.gameObj))
                {
                    // Only active objects tagged Tutorial whose name equals gameObj are
                    // highlighted. Each gets a Button if it has none, and CloseBt is removed
                    // before it is added so listeners don't stack. If several share the name,
                    // highlightTarget ends as the last one.
                    tutorialButtons = UIManager.GetUIGameObjectsWithTag("Tutorial");
                    for (int i = 0; i < tutorialButtons.Count; i++)
                    {
                        if (!tutorialButtons[i].activeInHierarchy)
                        {
                            continue;
                        }
                        if (tutorialButtons[i].name == stepInfor.gameObj)
                        {
                            highlightTarget = tutorialButtons[i];
                            Button btn = highlightTarget.GetComponent<Button>();
                            if (null == btn)
                            {
                                btn = highlightTarget.AddComponent<Button>();
                            }
                            btn.onClick.RemoveListener(CloseBt);
                            btn.onClick.AddListener(CloseBt);
                            SetHighlightTarget();
                            if (stepInfor.showHand)
                            {
                                CreatTutorialHand();
                            }
                            isFind = true;
                        }
                    }
                }

                mask.GetComponent<Image>().enabled = stepInfor.showMask;
                // When a target was found and the step is forced, the mask and the words panel
                // stop taking clicks, leaving the highlighted target as the way forward.
                mask.GetComponent<Button>().interactable = !isFind || !stepInfor.isForce;
                words.transform.parent.GetComponent<Button>().interactable = !isFind || !stepInfor.isForce;
                mask.SetActive(stepInfor.showMask);
                mask.GetComponent<Image>().color = new Color(1, 1, 1, stepInfor.maskAlpha);

            },stepInfor.delayTime);
            FunnelTrack();
        }

    }
    /// <summary>
    /// Replaces any previous hand and parents the new one under the mask at the highlight's world
    /// position. It applies the step's rotation and shows hand_2 for handType 2, or hand_1
    /// otherwise.
    /// </summary>
    void CreatTutorialHand()
    {
        if (currentHand != null)
        {
            Destroy(currentHand);
        }
        var hand = ResourcesEx.LoadResourcesOrLocal<GameObject>(HAND_PATH);
        currentHand = Instantiate(hand, mask.transform);
        currentHand.transform.position = highlightTarget.transform.position;
        currentHand.transform.rotation = Quaternion.Euler(stepInfor.handRotation_x, stepInfor.handRotation_y, stepInfor.handRotation_z);

        if (stepInfor.handType == 2)
        {
            currentHand.GetComponent<TutorialHandView_UGUI>().hand_1.SetActive(false);
            currentHand.GetComponent<TutorialHandView_UGUI>().hand_2.SetActive(true);
        }
        else
        {
            currentHand.GetComponent<TutorialHandView_UGUI>().hand_1.SetActive(true);
            currentHand.GetComponent<TutorialHandView_UGUI>().hand_2.SetActive(false);
        }
    }

    void FunnelTrack()
    {
        var paramsInfo = new List<object>();
        // Sends a funnel_track log with the step's value unless that value is empty or "0".
        if (stepInfor.funnelTrack == "0" || string.IsNullOrEmpty(stepInfor.funnelTrack) )
        {
            return;
        }
        paramsInfo.Add(stepInfor.funnelTrack);
        ModelInstance.Instance.pitayaService.SendLogInfo("funnel_track", paramsInfo);
    }
    void ForIPhoneX()
    {
        // The division is on integers: 2436/1125 gives 2 and moves the default words position,
        // while 1920/1080 gives 1 and leaves it alone.
        if (Screen.height / Screen.width >= 2)
        {
            posList[0].GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 50, 0);
        }
    }
    public void CloseBt()
    {
        GoOnTutorialStep();
    }
    /// <summary>
    /// Called through CloseBt by highlighted buttons and by the picture-book view when its last
    /// clip ends. It first undoes the current step's side effects, then increments step and shows
    /// the next step or completes the tutorial.
    /// </summary>
    public void GoOnTutorialStep()
    {
        // With no step active, it only closes the picture-book view.
        if (stepInfor == null)
        {
            UIManager.CloseUI<TutorialPictureBookView_UGUI>();
            return;
        }
        if (stepInfor.viewName == typeof(TutorialPictureBookView_UGUI).ToTypeString())
        {
            var tutorialPictureBook = UIManager.GetUIComponent<TutorialPictureBookView_UGUI>();
            // A call during the picture-book animation is ignored until that view sets its end
            // flag.
            if (!tutorialPictureBook.isPicturenBookAnimationEnd)
            {
                return;
            }
            UIManager.CloseUI<TutorialPictureBookView_UGUI>();
        }
        if (stepInfor.viewName == typeof(MapScreenView_UGUI).ToTypeString())
        {
            if (stepInfor.gameObj == "1" || stepInfor.gameObj == "2")
                UIManager.GetUIComponent<MapScreenView_UGUI>(false).mapListView.GetComponent<ScrollRectEx>().enabled = true;
        }
        if (stepInfor.gameObj == "0_Skill" || stepInfor.gameObj == "1_Skill" || stepInfor.gameObj == "2_Skill" || stepInfor.gameObj == "3_Skill")
        {
            GameMediator_UGUI.Instance.boardView.acceptingInput = true;
        }
        if (stepInfor.gameObj == "3_tutorial")
        {
            EventManagerExtensionsClass.InvokeEvent(this, new TutorialEventArgs.AvatarViewTutorial());
        }
        if (stepInfor.gameObj == "Task_Tutorial")
        {
            EventManagerExtensionsClass.InvokeEvent(this, new TutorialEventArgs.TaskViewTutorial());
        }
        mask.SetActive(false);
        panelWords.SetActive(false);
        if (null != highlightTarget)
        {
            // Canvas sorting is reset on every tagged button, not only the highlight, so no
            // earlier highlight stays above the mask.
            for (int i = 0; i < tutorialButtons.Count; i++)
            {
                if (tutorialButtons[i].GetComponent<Canvas>() != null)
                {
                    tutorialButtons[i].GetComponent<Canvas>().overrideSorting = false;
                }
            }
            Destroy(currentHand);
            highlightTarget = null;
        }
        step++;
        if (curTutorId ==-1||step ==-1) return;
        if (IsComplete())
        {
            CompleteTutorial();
        }
        else
        {
            DoTutorial(curTutorId,step);
        }
    }

    /// <summary>
    /// Re-enables global input, records and saves the tutorial, and returns the state to idle. It
    /// then detaches CloseBt from the tagged buttons so clicks on them no longer advance anything.
    /// </summary>
    void CompleteTutorial()
    {
        UIManager.GetUIComponent<GlobalGameInput_UGUI>(false).enabled = true;
        user.AddTutorialId(curTutorId);
        EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.DateChangeSaveArg());
        isTutorial = false;
    curTutorId =-1;
        step = -1;
        stepInfor = null;
        if (tutorialButtons == null)
        {
            return;
        }
        for (int i = 0; i < tutorialButtons.Count; i++)
        {
            if (tutorialButtons[i].GetComponent<Button>() != null)
            {
                tutorialButtons[i].GetComponent<Button>().onClick.RemoveListener(CloseBt);
            }
        }
    }


    /// <summary>
    /// Steps are 1-based. With 3 configured steps, 4 is the first value that counts as complete, so
    /// steps 1 to 3 are all shown.
    /// </summary>
    bool IsComplete()
    {
        var steps_= UITutorialConfig.GetUITutorialById(curTutorId).steps;
        var maxStep = steps_.Count;
        return step> maxStep;
        
    }
    /// <summary>
    /// 设置高亮Target的Sort
    /// </summary>
    void SetHighlightTarget()
    {
        // A Canvas with override sorting plus a GraphicRaycaster lifts the target above the mask
        // and lets it receive clicks. sortingOrder and the sorting layer are set to 2 every time.
        if (highlightTarget.GetComponent<Canvas>() == null)
        {
            highlightTarget.AddComponent<Canvas>().overrideSorting = true;
            highlightTarget.AddComponent<GraphicRaycaster>();
        }
        Canvas canvas = highlightTarget.GetComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder =2;
        canvas.sortingLayerID = 2;
    }
    /// <summary>
    /// Completed ids are skipped. The first incomplete tutorial is chosen with step 1 if its event
    /// matches (or it has none) and SpecialCondition passes. A failed SpecialCondition moves on to
    /// the next id, but a missing config or an event mismatch stops the search, so later tutorials
    /// for that view are not tried.
    /// </summary>
    bool JugeTutorial(string name, string eventName)
    {
        if (curTutorId != -1)
        {
            return false;
        }
        List<int> tutors = UITutorialConfig.GetTutorByTriggerView(name);
        int tutId = -1;
        if (tutors!= null && tutors.Count > 0)
        {
            for (int j = 0; j < tutors.Count; j++)
            {
                tutId = tutors[j];
                if (user.IsTutorialComplete(tutId))
                    calmefen.Log.Info("complete Tutorial  _Id ：" + tutId.ToString());
                else
                {
                    UITutorialConfig.UITutorialInform uITutorialInform = UITutorialConfig.GetUITutorialById(tutId);
                    if (uITutorialInform != null)
                    {
                        if (string.IsNullOrEmpty(uITutorialInform.eventName) || uITutorialInform.eventName == eventName)
                        {
                            if (SpecialCondition(uITutorialInform.openLevelId, uITutorialInform.completeLevelId))
                            {
                                levelId = uITutorialInform.levelId;
                                curTutorId = tutId;
                                step = 1;
                                return true;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                    uITutorialInform = null;
                    break;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 有些引导需要满足特殊条件才能开启，
    /// </summary>
    /// <param name="openLevel"> 需要在某一关开启</param>
    /// <param name="complteLevel"> 需要解锁某一关开启</param>
    /// <returns></returns>
    bool SpecialCondition(int openLevel,int complteLevel)
    {
        IUser user = ModelInstance.Instance.user;
        ILevelList levelListService = ModelInstance.Instance.levelListService;
        // Example: complteLevel 5 passes only if 5 is the max cleared main level, that level has
        // at least one star, and the current level index is also 5. A value of 0 or less skips its
        // check.
        if (openLevel >0)
        {
            if (openLevel != curLevel)
                return false;

        }
        if (complteLevel > 0)
        {
            if (complteLevel != user.GetMaxClearedMainLevel())
                return false;
            else if (complteLevel == user.GetMaxClearedMainLevel())
            {
                if (user.GetLevelData(user.GetMaxClearedMainLevel()) == null)
                {
                    return false;
                }
                else if (user.GetLevelData(user.GetMaxClearedMainLevel()).star <= 0)
                {
                    return false;
                }
                else if (levelListService.currentLevelIndex != user.GetMaxClearedMainLevel())
                {
                    return false;
                }
            }
        }
        return true;
    }

    
    /// <summary>
    /// 初始化默认值
    /// </summary>
    void InitDate()
    {

        mask.SetActive(false);
        panelWords.SetActive(false);
        user = ModelInstance.Instance.user;
    }
    void OnDestroy()
    {
        EventManagerExtensionsClass.RemoveAllEvent(this.gameObject);
    }
    /// <summary>
    /// Open and resume reapply the tall-screen position tweak.
    /// </summary>
    public void OnUIOpen(BaseEventArg arg) { ForIPhoneX(); }
    public void OnUIHide(BaseEventArg arg) { }
    public void OnUIResume(BaseEventArg arg) { ForIPhoneX(); }
    public void OnUIClose(BaseEventArg arg) { }
}
