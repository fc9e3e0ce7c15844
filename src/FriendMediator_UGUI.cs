/*
 * Handles the friend features through events: listing friends, searching and adding by invite
 * code, deleting after a confirm popup, and sending or asking for energy. Each request goes
 * through pitayaService with a callback that parses the JSON reply and treats status 200 as
 * success; most other statuses open the connection-error popup, and exceptions are only logged.
 * Refresh, add and delete each end in GetFriendDatasFromIds, which stores the friend IDs in
 * tempAllFriendIds and requests their player data. GetFriendListCallBack then rebuilds
 * pitayaService.allFriends and the user's mainLevelsProgress from that list and notifies the map
 * and the friend view.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Pitaya.Services;
using Alsanor.Foundation.Json;
using strange.extensions.signal.impl;
using calmefen.Base;

public class FriendMediator_UGUI : Alsanor.Hex4.IMediator_UGUI
{
    private System.Action onFriendListGotCallBack;
    /// <summary>
    /// IDs from the latest friend-ID list; GetFriendListCallBack walks this list, not the reply's
    /// keys, so it reads whatever the last GetFriendDatasFromIds call stored.
    /// </summary>
    private List<string> tempAllFriendIds = new List<string>();

    public FriendMediator_UGUI()
    {
    }

    public void OnRegister()
    {
        this.AddEvent<GameDataEventArgs.SearchFriendArg>(OnSearchFriend);
        this.AddEvent<GameDataEventArgs.AddFriendArg>(OnAddFriend);
        this.AddEvent<GameDataEventArgs.RefreshFriendDataArg>(OnFriendListRefresh);
        this.AddEvent<GameDataEventArgs.PrepareDeleteFriendArg>(OnPrepareDeleteFriend);
        this.AddEvent<GameDataEventArgs.GiveFriendEnergyArg>(OnGiveFriendEnergy);
        this.AddEvent<GameDataEventArgs.AskFriendEnergyArg>(OnAskFriendEnergy);
        this.AddEvent<UIEventArgs.RefreshMapScreenAllFriendLevelProgressArg>(OnRefreshMapScreenAllFriendLevelProgressCallBack);
    }

    public void OnRemove()
    {
        this.RemoveAllEvent();
    }



    public void BindAccout()
    {
    }

    private void GetFriendListCallBack(string json)
    {
        try
        {
            JSONNode data = JSON.Deserialize(json);

            // A reply that deserializes to null gets status -1 and opens the error popup like any
            // other non-200 status.
            int status = data == null? -1 : data.GetInt("status", 0);
            if (status == 200)
            {
                JSONNode jsondata = data.GetNode("data", null);

                Alsanor.Hex4.ModelInstance.Instance.pitayaService.allFriends.Clear();

                var curuser = Alsanor.Hex4.ModelInstance.Instance.user;
                // tempDict starts with every level that held progress before the rebuild, so the
                // map update below also covers levels left empty; the values mirror the keys, and
                // only the keys are used.
                Dictionary<int, int> tempDict = new Dictionary<int, int>();
                foreach (var progress in curuser.mainLevelsProgress)
                {
                    tempDict.Add(progress.Key, progress.Key);
                }
                // The player's own entry is put back first, keyed by maxWillClearLevelID, with the
                // local star total, head and name.
                curuser.mainLevelsProgress.Clear();
                //Add self
                curuser.SetFriendLevelProgress(curuser.maxWillClearLevelID, new Alsanor.Hex4.LevelProgressInfo()
                    { starsCount = curuser.allLevelStarsCount,
                        userID = Alsanor.Hex4.ModelInstance.Instance.pitayaService.GetPitayaUserIDData().user_id,
                        headID = curuser.head,
                        name = curuser.userName,
                        maxLevelID = curuser.maxWillClearLevelID
                    });


                foreach (var memId in tempAllFriendIds)
                {
                    // An id with no entry in "data" gives a null node. That friend is skipped
                    // the same way as one whose user_name is missing.
                    JSONNode memberdata = jsondata.GetNode(memId, null);

                    string nametmp = memberdata == null ? null : memberdata.GetString("user_name", null);
                    if (nametmp != null)
                    {
                        // user_head becomes the progress entry's headID and also picks the icon
                        // path under Kikirara/HeadIcons.
                        var defaultlevel = memberdata.GetInt("user_head", 0);
                        var maxmainlevelIndex = 0;
                        var curClearedLevel = 0;

                        var friend  = new Alsanor.Hex4.FriendData();
                        friend.uid = memId;
                        friend.name = DecodeBase64(memberdata.GetString("user_name",null));
                        friend.head = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/HeadIcons/"+memberdata.GetInt("user_head", 0));

                        int friend_star = 0;
                        // Both level fields arrive as JSON strings and are deserialized again; if
                        // either fails, the catch below stops the loop, leaving allFriends and
                        // mainLevelsProgress filled only up to that friend.
                        List<Alsanor.Hex4.LevelData> friendmainlevelsData = JSON.Deserialize<@List<Alsanor.Hex4.LevelData>>(memberdata.GetString
                            ("main_levels_data", null));
                        Dictionary<int, List<Alsanor.Hex4.LevelData>> friend_event_levels_data = JSON.Deserialize<Dictionary<int, List<Alsanor.Hex4.LevelData>>>
                            (memberdata.GetString("event_levels_data", null));

                        // Stars are summed over the main levels, and maxmainlevelIndex ends up as
                        // the star count of the last main level in the list; event-level stars are
                        // added to the same total.
                        foreach (var level in friendmainlevelsData)
                        {
                            friend_star += level.star;
                            maxmainlevelIndex = level.star;
                        }
                        foreach (var lvDatas in friend_event_levels_data)
                        {
                            foreach (var level in lvDatas.Value)
                            {
                                friend_star += level.star;
                            }
                        }

                        friend.stars = friend_star;
                        // Level is the number of main-level records: 5 records give level 5.
                        friend.level = friendmainlevelsData.Count;


                        Alsanor.Hex4.ModelInstance.Instance.pitayaService.allFriends.Add(friend);


                        // Example: 5 main records whose last has 2 stars give 5, and 0 stars on
                        // the last give 4; an empty list gives -1.
                        curClearedLevel = maxmainlevelIndex > 0? friend.level : friend.level - 1;
                        curuser.SetFriendLevelProgress(friend.level, new Alsanor.Hex4.LevelProgressInfo()
                            {
                                userID = friend.uid,
                                starsCount = friend.stars,
                                headID = defaultlevel,
                                name = friend.name,
                                maxLevelID = curClearedLevel
                            });
                        // Duplicates are skipped, so several friends on one level add one level
                        // ID.
                        if (!tempDict.ContainsKey(curClearedLevel))
                        {
                            tempDict.Add(curClearedLevel, curClearedLevel);
                        }
                    }
                }
                //refresh map friend level progress
                UIEventArgs.SetMapScreenFriendLevelProgressArg setProgressArg = new UIEventArgs.SetMapScreenFriendLevelProgressArg();
                foreach (var progress in tempDict)
                {
                    setProgressArg.levelIDs.Add(progress.Key);
                }
                this.InvokeEvent(setProgressArg);

                // Raised after allFriends has been rebuilt, so the view sees the new list.
                this.InvokeEvent(new UIEventArgs.RefreshFriendView());
            }
            else
            {
                ShowConnectErrorView();
            }
        }
        catch (Exception e)
        {
            Alsanor.Hex4.Log.Warning("Failed to GetNotices: " + json, e.Message);
        }
    }

    private void GetFriendsIdCallBack(string json)
    {
        try
        {
            JSONNode data = JSON.Deserialize(json);
            int status = data == null? -1 : data.GetInt("status", 0);
            if (status == 200)
            {
                // data is the array of friend IDs that feeds the player-data request.
                JSONArray friends = data.GetCollection("data", null);
                GetFriendDatasFromIds(friends);
            }
            else
            {
                ShowConnectErrorView();
            }
        
        }
        catch (Exception e)
        {
            Alsanor.Hex4.Log.Warning("Failed to GetFrienda: " + json, e.Message);
        }
    }

    /// <summary>
    /// Replaces tempAllFriendIds before the request and asks only for the four fields that
    /// GetFriendListCallBack reads.
    /// </summary>
    private void GetFriendDatasFromIds(JSONArray json)
    {
        tempAllFriendIds.Clear();
        foreach (var item in json)
        {
            tempAllFriendIds.Add(item.AsString());
        }
        
        List<object> keys = new List<object>();
        keys.Add("user_name");
        keys.Add("main_levels_data");
        keys.Add("event_levels_data");
        keys.Add("user_head");
        
        Alsanor.Hex4.ModelInstance.Instance.pitayaService.getPlayersDataList(tempAllFriendIds, keys,
                                                                           GetFriendListCallBack);    
    }

    private void OnFriendListRefresh(object sender, calmefen.Base.BaseEventArg arg)
    {
        Alsanor.Hex4.ModelInstance.Instance.pitayaService.getFriendIdList(GetFriendsIdCallBack);

    }

    private void OnAddFriend(object sender, calmefen.Base.BaseEventArg arg)
    {
        GameDataEventArgs.AddFriendArg argTmp = arg as GameDataEventArgs.AddFriendArg;
        // An empty code is ignored, with no result event.
        if (string.IsNullOrEmpty(argTmp.inviteCode))
        {
            return;
        }
        // The player's own invite ID gives Add_Self, and no request is sent.
        if (argTmp.inviteCode == Alsanor.Hex4.ModelInstance.Instance.pitayaService.GetInviteID())
        {
            UIEventArgs.FriendAddResultArg tmpArg = new UIEventArgs.FriendAddResultArg();
            tmpArg.result = UIEventArgs.FriendAddResultArg.FriendAddResult.Add_Self;
            this.InvokeEvent(tmpArg);
        }
        else
        {
            // The lambda keeps the code and name so the result event can carry them.
            Alsanor.Hex4.ModelInstance.Instance.pitayaService.addFriendByCode(argTmp.inviteCode, true, json => AddFriendCallBack(json, argTmp.inviteCode, argTmp.name));
        }
    }



    private void AddFriendCallBack(string json, string inviteCode, string name)
    {
        try
        {
          
            JSONNode data = JSON.Deserialize(json);
            int status = data == null? -1 : data.GetInt("status", 0);
            // On success the reply carries the full new friend-ID list, which reloads every
            // friend's data, and its count feeds the friend achievement.
            if (status == 200)
            {
                JSONNode node = data.GetNode("data", null);
                JSONArray deletedIds = node.GetCollection("added", null);
                JSONArray friends = node.GetCollection("friends", null);

                GetFriendDatasFromIds(friends);


                UIEventArgs.FriendAddResultArg successArg = new UIEventArgs.FriendAddResultArg();
                successArg.result = UIEventArgs.FriendAddResultArg.FriendAddResult.Success;
                successArg.inviteCode = inviteCode;
                successArg.name = name;

                this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Friend,
                                                                              friends.Count,
                                                                              true));
                this.InvokeEvent(new GameDataEventArgs.AchievementSaveArg());

                this.InvokeEvent(new UIEventArgs.FriendAddResultArg()
                    {result = UIEventArgs.FriendAddResultArg.FriendAddResult.Success,inviteCode = inviteCode,name = name});
            }
            else if (status == 405) //has added;
            {
                this.InvokeEvent(new UIEventArgs.FriendAddResultArg()
                    {result = UIEventArgs.FriendAddResultArg.FriendAddResult.Has_Added});
            }
            else
            {
                ShowConnectErrorView();
            }
        }
        catch (Exception e)
        {
            Alsanor.Hex4.Log.Warning("Failed to AddFrienda: " + json, e.Message);
        }
    }

    /// <summary>
    /// Like an add, an empty invite code returns at once, with no request and no event.
    /// </summary>
    private void OnSearchFriend(object sender, calmefen.Base.BaseEventArg arg)
    {
        GameDataEventArgs.SearchFriendArg argTmp = arg as GameDataEventArgs.SearchFriendArg;
        if (string.IsNullOrEmpty(argTmp.inviteCode))
        {
            return;
        }

        List<object> keys = new List<object>();
        keys.Add("user_name");
        keys.Add("main_levels_data");
        keys.Add("event_levels_data");
        keys.Add("user_head");

        // Asks for the same four fields as the friend list; the lambda keeps the code for the
        // result event.
        Alsanor.Hex4.ModelInstance.Instance.pitayaService.getPlayerDatasByCode(json => SearchIdCallBack(json,argTmp.inviteCode), argTmp.inviteCode, keys);
    }

    private string DecodeBase64(string source)
    {
        // Invalid Base64 throws a FormatException, and a null source throws an
        // ArgumentNullException; both callers run it inside their try blocks.
        return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(source));
    }

    private void SearchIdCallBack(String json, string inviteCode)
    {
        // status starts at 0 and is set before the payload is read, so an exception before that,
        // including a null reply, still opens the error popup after the catch, while an exception
        // after a 200 does not.
        int status = 0;
        try
        {
            var viewArg = new UIEventArgs.FriendSearchDataArg();

            JSONNode data = JSON.Deserialize(json);
            status = data.GetInt("status", 0);
            if (status == 200)
            {
                JSONNode node = data.GetNode("data", null);
                string nametmp = node.GetString("user_name", null);
                // A 200 without user_name still raises viewArg, with none of the fields below set.
                if (nametmp != null)
                {
                    var friend  = new Alsanor.Hex4.FriendData();
                    friend.name = DecodeBase64(node.GetString("user_name",null));
                    // Unlike the friend list, user_head is read as a string here to build the icon
                    // path.
                    friend.head = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/HeadIcons/"+node.GetString("user_head",null));
                    ///init stars
                    int friend_star = 0;
                    List<Alsanor.Hex4.LevelData> friendmainlevelsData = JSON.Deserialize<@List<Alsanor.Hex4.LevelData>>(node.GetString(
                            "main_levels_data", null));
                    Dictionary<int, List<Alsanor.Hex4.LevelData>> friendeventlevelsData = JSON.Deserialize<Dictionary<int, 
                            List<Alsanor.Hex4.LevelData>>>(node.GetString("event_levels_data", null));
                    foreach(var level in friendmainlevelsData)
                    {
                        friend_star += level.star;
                    }
                    foreach(var lvDatas in friendeventlevelsData)
                    {
                        foreach (var level in lvDatas.Value)
                        {
                            friend_star += level.star;
                        }
                    }
                    friend.stars = friend_star;
                    viewArg.searchResult = UIEventArgs.FriendSearchDataArg.SearchResult.Success;
                    viewArg.searchedData = friend;
                    viewArg.inviteCode = inviteCode;
                }
                this.InvokeEvent(viewArg);
            }

        }
        catch (Exception e)
        {
            Alsanor.Hex4.Log.Warning("Failed to GetNotices: " + json, e.Message);
        }
        if (status != 200)
        {
            ShowConnectErrorView();
        }
    }


    private void OnGiveFriendEnergy(object sender, calmefen.Base.BaseEventArg arg)
    {
        GameDataEventArgs.GiveFriendEnergyArg argTmp = arg as GameDataEventArgs.GiveFriendEnergyArg;
        var userService = Alsanor.Hex4.ModelInstance.Instance.user;
        var pitayaService  = Alsanor.Hex4.ModelInstance.Instance.pitayaService;
        var settingsService = Alsanor.Hex4.ModelInstance.Instance.settings;
        var saveUserSerivce = Alsanor.Hex4.ModelInstance.Instance.saveUser;

        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);

        // The cooldown is stored as one minute before now and is written before the request, so it
        // is set even when the send fails.
        DateTime nowMins = GlobalUtility.TimeNow.AddMinutes(-1);
        userService.friend_send_cd[argTmp.friendID] = nowMins.ToString();
        pitayaService.sendMail("heart", argTmp.friendID, 1, (string json) =>
            {
                try
                {
                    JSONNode data = JSON.Deserialize(json);
                    int status = data == null? -1 : data.GetInt("status", 0);
                    if (status == 200)
                    {
                        // Friend points are added only on a 200 reply, then saved; the refresh and
                        // achievement events follow the save.
                        userService.friendPoint += settingsService.sendHeartFriendPoint;
                        saveUserSerivce.Dispatch(true);

                        this.InvokeEvent(new UIEventArgs.FriendRefreshGiveHeart());
                        this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Send_Energy, 1, false));
                        this.InvokeEvent(new GameDataEventArgs.AchievementSaveArg());
                    }
                    else
                    {
                        ShowConnectErrorView();
                    }
                }
                catch (Exception e)
                {
                    Alsanor.Hex4.Log.Warning("Failed to send energy: " + json, e.Message);
                }
            });
    }

    private void OnAskFriendEnergy(object sender, calmefen.Base.BaseEventArg arg)
    {
        GameDataEventArgs.AskFriendEnergyArg argTmp = arg as GameDataEventArgs.AskFriendEnergyArg;
        var userService = Alsanor.Hex4.ModelInstance.Instance.user;
        var pitayaService  = Alsanor.Hex4.ModelInstance.Instance.pitayaService;

        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);

        // One ask_heart mail goes out per friend ID, each with its own cooldown entry and
        // callback; a 200 reply triggers nothing further.
        for (int i = 0; i < argTmp.friendIDs.Count; i++)
        {
            DateTime nowMins= GlobalUtility.TimeNow.AddMinutes(-1);
            userService.friend_request_cd[argTmp.friendIDs[i]] = nowMins.ToString();
            pitayaService.sendMail("ask_heart", argTmp.friendIDs[i], 1, (string json) =>
                {
                    try
                    {
                        JSONNode data = JSON.Deserialize(json);
                        int status = data == null? -1 : data.GetInt("status", 0);
                        if (status == 200)
                        {
                        }
                        else
                        {
                            ShowConnectErrorView();
                        }
                    }
                    catch (Exception e)
                    {
                        Alsanor.Hex4.Log.Warning("Failed to ask energy: " + json, e.Message);
                    }
                });
        }
    }

    private void OnRefreshMapScreenAllFriendLevelProgressCallBack(object sender, calmefen.Base.BaseEventArg arg)
    {
        var userService = Alsanor.Hex4.ModelInstance.Instance.user;
        //refresh map friend level progress
        UIEventArgs.SetMapScreenFriendLevelProgressArg setProgressArg = new UIEventArgs.SetMapScreenFriendLevelProgressArg();
        // Resends the level IDs already in mainLevelsProgress without fetching anything.
        foreach (var progress in userService.mainLevelsProgress)
        {
            setProgressArg.levelIDs.Add(progress.Key);
        }
        this.InvokeEvent(setProgressArg);
    }

    private void OnPrepareDeleteFriend(object sender, calmefen.Base.BaseEventArg arg)
    {
        GameDataEventArgs.PrepareDeleteFriendArg tmpArg = arg as GameDataEventArgs.PrepareDeleteFriendArg;
        // The deletion runs only from the popup's OK callback; tmpArg is captured so the ID is
        // still there when OK is clicked.
        calmefen.UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg {
            viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Confirm,
            content = "delete_friend_tips",
            onClickConfirmOKCallBack = () =>
            {
                ConfirmDeleteFriend(tmpArg.friendID);
            }});


    }

    private void ConfirmDeleteFriend(string friendID)
    {
        // A missing ID is logged as an error and no request is sent.
        if (string.IsNullOrEmpty(friendID))
        {
            calmefen.Log.Error("Delete friend error: no friend id");
            return;
        }
        var service = Alsanor.Hex4.ModelInstance.Instance.pitayaService;
        service.deleteFriend(friendID, true, OnConfirmDeleteFriendCallBack);
    }

    private void OnConfirmDeleteFriendCallBack(string json)
    {
        try
        {
            JSONNode data = JSON.Deserialize(json);
            int status = data == null? -1 : data.GetInt("status", 0);
            // On success the remaining friend list from the reply is reloaded the same way as
            // after a refresh.
            if (status == 200)
            {
                JSONNode node = data.GetNode("data", null);
                JSONArray deletedIds = node.GetCollection("deleted", null);

                JSONArray friends = node.GetCollection("friends", null);
                GetFriendDatasFromIds(friends);

            }
            else
            {
                ShowConnectErrorView();
            }

        }
        catch (Exception e)
        {
            Alsanor.Hex4.Log.Warning("Failed to delete friend data: " + json, e.Message);
        }
    }

    private void ShowConnectErrorView()
    {
        // The one popup used for non-success replies across the callbacks in this class.
        calmefen.UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg {
            viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.ConnectionError,
            content = "connection_error"});
    }
}
