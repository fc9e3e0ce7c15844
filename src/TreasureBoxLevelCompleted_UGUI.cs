/*
 * Drives the dialog shown after a treasure-box stage is won. On open it plays the avatar animation
 * and slides the game's skill bar and HUD off screen. It also fills the title and body from the
 * cleared count and, once every treasure stage is cleared, grants the configured mails and
 * avatars. The start button closes the dialog and then sends the player to the next stage's
 * level-start view, or to the treasure pre-start view when everything is cleared; the close button
 * only plays the close animation. The _shouldCheckOpenNextStage flag lets the shared
 * SmallViewClose tell these two paths apart.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using calmefen.Base;
using calmefen;
using Alsanor.Hex4;
using User = Alsanor.Hex4.User;
using UnityEngine.UI;

public class TreasureBoxLevelCompleted_UGUI : MonoBehaviour
{
    public Text textTitle = null;
    public Text textContent = null;
    public Text textStart = null;
    public VictorySpineView_UGUI avatarSpineView = null;
    /// <summary>
    /// Set only by OnClickStart and consumed by SmallViewClose. RefreshView resets it, so a
    /// reopened dialog starts with no pending navigation.
    /// </summary>
    bool _shouldCheckOpenNextStage = false;

    void OnUIOpen(BaseEventArg arg)
    {
        UIViewArgs.OpenMapTreasureBoxStartViewArg viewArg = arg as UIViewArgs.OpenMapTreasureBoxStartViewArg;
        RefreshView(viewArg);
        HideBackgroundUI();
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickClose();
    }

    public void OnClickClose()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton);
        Loom.QueueOnMainThreadForCloseButton(()=>{
            GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
        });
    }

    void HideBackgroundUI()
    {
        GameSkillView_UGUI skillView = calmefen.UIManager.GetUIComponent<GameSkillView_UGUI>();
        // Over 2.2 seconds with snapping, the skill view slides down 600 units and the HUD slides
        // up 600 units, while the pause button fades to zero alpha in 0.5 seconds.
        skillView.transform.DOLocalMoveY(-600f, 2.2f, true);
        TweenAlpha.Begin(skillView.buttonGamePause.gameObject, 0.5f, 0);
        GameHudView_UGUI hudView = calmefen.UIManager.GetUIComponent<GameHudView_UGUI>();
        hudView.transform.DOLocalMoveY(600, 2.2f, true);
    }

    public void SmallViewClose()
    {
        // QuitLevelArg is raised and the dialog closed before CheckOpenNextStage can open the next
        // view.
        EventManagerExtensionsClass.InvokeEvent(gameObject, new GamingEventArgs.QuitLevelArg());
        calmefen.UIManager.CloseUI<TreasureBoxLevelCompleted_UGUI>();

        // OnClickStart will check open next stage
        if (_shouldCheckOpenNextStage)
        {
            // The flag is cleared before the call, so a second SmallViewClose does not navigate
            // again.
            _shouldCheckOpenNextStage = false;
            CheckOpenNextStage();
        }
    }

    public void OnClickStart()
    {
        Loom.QueueOnMainThreadForDefaultButton(()=>{
            // Open next stage whe animation finished
            _shouldCheckOpenNextStage = true;

            SmallViewClose();
        });
    }

    void CheckOpenNextStage()
    {
        // Read from the level list service, which TreasureBoxLevelProgress_UGUI sets when it
        // refreshes.
        int unlockLevelID = ModelInstance.Instance.levelListService.currentTreasureUnlockLevelID;
        int clearedLevel = TreasureConfig.GetClearedProgress(unlockLevelID);
        bool isAllCleared = clearedLevel >= GlobalConstants.MAX_TREASURE_LEVEL_COUNT;
        int currentLevel = TreasureConfig.GetCurrentProgress(unlockLevelID);

        if (!isAllCleared)
        {
            int currentStageLevelID = TreasureConfig.GetCurrentTreasureLevel(unlockLevelID);
            // A non-positive stage ID is treated as invalid: it is logged and no view opens.
            if (currentStageLevelID > 0)
            {
                ModelInstance.Instance.levelListService.currentLevelIndex = currentStageLevelID;
                calmefen.UIManager.OpenUI<MapLevelStartView_UGUI>(new UIViewArgs.OpenMapLevelSelectArgs(){level = currentStageLevelID});
            }
            else
            {
                Log.Error("TreasureBoxPreStartView_UGUI OnClickStart error: invalid level id=" + currentStageLevelID);
            }
        }
        else
        {
            // With every stage cleared, the pre-start view is opened for the same box, and there
            // it shows the cleared reward state.
            calmefen.UIManager.OpenUI<TreasureBoxPreStartView_UGUI>(new UIViewArgs.OpenMapTreasureBoxStartViewArg(){unlockLevelID = unlockLevelID});
        }
    }

    void RefreshView(UIViewArgs.OpenMapTreasureBoxStartViewArg arg)
    {
        avatarSpineView.PlayAvatarAnimation(arg.starCount);
        _shouldCheckOpenNextStage = false;
        TreasureConfig.TreasureInfo info = TreasureConfig.GetTreasureInfo(arg.unlockLevelID);
        int clearedLevel = TreasureConfig.GetClearedProgress(arg.unlockLevelID);
        int currentLevel = TreasureConfig.GetCurrentProgress(arg.unlockLevelID);

        IUser user = ModelInstance.Instance.user;
        // Clamps the shown count to 1..3, e.g. 0 cleared shows 1 and 5 cleared shows 3. The same
        // value feeds both the title and the content text.
        int clearedCount = Mathf.Clamp(clearedLevel, 1, 3);
        textTitle.text = Localization.GetTextFormat("treasure_prestart_title2", clearedCount);

        bool isAllCleared = clearedLevel >= GlobalConstants.MAX_TREASURE_LEVEL_COUNT;
        if (isAllCleared)
        {
            AppsFlyerTrackEvent(arg.unlockLevelID);

            var eventValues = new Dictionary<string, string>();
            AppsFlyer.trackRichEvent("af_login_by_googleplay", eventValues);

            TreasureConfig.TreasureInfo unlockTreasureInfo = TreasureConfig.GetTreasureInfo(arg.unlockLevelID);
            textStart.text = Localization.GetText("common_ok");
            // add new mail and award
            for (int i = 0; i < info.mails.Count; ++i)
            {
                string mailTitle = info.mails[i];
                user.AddLocalMail(mailTitle);
            }

            bool needDispatchSaveUser = false;
            List<int> avatarIDs = info.unlockAvatarsIDWhenCleared;
            for (int i = 0; i < avatarIDs.Count; ++i)
            {
                int unlockAvatarID = avatarIDs[i];
                // Zero or negative IDs are skipped and avatars the user already owns are not added
                // again. Only a real addition sets the save flag.
                if (unlockAvatarID > 0 && !user.HasGotAvatar(unlockAvatarID))
                {
                    user.AddAvatarItem(unlockAvatarID);
                    needDispatchSaveUser = true;
                }
            }
            // The achievement refresh carries the new avatar count. The user is saved only when at
            // least one avatar was added.
            if (needDispatchSaveUser)
            {
                EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Avatar, user.GetAvatarList().Count, true));
                ModelInstance.Instance.saveUser.Dispatch();
            }
        }
        else
        {
            textStart.text = Localization.GetText("next_stage");
        }

        textContent.text = Localization.GetTextFormat("treasure_level_cleared", clearedCount);
    }

    void AppsFlyerTrackEvent(int unlockLevel)
    {
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        // Builds the event name from the unlock level, e.g. 30 gives af_level_30_victory. The
        // event is sent with an empty value map.
        string eventName = string.Format("af_level_{0}_victory", unlockLevel);
        AppsFlyer.trackRichEvent(eventName, eventValues);
    }
}
