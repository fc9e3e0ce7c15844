/*
 * Shows the defeat popup for the current level. On open it plays the defeat sounds, stops the
 * music, writes a level title chosen by level kind and starts a lose animation for the user's
 * avatar, which switches to a looping follow-up after the first pass completes. The retry button
 * quits a serial level and restarts any other level; either way it raises a game event from this
 * view and then closes it. The close button only queues a close animation, while SmallViewClose
 * raises an auto-popup event, closes the view and raises the quit event. A popup request sent
 * through WillUIPopup is handled exactly like the close button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;
using Spine.Unity;

public class DefeatView_UGUI : MonoBehaviour
{
    public SkeletonGraphic spineLose;
    public Text levelTx;
    public LocalizationComponent retryButtonText;

    /// <summary>
    /// Holds the loop animation name between RefreshView and the Complete callback, because the
    /// callback receives only the track entry.
    /// </summary>
    private string _nextSpineLoopAnimatinLose = string.Empty;

    /// <summary>
    /// What retry does depends on the level kind. Serial levels are quit instead of restarted,
    /// which is why RefreshView relabels this button as OK for them. The work runs through the Loom
    /// default-button queue, and in both branches the event is raised from this view's gameObject
    /// before CloseUI is called.
    /// </summary>
    public void OnClickRetry()
    {
        // Forces a full garbage collection before the level is left or restarted.
        System.GC.Collect();
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);

        var currentLevel = ModelInstance.Instance.levelListService.currentLevelIndex;
        if (LevelType.IsSerialLevel(currentLevel))
        {
            // quit level first
            Loom.QueueOnMainThreadForDefaultButton(delegate
            {
                var arg = new GamingEventArgs.QuitLevelArg();
                gameObject.InvokeEvent(arg);
                UIManager.CloseUI<DefeatView_UGUI>(null);
            });
        }
        else
        {
            Loom.QueueOnMainThreadForDefaultButton(delegate
            {
                var arg = new GamingEventArgs.RestartGameArg();
                gameObject.InvokeEvent(arg);
                UIManager.CloseUI<DefeatView_UGUI>(null);
            });
        }
    }

    /// <summary>
    /// Queues only the small-view close animation. The closing steps themselves (events and
    /// CloseUI) are in SmallViewClose, not here.
    /// </summary>
    public void OnClickClose()
    {
        System.GC.Collect();

        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        
        Loom.QueueOnMainThreadForCloseButton(delegate { 
            GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
        });
    }
    
    /// <summary>
    /// Raises the first-UI auto-popup event, closes the view, then raises QuitLevelArg on the
    /// gameObject. Unlike OnClickRetry, this quits for every level kind, so closing a defeat always
    /// leaves the level.
    /// </summary>
    public void SmallViewClose()
    {
        this.InvokeEvent(new UIViewArgs.FirstUIAutoPopupArg());
        UIManager.CloseUI<DefeatView_UGUI>(null);
        var arg = new GamingEventArgs.QuitLevelArg();
        gameObject.InvokeEvent(arg);
    }
    
    /// <summary>
    /// Fills in the view, then raises a task refresh with isWin set to false so its listeners
    /// receive a loss.
    /// </summary>
    public void OnUIOpen (BaseEventArg arg)
    {
        RefreshView();
        var data = new UIEventArgs.TaskRefshArg ();
        data.isWin = false;
        this.InvokeEvent (data);
    }

    /// <summary>
    /// A popup request behaves exactly like a click on the close button.
    /// </summary>
    public void WillUIPopup(calmefen.Base.BaseEventArg arg)
    {
        OnClickClose();
    }
    
    /// <summary>
    /// Sounds play first, then the title is set by level kind, checked in this order: treasure,
    /// event (serial or activity), main. The first match wins, so a level that is both a treasure
    /// level and an event level gets the treasure title.
    /// </summary>
    void RefreshView ()
    {
        ModelInstance.Instance.audioService.PlayVoice (VoiceId.defeat, 0.7f, true);
        ModelInstance.Instance.audioService.Play(AudioId.DefeatLevel, 0.26f, true);
        ModelInstance.Instance.audioService.StopMusic();

        var currentLevel = ModelInstance.Instance.levelListService.currentLevelIndex;
        
        if (LevelType.IsTreasureLevel(currentLevel))
        {
            var treasureID = ModelInstance.Instance.levelListService.currentTreasureUnlockLevelID;
            var clearProgress = TreasureConfig.GetClearedProgress(treasureID);
            var currentProgress = TreasureConfig.GetCurrentProgress(treasureID);
            // The treasure title is formatted with the treasure's current progress value.
            levelTx.text = Localization.GetTextFormat("treasure_prestart_title2", currentProgress);
        }
        else if (LevelType.IsEventLevel(currentLevel))
        {
            // isSerial
            if (LevelType.IsSerialLevel(currentLevel))
            {
                // Any failure while looking up the serial info is logged and rethrown, so for that
                // call the avatar animation below is never started.
                try
                {
                    var serialInfo = SerialLevelConfig.GetSerialLevelInfo(SerialLevelConfig.GetSerialID(currentLevel));
                    
                    // The position in the serial's level list is zero-based but shown one-based.
                    // For example, the third entry gives index 2 and the title number 3.
                    var levelIndex = serialInfo.levels.IndexOf(currentLevel);
                    levelTx.text = Localization.GetTextFormat("serial_title2", (levelIndex + 1).ToString());
                    // Serial levels relabel the retry button as OK, because OnClickRetry quits
                    // them rather than restarting them.
                    retryButtonText.languageKey = "common_ok";
                }
                catch (Exception e)
                {
                    Debug.LogError("Serial Level error");
                    throw;
                }
            }
            else
            {
                var currentActivity = ModelInstance.Instance.activityConfigService.GetActivityByEventLevelID(currentLevel);
                // The event number counts from the activity's start level. With startLevelID 5001
                // and current level 5003, the title shows 3.
                var eventLevel = currentLevel - currentActivity.startLevelID + 1;
                levelTx.text = Localization.GetTextFormat("event_prestart_title", eventLevel.ToString());
            }
        }
        else
        {
            // Main levels pass the raw level index straight to the stage title.
            levelTx.text = Localization.GetTextFormat("stage_title", currentLevel);
        }
        var currentAvatarID = ModelInstance.Instance.user.GetCurrentAvatar();
        var avatarData = AvatarConfig.Instance.GetAvatar(currentAvatarID);
        var startingLoop = "";
        var nextSpineLoopAnimatinLose = "";
        // Picks the first lose animation and its follow-up loop by avatar type. Only Lala has its
        // own pair; every other listed type and the default use the kiki pair. The default case
        // also logs the unknown type, so an unlisted avatar still gets an animation.
        switch (avatarData.type)
        {
            case AvatarConfig.AvatarType.Kiki:
                {
                    startingLoop = "lose kiki";
                    nextSpineLoopAnimatinLose = "lose kiki_ase";
                    break;
                }
            case AvatarConfig.AvatarType.Lala:
                {
                    startingLoop = "lose lala";
                    nextSpineLoopAnimatinLose = "lose  lala_ase";
                    break;
                }
            case AvatarConfig.AvatarType.Aoishota:
                {
                    startingLoop = "lose kiki";
                    nextSpineLoopAnimatinLose = "lose kiki_ase";
                    break;
                }
            case AvatarConfig.AvatarType.Cinnamon:
                {
                    startingLoop = "lose kiki";
                    nextSpineLoopAnimatinLose = "lose kiki_ase";
                    break;
                }
            case AvatarConfig.AvatarType.KT:
                {
                    startingLoop = "lose kiki";
                    nextSpineLoopAnimatinLose = "lose kiki_ase";
                    break;
                }
            case AvatarConfig.AvatarType.Sakura:
                {
                    startingLoop = "lose kiki";
                    nextSpineLoopAnimatinLose = "lose kiki_ase";
                    break;
                }
            case AvatarConfig.AvatarType.Pink7:
                {
                    startingLoop = "lose kiki";
                    nextSpineLoopAnimatinLose = "lose kiki_ase";
                    break;
                }
            case AvatarConfig.AvatarType.Pink8:
                {
                    startingLoop = "lose kiki";
                    nextSpineLoopAnimatinLose = "lose kiki_ase";
                    break;
                }
            case AvatarConfig.AvatarType.Black9:
                {
                    startingLoop = "lose kiki";
                    nextSpineLoopAnimatinLose = "lose kiki_ase";
                    break;
                }
            case AvatarConfig.AvatarType.Black10:
                {
                    startingLoop = "lose kiki";
                    nextSpineLoopAnimatinLose = "lose kiki_ase";
                    break;
                }
            case AvatarConfig.AvatarType.Mell:
                {
                    startingLoop = "lose kiki";
                    nextSpineLoopAnimatinLose = "lose kiki_ase";
                    break;
                }
            case AvatarConfig.AvatarType.Mell2:
                {
                    startingLoop = "lose kiki";
                    nextSpineLoopAnimatinLose = "lose kiki_ase";
                    break;
                }
            case AvatarConfig.AvatarType.gude2:
                {
                    startingLoop = "lose kiki";
                    nextSpineLoopAnimatinLose = "lose kiki_ase";
                    break;
                }
            case AvatarConfig.AvatarType.airi1:
                {
                    startingLoop = "lose kiki";
                    nextSpineLoopAnimatinLose = "lose kiki_ase";
                    break;
                }
            case AvatarConfig.AvatarType.airi2:
                {
                    startingLoop = "lose kiki";
                    nextSpineLoopAnimatinLose = "lose kiki_ase";
                    break;
                }
            case AvatarConfig.AvatarType.airi3:
                {
                    startingLoop = "lose kiki";
                    nextSpineLoopAnimatinLose = "lose kiki_ase";
                    break;
                }
            default:
                {
                    Log.Error("DefeatView_UGUI RefreshView error: not unsupport avatar type=" + avatarData.type);
                    startingLoop = "lose kiki";
                    nextSpineLoopAnimatinLose = "lose kiki_ase";
                    break;
                }
        }

        // The first animation plays once, not looping, and the Complete handler is attached
        // afterwards to swap in the stored loop.
        if (!string.IsNullOrEmpty(startingLoop) && !string.IsNullOrEmpty(nextSpineLoopAnimatinLose))
        {
            GlobalGameFunction.PlaySpineAnimationSafe(spineLose, startingLoop, false);
            _nextSpineLoopAnimatinLose = nextSpineLoopAnimatinLose;
            // The handler is added on each RefreshView and removes itself on its first completion,
            // so one open leads to exactly one swap.
            spineLose.AnimationState.Complete += OnLoseSpineAnimationCallBack;
        }
    }

    /// <summary>
    /// Runs when the non-looping lose animation completes. It detaches itself first so that
    /// completions of the loop do not re-enter, sets startingLoop, then plays the stored loop name
    /// with looping on.
    /// </summary>
    private void OnLoseSpineAnimationCallBack(Spine.TrackEntry track)
    {
        spineLose.AnimationState.Complete -= OnLoseSpineAnimationCallBack;
        spineLose.startingLoop = true;
        GlobalGameFunction.PlaySpineAnimationSafe(spineLose, _nextSpineLoopAnimatinLose, true);
    }
}
