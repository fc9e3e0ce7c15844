/*
 * Drives the level victory screen. OnUIInit registers the rank-list handler, and OnUIOpen or
 * OnUIResume fill the screen from an OpenVictoryViewArg through RefreshView. RefreshView sets the
 * title by level kind, score and rewards, star sounds and animation, which buttons show, and the
 * activity bonus panels. It also sends analytics events, slides the game HUD off screen and
 * requests the rank list, which arrives later through OnRefreshRankListCallBack. Each button
 * handler plays a click sound and routes its close action through OnDelayCloseOrHideView, which
 * holds the action until the global tap animation ends when that view is active.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;
using UnityEngine.Events;

using EventArgs = GamingEventArgs;

public class VictoryView_UGUI : MonoBehaviour
{
    public Text textGameScore;
    public Text textRewardCount;
    public Text textFirstCleardLevelRewardCount;
    public Text textTitle;
    public Text remainMoveTimesWinGame;
    //event: score activity up
    public Text textScoreActiivtyUpPercent;
    public Text textCoinActrivityUpPercent;
    public Spine.Unity.SkeletonGraphic spineStars;
    public GameObject retryAndNextBtns;
    public GameObject ensureBtn;
    public GameObject retryOnlyButton;
    /// <summary>
    /// Shown only when the first-clear reward count is above zero.
    /// </summary>
    public GameObject panelFirstCleardLevle;
    public VictorySpineView_UGUI avatarSpineView;

    public GameObject panelEventScoreUp;
    public GameObject panelEventCoinUp;
    /// <summary>
    /// Filled by OnRefreshRankListCallBack, not by RefreshView.
    /// </summary>
    public calmefen.ListView rankListView;

    /// <summary>
    /// Registered once at init, so the rank data requested at the end of RefreshView has a
    /// receiver.
    /// </summary>
    public void OnUIInit(calmefen.Base.BaseEventArg arg)
    {
        gameObject.AddEvent<UIEventArgs.RefreshVictoryRankListArg>(OnRefreshRankListCallBack);
    }

    public void OnUIOpen(calmefen.Base.BaseEventArg arg)
    {
        // Music stops before RefreshView starts the victory voice.
        Alsanor.Hex4.ModelInstance.Instance.audioService.StopMusic();

        // The as-cast yields null for any other argument type, and RefreshView then throws on
        // arg.starCount.
        RefreshView(arg as UIViewArgs.OpenVictoryViewArg);
    }

    public void OnUIResume(calmefen.Base.BaseEventArg arg)
    {
        RefreshView(arg as UIViewArgs.OpenVictoryViewArg);
    }

    /// <summary>
    /// Being covered by another popup is handled the same way as the close button.
    /// </summary>
    public void WillUIPopup(calmefen.Base.BaseEventArg arg)
    {
        OnClickClose();
    }

    /// <summary>
    /// Moves the skill bar down and the HUD up by 600 units over 2.2 seconds, and fades the pause
    /// button out over 0.5 seconds. The fetched components are used without null checks.
    /// </summary>
    void HideBackgroundUI()
    {
        calmefen.UIManager.GetUIComponent<GameSkillView_UGUI>(false).transform.DOLocalMoveY(-600, 2.2f, true);
        TweenAlpha.Begin(calmefen.UIManager.GetUIComponent<GameSkillView_UGUI>(false).buttonGamePause.gameObject, 0.5f, 0);
        calmefen.UIManager.GetUIComponent<GameHudView_UGUI>(false).transform.DOLocalMoveY(600, 2.2f, true);
    }

    void AppsFlyerTrackEvent()
    {
        // Fires only when the current level is the highest cleared main level, that is, when the
        // frontier level was just cleared. It also fires only at milestones 1, 5, 10, 20, 40 and
        // 60: clearing level 10 sends af_level_10_victory with an empty payload.
        if (Alsanor.Hex4.ModelInstance.Instance.user.GetMaxClearedMainLevel() != Alsanor.Hex4.ModelInstance.Instance.levelListService.currentLevelIndex)
        {
            return;
        }
        int lessionNum;
        switch (Alsanor.Hex4.ModelInstance.Instance.user.GetMaxClearedMainLevel())
        {
            case 1:
                lessionNum = 1;
                break;
            case 5:
                lessionNum = 5;
                break;
            case 10:
                lessionNum = 10;
                break;
            case 20:
                lessionNum = 20;
                break;
            case 40:
                lessionNum = 40;
                break;
            case 60:
                lessionNum = 60;
                break;
            default:
                return;
        }
        Dictionary<string, string> okEv = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent("af_level_" + lessionNum + "_victory", okEv);
    }

    void FunnelTrack()
    {
        // Uses the same frontier guard as AppsFlyerTrackEvent. Levels 1 to 20 each map to one
        // fixed value, sent as the only element of a funnel_track log, and higher levels send
        // nothing.
        if (Alsanor.Hex4.ModelInstance.Instance.user.GetMaxClearedMainLevel() != Alsanor.Hex4.ModelInstance.Instance.levelListService.currentLevelIndex)
        {
            return;
        }
        var arg = new List<object>();
        switch (Alsanor.Hex4.ModelInstance.Instance.user.GetMaxClearedMainLevel())
        {
            case 1:
                arg.Add(12);
                break;
            case 2:
                arg.Add(25);
                break;
            case 3:
                arg.Add(31);
                break;
            case 4:
                arg.Add(37);
                break;
            case 5:
                arg.Add(39);
                break;
            case 6:
                arg.Add(46);
                break;
            case 7:
                arg.Add(50);
                break;
            case 8:
                arg.Add(52);
                break;
            case 9:
                arg.Add(56);
                break;
            case 10:
                arg.Add(58);
                break;
            case 11:
                arg.Add(69);
                break;
            case 12:
                arg.Add(72);
                break;
            case 13:
                arg.Add(74);
                break;
            case 14:
                arg.Add(77);
                break;
            case 15:
                arg.Add(79);
                break;
            case 16:
                arg.Add(81);
                break;
            case 17:
                arg.Add(83);
                break;
            case 18:
                arg.Add(92);
                break;
            case 19:
                arg.Add(94);
                break;
            case 20:
                arg.Add(96);
                break;
            default:
                return;
        }
        Alsanor.Hex4.ModelInstance.Instance.pitayaService.SendLogInfo("funnel_track", arg, null, false);
    }

    public void OnClickNextStage()
    {
        // Garbage collection runs at click time, before any wait for the tap animation.
        System.GC.Collect();
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f);
        OnDelayCloseOrHideView(() =>
        {
            calmefen.UIManager.HideUI<VictoryView_UGUI>();
            var evt = new EventArgs.QuitLevelArg();
            // Unlike SmallViewClose, this quit asks for the next level to start automatically.
            evt.isAutoStartNextLevel = true;
            gameObject.InvokeEvent(evt);
        });
    }

    public void OnClickRetry()
    {
        System.GC.Collect();
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f);
        OnDelayCloseOrHideView(() =>
        {
            // Hides the view and raises RestartGameArg instead of quitting the level.
            calmefen.UIManager.HideUI<VictoryView_UGUI>();
            var evt = new EventArgs.RestartGameArg();
            gameObject.InvokeEvent(evt);
        });
    }

    /// <summary>
    /// Confirms without forcing a garbage collection and closes through SmallViewClose.
    /// </summary>
    public void OnClickEnsure()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f);
        OnDelayCloseOrHideView(() =>
        {
            SmallViewClose();
        });
    }

    public void OnClickClose()
    {
        System.GC.Collect();
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f);
        OnDelayCloseOrHideView(() =>
        {
            // The auto-popup event is raised from this component before the view hides and the
            // level quits.
            var evt = new UIViewArgs.FirstUIAutoPopupArg();
            this.InvokeEvent(evt);
            SmallViewClose();
            
        });
    }

    public void SmallViewClose()
    {
        // Hides this view, then raises a plain QuitLevelArg with no auto-start flag.
        calmefen.UIManager.HideUI<VictoryView_UGUI>();
        gameObject.InvokeEvent(new EventArgs.QuitLevelArg());
    }

    void RefreshView(UIViewArgs.OpenVictoryViewArg arg)
    {
        avatarSpineView.PlayAvatarAnimation(arg.starCount);
        Alsanor.Hex4.ModelInstance.Instance.audioService.PlayVoice(VoiceId.victory, 0.7f, true);
        Alsanor.Hex4.ModelInstance.Instance.saveUser.Dispatch(false);
        
        var taskArg = new UIEventArgs.TaskRefshArg();
        taskArg.isWin = true;
        // Tells task listeners the level was won. Any existing TaskGetView is then set inactive.
        gameObject.InvokeEvent(taskArg);

        if (calmefen.UIManager.GetUIComponent<TaskGetView_UGUI>(false) != null)
        {
            calmefen.UIManager.GetUIComponent<TaskGetView_UGUI>(false).SetUIActive(false);
        }

        // The title and CheckButtonActive branch on the same level kinds in the same order:
        // treasure first, then event levels outside the editor (serial or activity), then main
        // levels.
        int levelId = Alsanor.Hex4.ModelInstance.Instance.levelListService.currentLevelIndex;
        if (LevelType.IsTreasureLevel(levelId))
        {
            int treasureId = Alsanor.Hex4.ModelInstance.Instance.levelListService.currentTreasureUnlockLevelID;
            int currentProgress = TreasureConfig.GetClearedProgress(treasureId);
            int maxProgress = TreasureConfig.GetCurrentProgress(treasureId);
            // Treasure titles show GetCurrentProgress for the treasure that the current level
            // unlocks.
            textTitle.text =  calmefen.Base.Localization.GetTextFormat("treasure_prestart_title2", maxProgress);
        }
        else if (LevelType.IsEventLevel(levelId) && !EditorLoader.isActive)
        {
            //serial
            if (LevelType.IsSerialLevel(levelId))
            {
                try
                {
                    // The serial title is the level's 1-based position in its series: a level at
                    // list index 2 shows 3.
                    var serialInfo = SerialLevelConfig.GetSerialLevelInfo(SerialLevelConfig.GetSerialID(levelId));
                    var index = serialInfo.levels.IndexOf(levelId);
                    textTitle.text = calmefen.Base.Localization.GetTextFormat("serial_title2", (index + 1).ToString());
                }
                catch (System.Exception)
                {
                    Debug.LogError("Serial Level error");
                    // The error is logged and rethrown, so the rest of RefreshView is skipped.
                    throw;
                }

            }
            else
            {
                //activity
                IActivity config = Alsanor.Hex4.ModelInstance.Instance.activityConfigService.GetActivityByEventLevelID(levelId);
                // Activity levels are numbered from the activity's start level: with a start of
                // 5001, level 5003 gives 3.
                int actLevel = levelId - config.startLevelID + 1;
                textTitle.text = calmefen.Base.Localization.GetTextFormat("event_prestart_title", actLevel.ToString());
            }
        }
        else
        {
            // Reached by main levels and, while EditorLoader is active, also by event levels.
            textTitle.text = calmefen.Base.Localization.GetTextFormat("stage_title", levelId);
        }

        // The remaining-moves text is hidden on every refresh.
        remainMoveTimesWinGame.gameObject.SetActive(false);
        textGameScore.text = GlobalUtility.ThousandsNum(arg.gameScore);
        if (arg.firstClearedRewardCount > 0)
        {
            panelFirstCleardLevle.SetActive(true);
            textFirstCleardLevelRewardCount.text = arg.firstClearedRewardCount.ToString();
        }
        else
        {
            panelFirstCleardLevle.SetActive(false);
        }
        textRewardCount.text = GlobalUtility.ThousandsNum(arg.rewardCount);
        SetStarCount(arg.starCount);
        CheckButtonActive();
        CheckEventFlagAndUpPercent();
        FunnelTrack();
        AppsFlyerTrackEvent();
        HideBackgroundUI();
        // The level's ranking comes back as RefreshVictoryRankListArg.
        gameObject.InvokeEvent(new UIEventArgs.RequestShowVictoryRankViewArg());
    }

    void OnRefreshRankListCallBack(object sender, calmefen.Base.BaseEventArg arg)
    {
        // Clears the current rows, then adds one pooled item per rank entry in the received order.
        // A different argument type makes the cast null, and the foreach throws.
        rankListView.ClearItem(false);
        foreach (LevelRankData data in (arg as UIEventArgs.RefreshVictoryRankListArg).rankDatas)
        {
            GameObject item = rankListView.PopItemFromCacheOrCreateFromModel();
            item.GetComponent<VictoryViewRankListItem_UGUI>().UpdateRankItem(data);
            rankListView.AddItem(item);
        }
    }

    private void CheckButtonActive()
    {
        // All three button groups start hidden, so at most one group is shown afterwards.
        ensureBtn.SetActive(false);
        retryAndNextBtns.SetActive(false);
        retryOnlyButton.SetActive(false);

        int levelId = Alsanor.Hex4.ModelInstance.Instance.levelListService.currentLevelIndex;
        if (LevelType.IsTreasureLevel(levelId))
        {
            ensureBtn.SetActive(true);
        }
        else if (LevelType.IsEventLevel(levelId) && !EditorLoader.isActive)
        {
            if (LevelType.IsSerialLevel(levelId))
            {
                ensureBtn.SetActive(true);
            }
            else
            {
                IActivity config = Alsanor.Hex4.ModelInstance.Instance.activityConfigService.GetActivityByEventLevelID(levelId);
                var activeArgs = config.arg.Split(",");
                // Only the first comma-separated field of the activity arg is compared with the
                // current event id. On a mismatch, no button group shows.
                var filterEventId = activeArgs[0].ToInt(0,true);
                if (filterEventId == Alsanor.Hex4.ModelInstance.Instance.levelListService.currentEventID)
                {
                    // The activity's last level gets retry only: with endLevelID 20, level 20
                    // gives 21 > 20.
                    if (levelId + 1 > config.endLevelID)
                    {
                        retryOnlyButton.SetActive(true);
                    }
                    else
                    {
                        retryAndNextBtns.SetActive(true);
                    }
                }
            }
        }
        else if (levelId + 1 > Alsanor.Hex4.ModelInstance.Instance.settings.maxLevel)
        {
            // The same rule applies to other levels against settings.maxLevel: level 100 with a
            // maxLevel of 100 shows retry only.
            retryOnlyButton.SetActive(true);
        }
        else
        {
            retryAndNextBtns.SetActive(true);
        }
    }

    private void CheckEventFlagAndUpPercent()
    {
        var activityService = ModelInstance.Instance.activityConfigService;
        // Each bonus panel is toggled independently and shows its rate followed by a percent sign,
        // such as 20%.
        if (activityService.IsOpenedActivity(ActivityType.LevelScoreUp))
        {
            panelEventScoreUp.gameObject.SetActive(true);
            textScoreActiivtyUpPercent.text = activityService.levelScoreUpRate + "%";
        }
        else
        {
            panelEventScoreUp.gameObject.SetActive(false);
        }
        if (activityService.IsOpenedActivity(ActivityType.LevelCoinUp))
        {
            panelEventCoinUp.gameObject.SetActive(true);
            textCoinActrivityUpPercent.text = activityService.levelCoinUpRate + "%";
        }
        else
        {
            panelEventCoinUp.gameObject.SetActive(false);
        }
    }

    private void OnDelayCloseOrHideView(System.Action delayCallBack)
    {
        var viewComp = calmefen.UIManager.GetUIComponent<GlobalAnimationView_UGUI>(false);
        // Without an active global animation view, the action runs at once.
        if ((null != viewComp) && viewComp.gameObject.activeInHierarchy)
        {
            // Assignment replaces any pending callback, so if there are several clicks before the
            // animation ends, only the last action runs.
            viewComp.tapWhitespaceAnimation.onPlayAnimationEndCallBack_OnceShot = () =>
            {
                delayCallBack();
            };
        }
        else
        {
            delayCallBack();
        }
    }

    private void SetStarCount(int starCount)
    {
        // Counts outside 1 to MAX_LEVEL_STAR_COUNT log an error and skip the sounds, the animation
        // and the Complete hook.
        if (starCount < 1 || starCount > GlobalConstants.MAX_LEVEL_STAR_COUNT)
        {
            calmefen.Log.Error("VictoryView_UGUI SetStarCount error: out of range starCount=" + starCount + " count=" + GlobalConstants.MAX_LEVEL_STAR_COUNT);
            return;
        }

        // Removing the handler before adding it keeps a single Complete handler across repeated
        // opens, so the full-screen victory animation is triggered once per completion.
        spineStars.AnimationState.Complete -= avatarSpineView.PlayFullScreenVictoryAnimation;
        spineStars.AnimationState.Complete += avatarSpineView.PlayFullScreenVictoryAnimation;
        // Star sounds are staggered by 0.5 seconds: for three stars they play at 0, 0.5 and 1.0
        // seconds, with the third queued from inside the second's callback. Any other in-range
        // count plays only the first sound.
        switch (starCount)
        {
            case 1:
                Alsanor.Hex4.ModelInstance.Instance.audioService.Play(AudioId.VictoryStar1, 0.26f);
                break;
            case 2:
                Alsanor.Hex4.ModelInstance.Instance.audioService.Play(AudioId.VictoryStar1, 0.26f);
                Loom.QueueOnMainThread(() =>
                {
                    Alsanor.Hex4.ModelInstance.Instance.audioService.Play(AudioId.VictoryStar2, 0.26f);
                }, 0.5f);
                break;
            case 3:
                Alsanor.Hex4.ModelInstance.Instance.audioService.Play(AudioId.VictoryStar1, 0.26f);
                Loom.QueueOnMainThread(() =>
                {
                    Alsanor.Hex4.ModelInstance.Instance.audioService.Play(AudioId.VictoryStar2, 0.26f);

                    Loom.QueueOnMainThread(() =>
                    {
                        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(AudioId.VictoryStar3, 0.26f);
                    }, 0.5f);
                }, 0.5f);
                break;
            default:
                Alsanor.Hex4.ModelInstance.Instance.audioService.Play(AudioId.VictoryStar1, 0.26f);
                break;
        }
        // The animation name follows the count, such as score_star_2.
        GlobalGameFunction.PlaySpineAnimationSafe(spineStars, "score_star_" + starCount);
    }
}
