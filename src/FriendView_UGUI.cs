/*
 * Opening registers four handlers, hides the search result, draws the cached friend list and asks
 * for fresh data; closing removes every handler this object registered. A successful search stores
 * the found invite code and name, which the add button later sends. A new search, a failed search
 * or any add answer hides the result panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;

/// <summary>
/// Friend screen: the friend list (each row gives a heart or deletes the friend) and the search
/// by invite code, whose result can be added as a friend. FriendMediator_UGUI does the server work
/// and answers with the refresh, search and add events.
/// </summary>
public class FriendView_UGUI : MonoBehaviour
{
    public ListView listView;
    public InputField inputInviteCode;
    public GameObject panelSearchResult;
    public Image imageSearchHead;
    public Text textSearchName;
    public Text textSearchStars;

    /// <summary>
    /// Set only by a successful search and never cleared. The add button sends whatever they hold,
    /// which is empty before the first success.
    /// </summary>
    private string _searchedInviteCode = string.Empty;
    private string _searchedName = string.Empty;

    public void OnUIOpen(BaseEventArg arg)
    {
        gameObject.AddEvent<UIEventArgs.RefreshFriendView>(OnRefreshFriendViewCallBack);
        // A given heart redraws the whole list, so every row reads its give-heart state again.
        gameObject.AddEvent<UIEventArgs.FriendRefreshGiveHeart>(OnRefreshFriendViewCallBack);
        gameObject.AddEvent<UIEventArgs.FriendSearchDataArg>(OnFriendSearchDataCallBack);
        gameObject.AddEvent<UIEventArgs.FriendAddResultArg>(OnFriendAddResultCallBack);

        // Stays hidden until a search succeeds.
        panelSearchResult.SetActive(false);
        RefreshView();
        gameObject.InvokeEvent(new GameDataEventArgs.RefreshFriendDataArg());
    }

    public void OnUIClose(BaseEventArg arg)
    {
        gameObject.RemoveAllEvent();
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickClose();
    }

    public void OnClickClose()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlayLargeViewCloseAnimation(gameObject);
        });
    }

    public void LargeViewClose()
    {
        UIManager.CloseUI<FriendView_UGUI>();
    }

    public void OnClickSearch()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            // Trimmed so spaces alone start no search; an empty code does nothing.
            string inviteCode = inputInviteCode.text.Trim();
            if (string.IsNullOrEmpty(inviteCode))
            {
                return;
            }
            // The previous result is hidden as soon as a new search is sent, before any answer
            // arrives.
            panelSearchResult.SetActive(false);
            gameObject.InvokeEvent(new GameDataEventArgs.SearchFriendArg() { inviteCode = inviteCode });
        });
    }

    public void OnClickAddFriend()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            gameObject.InvokeEvent(new GameDataEventArgs.AddFriendArg()
            {
                inviteCode = _searchedInviteCode,
                name = _searchedName
            });
        });
    }

    void OnRefreshFriendViewCallBack(object sender, BaseEventArg arg)
    {
        RefreshView();
    }

    void OnFriendSearchDataCallBack(object sender, BaseEventArg arg)
    {
        var searchArg = arg as UIEventArgs.FriendSearchDataArg;
        // Any result other than Success only hides the panel. The code and name stored by an
        // earlier success stay in place.
        if (searchArg.searchResult != UIEventArgs.FriendSearchDataArg.SearchResult.Success)
        {
            panelSearchResult.SetActive(false);
            return;
        }
        // The code is taken from the answer, not the input field, so later edits to the field
        // don't change what the add button sends.
        _searchedInviteCode = searchArg.inviteCode;
        _searchedName = searchArg.searchedData.name;
        imageSearchHead.sprite = searchArg.searchedData.head;
        textSearchName.text = searchArg.searchedData.name;
        textSearchStars.text = searchArg.searchedData.stars.ToString();
        panelSearchResult.SetActive(true);
    }

    /// <summary>
    /// Every answer ends the search; a new friend arrives with the list refresh that follows.
    /// </summary>
    void OnFriendAddResultCallBack(object sender, BaseEventArg arg)
    {
        var addArg = arg as UIEventArgs.FriendAddResultArg;
        panelSearchResult.SetActive(false);
        // On failure the input keeps its text, so the code can be corrected or sent again.
        if (addArg.result == UIEventArgs.FriendAddResultArg.FriendAddResult.Success)
        {
            inputInviteCode.text = string.Empty;
        }
    }

    /// <summary>
    /// One row per entry of pitayaService.allFriends, in list order; an empty list leaves the view
    /// empty.
    /// </summary>
    void RefreshView()
    {
        List<FriendData> friends = ModelInstance.Instance.pitayaService.allFriends;
        listView.ClearItem(false);
        for (int i = 0; i < friends.Count; ++i)
        {
            GameObject item = listView.PopItemFromCacheOrCreateFromModel();
            item.GetComponent<FriendViewItem_UGUI>().SetData(friends[i]);
            listView.AddItem(item);
        }
    }
}
