/*
 * Fills and drives the in-game pause panel. On open it builds a title from the current level:
 * treasure levels show treasure progress, serial event levels show their position in the series,
 * other event levels show their offset from the event's first level, and plain levels show the
 * level ID. It also mirrors the saved music and sound settings in two "off" markers, and each
 * toggle writes the user setting and saves it at once. Resuming raises GamePauseResumeGoOnArg
 * before the close animation. Quitting either asks for confirmation on serial levels or waits for
 * the tap animation, with isQuite carrying the quit request to SmallViewClose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using UIViewArgs;
using GamingEventArgs;
using GameDataEventArgs;

using calmefen;
using calmefen.Base;
using Alsanor.Hex4;

public class GamePauseView_UGUI : MonoBehaviour
{
    public Text titleText;
    public GameObject music_off;
    public GameObject sound_off;
    /// <summary>
    /// Set only on the non-serial quit path; SmallViewClose reads it to decide whether closing also
    /// quits the level, then resets it.
    /// </summary>
    bool isQuite;
    public void OnUIOpen(calmefen.Base.BaseEventArg arg)
    {
        int curLevelID = ModelInstance.Instance.levelListService.currentLevelIndex;
        if (LevelType.IsTreasureLevel(curLevelID))
        {
            int treasureID = ModelInstance.Instance.levelListService.currentTreasureUnlockLevelID;
            int cleared = TreasureConfig.GetClearedProgress(treasureID);
            int current = TreasureConfig.GetCurrentProgress(treasureID);
            titleText.text = Localization.GetTextFormat("treasure_prestart_title2", current);
        }
        else if (LevelType.IsEventLevel(curLevelID))
        {
            if (LevelType.IsSerialLevel(curLevelID))
            {
                try
                {
                    SerialLevelConfig.SerialLevelInfo serialLevelInfo = SerialLevelConfig.GetSerialLevelInfo(SerialLevelConfig.GetSerialID(curLevelID));
                    // The position in the series is zero-based, so the first level of a series is
                    // shown as 1.
                    int cLevel = serialLevelInfo.levels.IndexOf(curLevelID);
                    titleText.text = Localization.GetTextFormat("serial_title2", (cLevel + 1).ToString());
                }
                catch (Exception)
                {
                    Debug.LogError("Serial Level error");
                    // The error is logged and rethrown, so the title is left unset and the rest of
                    // OnUIOpen does not run.
                    throw;
                }
            }
            else
            {
                IActivity curEvent = Alsanor.Hex4.ModelInstance.Instance.activityConfigService.GetActivityByEventLevelID(curLevelID); //依關卡反查活動
                // The position within the event is one-based: with startLevelID 5001 and current
                // level 5003, the title shows 3.
                int cLevel = curLevelID - curEvent.startLevelID + 1;
                titleText.text = Localization.GetTextFormat("event_prestart_title", cLevel.ToString());
            }
        }
        else
        {
            titleText.text = Localization.GetTextFormat("stage_title", curLevelID);
        }

        music_off.SetActive(!ModelInstance.Instance.user.isBgmOn);
        sound_off.SetActive(!ModelInstance.Instance.user.isSeOn);
    }

    public void OnUIClose(calmefen.Base.BaseEventArg arg)
    {
    }

    public void WillUIPopup(calmefen.Base.BaseEventArg arg)
    {
        // Popping up this view counts as a resume: the resume event is raised before the close
        // sequence starts.
        gameObject.InvokeEvent(new GamePauseResumeGoOnArg());
        OnCloseView();
    }

    public void ClickSetMusic(GameObject offObj)
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);

        // An active marker means muted, so a click flips it: an inactive marker becomes active,
        // the setting is saved and music stops.
        bool setOff = !offObj.activeInHierarchy;
        offObj.SetActive(setOff);
        if (setOff)
        {
            ModelInstance.Instance.user.isBgmOn = false;
            ModelInstance.Instance.saveUser.Dispatch();
            ModelInstance.Instance.audioService.StopMusic();
        }
        else
        {
            ModelInstance.Instance.user.isBgmOn = true;
            ModelInstance.Instance.saveUser.Dispatch();
            ModelInstance.Instance.audioService.GoonPlayMusic();
            // After playback resumes, the game music stream is crossfaded in.
            ModelInstance.Instance.audioService.Crossfade(MusicStreamId.Game);
        }
    }

    public void ClickSetEnvironmentalMusic(GameObject offObj)
    {
        bool setOff = !offObj.activeInHierarchy;
        offObj.SetActive(setOff);
        if (setOff)
        {
            ModelInstance.Instance.user.isSeOn = false;
            ModelInstance.Instance.saveUser.Dispatch();
        }
        else
        {
            ModelInstance.Instance.user.isSeOn = true;
            // The click sound is requested only after sound effects are turned back on; turning
            // them off plays none.
            ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
            ModelInstance.Instance.saveUser.Dispatch();
        }
    }

    public void GoOnGame()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);

        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            gameObject.InvokeEvent(new GamePauseResumeGoOnArg());
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        });
    }

    public void QuiteGame()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);

        int curLevelID = ModelInstance.Instance.levelListService.currentLevelIndex;
        if (LevelType.IsSerialLevel(curLevelID))
        {
            UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg
            {
                viewType = OpenPopupMessageViewArg.ViewType.Confirm,
                content = "serial_quit_hint",
                onClickConfirmOKCallBack = () =>
                {
                    // On confirm the pause view closes and the series progress is cleared before
                    // the quit event is raised.
                    UIManager.CloseUI<GamePauseView_UGUI>();
                    SerialLevelConfig.ClearProgress(SerialLevelConfig.GetSerialID(curLevelID));
                    this.InvokeEvent(new ClosePauseViewWithQuitLevel());
                    if (UIManager.GetUIComponent<ContinueView_UGUI>(false) != null)
                    {
                        UIManager.CloseUI<ContinueView_UGUI>();
                    }
                },
            });
        }
        else
        {
            TapWhitespaceAnimation tapClick = UIManager.GetUIComponent<GlobalAnimationView_UGUI>(false).tapWhitespaceAnimation;
            // Quitting waits for the tap animation to finish; the one-shot callback then flags the
            // quit and starts the close animation.
            tapClick.onPlayAnimationEndCallBack_OnceShot = delegate ()
            {
                isQuite = true;//先給變數 再執行關閉秀
                GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
            };
        }
    }

    public void OnCloseView()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);

        Loom.QueueOnMainThreadForCloseButton(() =>
            {
                GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
            });
    }

    /// <summary>
    /// Closes the pause view; when isQuite is set it also raises ClosePauseViewWithQuitLevel and
    /// closes ContinueView_UGUI if one is open.
    /// </summary>
    public void SmallViewClose()
    {
        UIManager.CloseUI<GamePauseView_UGUI>();
        if (isQuite)
        {
            this.InvokeEvent(new ClosePauseViewWithQuitLevel());
            isQuite = false;
            if (UIManager.GetUIComponent<ContinueView_UGUI>(false) != null)
            {
                UIManager.CloseUI<ContinueView_UGUI>();
            }
        }
    }

    void OnDestroy()
    {
        // Removes every event registered on this GameObject.
        gameObject.RemoveAllEvent();
    }
}
