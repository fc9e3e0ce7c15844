/*
 * Opening subscribes to the friend-list refresh, draws the cached list and then asks for fresh
 * friend data. Every refresh rebuilds the rows and empties the selection. Rows report ticks back
 * through OnSelectItemCallBack. Asking sends the ticked IDs and plays the small close animation.
 * Closing removes every event this object registered.
 */
using System.Collections.Generic;
using UnityEngine;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;

/// <summary>
/// Friend list from the heart shop for asking friends for hearts; the ticked friends are asked
/// together.
/// </summary>
public class FriendAskHeartView_UGUI : MonoBehaviour
{
    public ListView listView;

    /// <summary>
    /// The uids of ticked rows, each at most once; emptied by every refresh.
    /// </summary>
    private List<string> _selectedFriendIDs = new List<string>();

    public void OnUIOpen(BaseEventArg arg)
    {
        gameObject.AddEvent<UIEventArgs.RefreshFriendView>(OnRefreshFriendViewCallBack);
        RefreshView();
        // The cached list is shown first; a later RefreshFriendView event redraws it.
        gameObject.InvokeEvent(new GameDataEventArgs.RefreshFriendDataArg());
    }

    public void OnUIClose(BaseEventArg arg)
    {
        gameObject.RemoveAllEvent();
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        // Handled exactly like the close button, sound included.
        OnClickClose();
    }

    public void OnClickAskHeart()
    {
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            // With nothing ticked, the button does nothing and the view stays open.
            if (_selectedFriendIDs.Count == 0)
            {
                return;
            }
            // A copy is sent, so the request's list is independent of later ticks or of the
            // clearing a refresh does.
            gameObject.InvokeEvent(new GameDataEventArgs.AskFriendEnergyArg() { friendIDs = new List<string>(_selectedFriendIDs) });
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
        UIManager.CloseUI<FriendAskHeartView_UGUI>();
    }

    void OnRefreshFriendViewCallBack(object sender, BaseEventArg arg)
    {
        RefreshView();
    }

    void OnSelectItemCallBack(string friendID, bool isSelected)
    {
        // Removing first keeps each uid at most once, however often a row reports a tick.
        _selectedFriendIDs.Remove(friendID);
        if (isSelected)
        {
            _selectedFriendIDs.Add(friendID);
        }
    }

    void RefreshView()
    {
        List<FriendData> friends = ModelInstance.Instance.pitayaService.allFriends;
        // The selection is emptied together with the rows, so no uid outlives the row that
        // reported it.
        _selectedFriendIDs.Clear();
        listView.ClearItem(false);
        for (int i = 0; i < friends.Count; ++i)
        {
            GameObject item = listView.PopItemFromCacheOrCreateFromModel();
            item.GetComponent<FriendAskHeartViewItem_UGUI>().SetData(friends[i], OnSelectItemCallBack);
            listView.AddItem(item);
        }
    }
}
