/*
 * Drives the main menu page. On open it shows the current avatar's icon, plays the book-opening
 * Spine animation and refreshes the new-task badge. On close it plays the same animation in
 * reverse and closes the view once that ends. The isOpenBook flag is shared by the opening and
 * closing paths, so an animation-end callback from one direction does nothing if the other
 * direction has started since. Buttons play a click sound and open other views; the task and story
 * buttons first check a lock and play a page-turn animation. The event subscriptions added in
 * OnUIInit are removed in LargeViewClose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UIEventArgs;
using UIViewArgs;

using calmefen;
using Alsanor.Hex4;
using Spine.Unity;

public class GameMenuView_UGUI : MonoBehaviour
{
    public GameObject page;
    public Animator turnPageAnim;

    public GameObject newUnlockTaskTips;
    public Text newUnlockTaskTipsCount;

    public SkeletonGraphic spineBook;
    public Image imageLeftBookBg;
    public Image avatarIcon;
    private readonly Vector3 spineBookMoveOffset = new Vector3(10f, 0);
    /// <summary>
    /// True while the book is opening and false while it is closing; each end callback checks it so
    /// that only the latest direction acts on the book.
    /// </summary>
    private bool isOpenBook = true;
    public void OnUIInit(calmefen.Base.BaseEventArg arg)
    {
        // These handlers stay registered until LargeViewClose calls RemoveAllEvent.
        this.AddEvent<GameDataEventArgs.CheckContinousLoginBonusError>(CheckContinousLoginBonusErrorCallBack);
        this.AddEvent<GameDataEventArgs.NewUnlockTaskDataRefreshArg>(RefreshNewUnlockTaskTips);
        this.AddEvent<GameDataEventArgs.CurrentAvatarChangedArg>(CurrentAvatarChanged);
    }

    public void OnUIOpen(calmefen.Base.BaseEventArg arg)
    {
        RefreshView();
    }

    public void WillUIPopup(calmefen.Base.BaseEventArg arg)
    {
        CloseBt();
    }

    public void CloseBt()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);

        imageLeftBookBg.gameObject.SetActive(false);
        spineBook.gameObject.SetActive(true);
        // A negative time scale runs "one_page_open" backwards, so closing reuses the opening
        // clip; -1.3 mirrors the 1.3 speed set in RefreshView.
        spineBook.timeScale = -1.3f;
        isOpenBook = false;
        GlobalGameFunction.PlaySpineAnimationSafe(spineBook, "one_page_open", false);
        // If RefreshView runs before this clip ends, isOpenBook becomes true again and this
        // callback skips closing the view.
        GlobalGameFunction.OnSpineAnimationEndCallBack(spineBook, () =>
        {
            if (!isOpenBook)
            {
                LargeViewClose();
            }
        });
    }

    public void LargeViewClose()
    {
        this.RemoveAllEvent();
        UIManager.CloseUI<GameMenuView_UGUI>();
    }

    private void RefreshView()
    {
        IAvatar curAvatar = AvatarConfig.Instance.GetAvatar(ModelInstance.Instance.user.GetCurrentAvatar());
        avatarIcon.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/Avatar/AvatarIcon/" + curAvatar.icon);

        imageLeftBookBg.gameObject.SetActive(false);
        spineBook.timeScale = 1.3f;
        isOpenBook = true;
        GlobalGameFunction.PlaySpineAnimationSafe(spineBook, "one_page_open", false);
        // Hides the Spine book when the open clip finishes, unless CloseBt has since set
        // isOpenBook to false.
        GlobalGameFunction.OnSpineAnimationEndCallBack(spineBook, () =>
        {
            if (isOpenBook)
            {
                spineBook.gameObject.SetActive(false);
            }
        });
        // The static left page image appears 1.5 seconds after the clip starts, whether or not the
        // end callback has fired.
        InvokeS.Run(() => imageLeftBookBg.gameObject.SetActive(true), 1.5f);

        // Raises the same event type that OnUIInit subscribed to, so the new-task badge is
        // recomputed each time the menu opens.
        this.InvokeEvent(new GameDataEventArgs.NewUnlockTaskDataRefreshArg());
    }

    private void CurrentAvatarChanged(object sender, calmefen.Base.BaseEventArg arg)
    {
        IAvatar curAvatar = AvatarConfig.Instance.GetAvatar(ModelInstance.Instance.user.GetCurrentAvatar());
        avatarIcon.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/Avatar/AvatarIcon/" + curAvatar.icon);
    }

    private void RefreshNewUnlockTaskTips(object sender, calmefen.Base.BaseEventArg arg)
    {
        // Counts every unlocked task across all groups: for entries {1:[3,4], 2:[7]} the total is
        // 3. At 0 the badge is hidden, but its text is still set to "0".
        int newTaskCount = 0;
        IUser userInfo = ModelInstance.Instance.user;
        foreach (KeyValuePair<int, List<int>> item in userInfo.newTaskUnlocked)
        {
            newTaskCount += item.Value.Count;
        }
        newUnlockTaskTips.SetActive(newTaskCount > 0);
        newUnlockTaskTipsCount.text = newTaskCount.ToString();
    }

    public void OnClickAvatarBt()
    {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon, 0.26f, true);

        UIManager.OpenUI<AvatarView_UGUI>(new OpenAvartViewArg { openType = OpenAvartViewArg.OpenType.Menue });
    }

    public void OnClickTaskBt()
    {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon, 0.26f, true);

        // A locked task view gets only the click sound: no page turn plays and no view opens.
        if (!FunctionLocker.instance.isLockedView(typeof(GameTaskView_UGUI)))
        {
            PlayTurnPageAnimation(false);
            UIManager.OpenUI<GameTaskView_UGUI>();
        }
    }

    public void OnClickNewsBt()
    {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon, 0.26f, true);

        UIManager.OpenUI<NoticeView_UGUI>();
    }

    public void OnClickLoginBonusBt()
    {

    }

    public void CheckContinousLoginBonusErrorCallBack(object sender, calmefen.Base.BaseEventArg arg)
    {
        UIManager.OpenUI<PopupMessageView_UGUI>(new OpenPopupMessageViewArg
        {
            viewType = OpenPopupMessageViewArg.ViewType.ConnectionError,
            content = "connection_error"
        });
    }

    public void OnClickSettingsBt()
    {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon, 0.26f, true);

        UIManager.OpenUI<OptionView_UGUI>();
    }

    public void OnClickStoryBt()
    {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon, 0.26f, true);

        if (!FunctionLocker.instance.isLockedView(typeof(StoryView_UGUI)))
        {
            PlayTurnPageAnimation(false);
            UIManager.OpenUI<StoryView_UGUI>();
        }

        // The story-entry log is sent even when the story view is locked.
        TrackEvent();
    }
    public void PlayTurnPageAnimation(bool isNegative, Action playEndCallBack = null)
    {
        turnPageAnim.Play(isNegative ? "turn_page_negative" : "turn_page");
        // The page is raised in overlay sorting for the animation and restored when it ends,
        // before the optional callback runs.
        GlobalGameFunction.SetUIOverlaySorting(page, true);
        UnityHelper.CallOnAnimationEnd(this.turnPageAnim, () =>
        {
            GlobalGameFunction.SetUIOverlaySorting(page, false);
            if (playEndCallBack != null) playEndCallBack();
        });
    }

    private void TrackEvent()
    {
        List<object> trackDataList = new List<object>();
        ModelInstance.Instance.pitayaService.SendLogInfo("story_enter", trackDataList);
    }
}
