/*
 * A popup that lists map themes, shows which are locked, and on a choice plays a click animation,
 * calls the caller's callback and then closes. OnUIInit takes the open arguments, fills each entry
 * by its 1-based index and stores the callback. The lists lockList, btClicks, namesList and
 * animator_Click are read in parallel, so the same index must mean the same theme in each. Closing
 * takes two steps: HideGameObj(false) starts the close animation, and LargeViewClose then closes
 * the view through UIManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using calmefen.Base;
using calmefen;
using Alsanor.Hex4;
using UnityEngine.UI;

public class MapScreenPreviewView_UGUI : MonoBehaviour
{
    public Action<int> onClickEvent;
    public List<GameObject> lockList = new List<GameObject>();
    public List<Text> namesList = new List<Text>();
    public List<Button> btClicks = new List<Button>();
    public List<Animator> animator_Click = new List<Animator>();

    public void WillUIPopup(BaseEventArg arg)
	{
        OnClickClose();
    }

    /// <summary>
    /// Entry i counts as unlocked when unlocks_ contains i. For example, unlocks_ {1,3} with three
    /// entries leaves entry 2 locked, not clickable and showing the placeholder name. btClicks and
    /// namesList must be at least as long as lockList, and names_ must have an item for every
    /// unlocked entry.
    /// </summary>
    public void InitDate(List<int> unlocks_, List<string> names_)
	{
        for(int i = 1; i <= this.lockList.Count; i++)
        {
            this.lockList[i-1].SetActive(!unlocks_.Contains(i));
            this.btClicks[i - 1].interactable = unlocks_.Contains(i);
            this.namesList[i - 1].text = unlocks_.Contains(i) ? Localization.GetText(names_[i-1]) : "? ? ? ?";
        }
        this.HideGameObj(true);
    }

    public void OnClick(int index_)
    {
        var mapScreenView_UGUI = UIManager.GetUIComponent<MapScreenView_UGUI>(false);
        if (null == mapScreenView_UGUI)
            return;
        // Picking the theme already shown does nothing, with no sound and no input lock.
        if (mapScreenView_UGUI.CurrentThemeID == index_)
            return;

        // The 1.5 s lock covers the 0.5 s wait before the callback and the close animation.
        BlockInput.Instance.LockUI(1.5f);
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f);

        // An out-of-range index still plays the sound and locks input, but nothing opens.
        if (index_ >= 1 && index_ <= this.btClicks.Count)
        {
            this.animator_Click[index_ - 1].Play("MapJumpClickAnimation");

            // The callback and the close are put off by 0.5 s so the click animation can play.
            // JumpView opens at once, before either of them.
            Loom.QueueOnMainThread(() => 
            {
                if(null != this.onClickEvent)
                    this.onClickEvent(index_);

                this.HideGameObj(false);
            },
            0.5f);
            UIManager.OpenUI<JumpView_UGUI>();
        }
    }
    /// <summary>
    /// True only activates the object, while false plays the close animation instead of
    /// deactivating it. Both play the button sound, so opening through InitDate plays it too.
    /// </summary>
    public void HideGameObj(bool isActive_)
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f);
        if (!isActive_) //关闭页面，播放动画逻辑
        {
            GlobalGameFunction.PlayLargeViewCloseAnimation(this.gameObject);
        }
        else
        {
            this.gameObject.SetActive(isActive_);
        }
    }

    public void LargeViewClose()//在动画播放完成时被调用一次
    {
        BlockInput.Instance.LockUI(2f); //防止动画播放完时，界面被提前关闭
        UIManager.CloseUI<MapScreenPreviewView_UGUI>();
    }

    public void OnClickClose()
    {
        BlockInput.Instance.LockUI(2f);
        this.HideGameObj(false);
    }

    public void OnUIInit(BaseEventArg arg)
    {
        // If arg is not an OpenMapScreenPreviewArg, preParam is null and the next line throws.
        var preParam = arg as UIViewArgs.OpenMapScreenPreviewArg;
        this.InitDate(preParam.unLocks, preParam.names);
        this.onClickEvent = preParam.onClickEvent;
    }

    public void OnUIOpen(BaseEventArg arg){}
    public void OnUIHide(BaseEventArg arg){}
    public void OnUIResume(BaseEventArg arg){}
    public void OnUIClose(BaseEventArg arg){}
}
