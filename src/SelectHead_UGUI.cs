/*
 * Opening the view rebuilds the head list and starts the selection at the stored head. Item taps
 * arrive as events that move the selection and re-mark the items. OK writes the selection to the
 * user only if it changed, then plays the close animation. Closing the view removes every listener
 * on this object.
 */
using System.Collections.Generic;
using UnityEngine;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;

/// <summary>
/// Head icon picker of the settings screen. It lists the current head and the gift heads the
/// player owns; OK saves the chosen one and tells the settings views to refresh.
/// </summary>
public class SelectHead_UGUI : MonoBehaviour
{
    public ListView listView;

    private int _selectedHeadID;

    public void OnUIInit(BaseEventArg arg)
    {
        // This listener lives until OnUIClose calls RemoveAllEvent, which drops every event on
        // this object.
        gameObject.AddEvent<GamingEventArgs.SelectHeadItemMsgArg>(OnSelectHeadItemCallBack);
    }

    public void OnUIOpen(BaseEventArg arg)
    {
        RefreshView();
    }

    public void OnUIClose(BaseEventArg arg)
    {
        gameObject.RemoveAllEvent();
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        // Another view popping up over this one closes it the same way the Close button does,
        // sound included.
        OnClickClose();
    }

    public void OnClickOK()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            IUser user = ModelInstance.Instance.user;
            // Saving and the settings refresh run only when the pick differs from the stored head,
            // so an unchanged OK just closes.
            if (user.head != _selectedHeadID)
            {
                user.head = _selectedHeadID;
                ModelInstance.Instance.saveUser.Dispatch(false);
                gameObject.InvokeEvent(new UIEventArgs.RefreshSettingViewArg());
            }
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        });
    }

    public void OnClickClose()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        });
    }

    public void SmallViewClose()
    {
        UIManager.CloseUI<SelectHead_UGUI>();
    }

    void OnSelectHeadItemCallBack(object sender, BaseEventArg arg)
    {
        var selectArg = arg as GamingEventArgs.SelectHeadItemMsgArg;
        _selectedHeadID = selectArg.id;
        RefreshSelection();
    }

    void RefreshView()
    {
        IUser user = ModelInstance.Instance.user;
        // Selection resets to the stored head on every open, so a pick made without OK is dropped.
        _selectedHeadID = user.head;
        List<int> heads = new List<int>();
        // The current head comes first and each gift head is added once; for example, head 3 with
        // gifts 5, 3, 5 lists 3, 5.
        heads.Add(user.head);
        foreach (int head in user.GetGiftHeadList())
        {
            if (!heads.Contains(head))
            {
                heads.Add(head);
            }
        }

        listView.ClearItem(false);
        for (int i = 0; i < heads.Count; ++i)
        {
            GameObject item = listView.PopItemFromCacheOrCreateFromModel();
            Sprite icon = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/HeadIcons/" + heads[i]);
            item.GetComponent<HeadItem>().InitData(heads[i], icon);
            listView.AddItem(item);
        }
        RefreshSelection();
    }

    void RefreshSelection()
    {
        for (int i = 0; i < listView.Count; ++i)
        {
            HeadItem headItem = listView.GetItem(i).GetComponent<HeadItem>();
            // The list holds no duplicate ids, so at most one item ends up marked.
            headItem.selected = headItem.headID == _selectedHeadID;
        }
    }
}
