/*
 * Keeps certain UI views closed until the player has progressed far enough, and shows a lock popup
 * instead. Awake registers one handler for both UI open and resume events. That handler caches
 * settings and user from ModelInstance, then maps the view key to a per-view check with closing
 * enabled. Each check compares an unlock level from settings with user.maxWillClearLevelID; on
 * lock it fills the one shared popup argument and opens the message view in Lock mode. The public
 * query runs the same checks without closing the view.
 */
using UnityEngine;
using Alsanor.Hex4;
using calmefen;
using calmefen.Base;
public class FunctionLocker : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the most recent FunctionLocker to wake, so a second instance replaces the
	/// first.
	/// </summary>
	public static FunctionLocker instance = null;
	private int avatarUnlockLevel;
    private int puzzleUnlockLevel;
    private int storyUnlockLevel;
    private int loginBonusUnlockLevel;
    private ISettings settings;
    private IUser user;
    private ILevelList levelList;
    private UIStateChangedArgs.OnUIStateChangedBaseArg UIStateArg;

    /// <summary>
    /// One popup argument object is reused by every check: each lock overwrites its content, and
    /// OpenLockUI sets its viewType before opening.
    /// </summary>
    UIViewArgs.OpenPopupMessageViewArg openPopupArg = new UIViewArgs.OpenPopupMessageViewArg();
    /// <summary>
    /// Queries by type name through the same switch without closing the view, but a locked view
    /// still opens the lock popup. It reads the settings and user cached by the last open or resume
    /// event, so one of those events must have fired first.
    /// </summary>
    public bool isLockedView(System.Type viewType)
    {
        return IsLockedView(viewType.ToTypeString(), false);
    }
	void Awake()
	{
		instance = this;
		// Open and resume share one handler, so a view that returns to the front is checked again
		// as if freshly opened.
		EventManagerExtensionsClass.AddEvent<UIStateChangedArgs.OnUIOpenArg>(this, OnUIOpenCallBack);
		EventManagerExtensionsClass.AddEvent<UIStateChangedArgs.OnUIResumeArg>(this, OnUIOpenCallBack);
	}
	void OnUIOpenCallBack(object sender, BaseEventArg arg)
	{
        // The models are read again on every event, so the checks below use the instances current
        // at the last open or resume.
        settings = ModelInstance.Instance.settings;
        user = ModelInstance.Instance.user;
        levelList = ModelInstance.Instance.levelListService;
        UIStateArg = arg as UIStateChangedArgs.OnUIStateChangedBaseArg;
        // The result is ignored here, because closing and the popup happen inside the check
        // itself.
        IsLockedView(UIStateArg.uiKey, true);
    }
    bool IsLockedView(string viewName, bool autoCloseViewWhenLocked)
    {
        // Names not in the switch report locked, but they run no check, open no popup and close
        // nothing.
        bool isLocked = true;
        switch (viewName) {
            case "AvatarView_UGUI":
                isLocked = JugeAvatarLock(autoCloseViewWhenLocked);
                break;
            case "GameTaskView_UGUI":
                isLocked = JugePuzzleLock(autoCloseViewWhenLocked);
                break;
            case "StoryView_UGUI":
                isLocked = JugeStoryLock(autoCloseViewWhenLocked);
                break;
            case "LoginBonusView_UGUI":
                isLocked = JugeLoginBonusLock(autoCloseViewWhenLocked);
                break;
            case "Share_UGUI":
                isLocked = JugeShareLock(autoCloseViewWhenLocked);
                break;
            case "ContinousLoginBonusView_UGUI":
                isLocked = JugeContinousLoginBonusLock(autoCloseViewWhenLocked);
                break;
        }
        return isLocked;
    }
    bool JugeAvatarLock(bool autoCloseViewWhenLocked)
    {
        // A view is locked while the unlock level is at least maxWillClearLevelID: with an unlock
        // level of 10, a value of 10 is locked and 11 is unlocked.
        if (settings.avatarUnlockLevel >= user.maxWillClearLevelID)
        {
            if (autoCloseViewWhenLocked)
            {
                UIManager.CloseUI<AvatarView_UGUI>();
            }
            // The number in the message is read again from ModelInstance, not from the cached
            // settings field.
            openPopupArg.content = Localization.GetTextFormat("avatar_unlock_level", new object[] { Alsanor.Hex4.ModelInstance.Instance.settings.avatarUnlockLevel });
            OpenLockUI(openPopupArg);
            return true;
        }
        return false;
    }
    bool JugePuzzleLock(bool autoCloseViewWhenLocked)
    {
        if (settings.puzzleUnlockLevel >= user.maxWillClearLevelID)
        {
            if (autoCloseViewWhenLocked)
            {
                UIManager.CloseUI<GameTaskView_UGUI>();
            }
            openPopupArg.content = Localization.GetTextFormat("puzzle_unlock_level", new object[] { Alsanor.Hex4.ModelInstance.Instance.settings.puzzleUnlockLevel });
            OpenLockUI(openPopupArg);
            return true;
        }
        return false;
    }
    bool JugeStoryLock(bool autoCloseViewWhenLocked)
    {
        if (settings.storyUnlockLevel >= user.maxWillClearLevelID)
        {
            if (autoCloseViewWhenLocked)
            {
                UIManager.CloseUI<StoryView_UGUI>();
            }
            openPopupArg.content = Localization.GetTextFormat("story_unlock_level", new object[] { Alsanor.Hex4.ModelInstance.Instance.settings.storyUnlockLevel });
            OpenLockUI(openPopupArg);
            return true;
        }
        return false;
    }

    bool JugeLoginBonusLock(bool autoCloseViewWhenLocked)
    {
        if (settings.loginBonusUnlockLevel >= user.maxWillClearLevelID)
        {
            if (autoCloseViewWhenLocked)
            {
                UIManager.CloseUI<LoginBonusView_UGUI>();
            }
            openPopupArg.content = Localization.GetTextFormat("loginbonus_unlock_level", new object[] { Alsanor.Hex4.ModelInstance.Instance.settings.loginBonusUnlockLevel });
            OpenLockUI(openPopupArg);
            return true;
        }
        return false;
    }

    bool JugeContinousLoginBonusLock(bool autoCloseViewWhenLocked)
    {
        // Uses the login bonus unlock level and message key of the regular login bonus view, so
        // both views unlock together.
        if (settings.loginBonusUnlockLevel >= user.maxWillClearLevelID)
        {
            if (autoCloseViewWhenLocked)
            {
                UIManager.CloseUI<ContinousLoginBonusView_UGUI>();
            }
            openPopupArg.content = Localization.GetTextFormat("loginbonus_unlock_level", new object[] { Alsanor.Hex4.ModelInstance.Instance.settings.loginBonusUnlockLevel });
            OpenLockUI(openPopupArg);
            return true;
        }
        return false;
    }

    bool JugeShareLock(bool autoCloseViewWhenLocked)
    {
        // There is no level check, so this view is always treated as locked.
        if (autoCloseViewWhenLocked)
        {
            UIManager.CloseUI<Share_UGUI>();
        }
        // The key is set as raw content and is not passed through Localization like the level
        // messages.
        openPopupArg.content = "cbt_close_tips";
        OpenLockUI(openPopupArg);
        return true;
    }

    bool JugeGameTaskShareLock(bool autoCloseViewWhenLocked)
    {
        if (autoCloseViewWhenLocked)
        {
            UIManager.CloseUI<GameTaskShareView_UGUI>();
        }
        openPopupArg.content = "cbt_close_tips";
        OpenLockUI(openPopupArg);
        return true;
    }

    bool JugeInviteFriendLock(bool autoCloseViewWhenLocked)
    {
        if (autoCloseViewWhenLocked)
        {
            UIManager.CloseUI<InvitePartView_UGUI>();
        }
        openPopupArg.content = "cbt_close_tips";
        OpenLockUI(openPopupArg);
        return true;
    }
    private void OpenLockUI(UIViewArgs.OpenPopupMessageViewArg arg)
    {
        // Forces the Lock style on the shared argument before every popup.
        arg.viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Lock;
        UIManager.OpenUI<PopupMessageView_UGUI>(arg);
    }
}
