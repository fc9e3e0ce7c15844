/*
 * Draws the friends' heads and the current user's head beside one map level, and animates the
 * user's head from one level marker to another. SetView reads the level's entries from the user
 * model's progress dictionary, destroys this object when there are none, and fills the list with
 * friend heads. MoveSelfHeadToTarget moves the user's entry to another level, refreshes both
 * markers through events, saves the user and may then open the level start view. _currentLevelID,
 * set by SetView, is what the click, refresh and move methods work from.
 */
using UnityEngine;
using Alsanor.Hex4;
using calmefen;
using System.Collections.Generic;

public class LevelProgressTips : MonoBehaviour {
    public ListView listviewFriend;
    public GameObject panelHeadIconMe;
    public UnityEngine.UI.Image imageHeadIconMe;

    /// <summary>
    /// Level shown by the last SetView call; 0 until then.
    /// </summary>
    private int _currentLevelID = 0;
    /// <summary>
    /// True when the level's entries include the current user, which also controls whether
    /// panelHeadIconMe is shown.
    /// </summary>
    private bool _isSelf = false;

    void OnDestroy() {
        EventManagerExtensionsClass.RemoveAllEvent(this);
    }

    public void SetView(int levelID) {
        // Ids of zero or below are rejected before _currentLevelID changes.
        if (levelID <= 0) {
            Debug.LogError("LevelProgressTips SetView error: invalid level id=" + levelID);
            return;
        }
        IUser userService = ModelInstance.Instance.user;
        string selfUserID = ModelInstance.Instance.pitayaService.GetPitayaUserIDData().user_id;
        _currentLevelID = levelID;
        // A level with no progress entry, or with an empty one, has nothing to show, so the marker
        // removes itself.
        if (!userService.mainLevelsProgress.ContainsKey( levelID )) {
            UnityHelper.SafeDestroy(gameObject);
            return;
        }

        listviewFriend.ClearItem(false);
        Dictionary<string, LevelProgressInfo> info = userService.mainLevelsProgress[levelID];
        bool isFirstFriend = true;
        if (info.Count == 0) {
            UnityHelper.SafeDestroy(gameObject);
            return;
        }
        _isSelf = false;
        // The user's own entry is not added as a list item; it only sets _isSelf. The first other
        // entry in dictionary order gets the first-friend background and the only click listener.
        foreach(var item in info) {
            if(item.Value.userID == selfUserID) {
                _isSelf = true;
            }else {
                LevelProgressFriendHead head = listviewFriend.PopItemFromCacheOrCreateFromModel().GetComponent<LevelProgressFriendHead>();
                head.SetView(isFirstFriend, item.Value);
                if (isFirstFriend) {
                    head.AddClickListener(OnClickShowProgressViewCallBack);
                }
                isFirstFriend = false;
                listviewFriend.AddItem(head.gameObject);
            }
        }

        panelHeadIconMe.SetActive(_isSelf);
        if (_isSelf) {
            imageHeadIconMe.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/HeadIcons/" + userService.head);
            // Clearing before adding keeps repeated SetView calls from stacking handlers; the
            // handler reloads the user's head sprite when a RefreshSettingViewArg event arrives.
            EventManagerExtensionsClass.RemoveAllEvent(this);
            EventManagerExtensionsClass.AddEvent<UIEventArgs.RefreshSettingViewArg>(this, (object target, calmefen.Base.BaseEventArg arg) => {
                imageHeadIconMe.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/HeadIcons/" + userService.head);
            });
        }
    }

    public bool IsSelf() {
        return _isSelf;
    }

    public int GetCurrentProgressLevelID() {
        return _currentLevelID;
    }

    public void OnClickShowProgressViewCallBack() {
        UIManager.OpenUI<LevelProgress_UGUI>(new UIViewArgs.OpenLevelProgressViewArg {
            levelID = _currentLevelID
        });
    }

    private void RefreshView() {
        SetView(_currentLevelID);
    }

    /// <summary>
    /// The target's name must parse as its level id. If the head should not move, only the delayed
    /// start view is opened.
    /// </summary>
    public void MoveSelfHeadToTarget(GameObject target, int willOpenLevelID) {
        if (!IsSelfLevelProgress()) {
            Debug.LogError("LevelProgressTips MoveSelfHeadToTarget error: not self level progress");
			return;
        }
        LevelProgressTips levelProgressTipTarget = target.GetComponentInChildren<LevelProgressTips>();
        IUser userService = ModelInstance.Instance.user;
        int targetLevelID = target.name.ToInt();
        string selfUserIDTmp = ModelInstance.Instance.pitayaService.GetPitayaUserIDData().user_id;
        // The head stays put when the target is this level, the target already has stars, or this
        // level has none.
        if(_currentLevelID == targetLevelID ||
            userService.GetLevelData(targetLevelID).star > 0 ||
            userService.GetLevelData(_currentLevelID).star <= 0 ) {
            DelayOpenPreStartView(willOpenLevelID);
            return;
        }
        // With no marker yet at the target, an entry holding only the user id is stored for it and
        // the map is told to refresh. The second lookup relies on that event having created the
        // marker, which is hidden until the move ends.
        if(null == levelProgressTipTarget) {
            userService.SetFriendLevelProgress(targetLevelID, new LevelProgressInfo {
                userID = selfUserIDTmp
            });
            EventManagerExtensionsClass.InvokeEvent(this, new UIEventArgs.SetMapScreenFriendLevelProgressArg(targetLevelID));
            levelProgressTipTarget = target.GetComponentInChildren<LevelProgressTips>();
            levelProgressTipTarget.gameObject.SetActive(false);
        }

        // Moves the user's head panel to the target marker's head panel position, passing 1 as the
        // duration argument.
        var moveToAction = panelHeadIconMe.MoveTo(levelProgressTipTarget.panelHeadIconMe.transform.position, 1);
        // On arrival the user's entry moves from this level to the target with the new max level
        // and star total. RefreshView then redraws or destroys this marker, the target is shown
        // and refreshed, and the user is saved.
        moveToAction.onCompleteFunc += (actionTmp) => {
            var info = userService.GetFriendLevelProgress(_currentLevelID);
            LevelProgressInfo targetInfo = info[selfUserIDTmp];
            targetInfo.maxLevelID = targetLevelID;
            targetInfo.starsCount = userService.allLevelStarsCount;
            userService.RemoveFriendLevelProgress(_currentLevelID, selfUserIDTmp);
            userService.SetFriendLevelProgress(targetLevelID, targetInfo);
            RefreshView();

            levelProgressTipTarget.gameObject.SetActive(true);
            EventManagerExtensionsClass.InvokeEvent(this, new UIEventArgs.SetMapScreenFriendLevelProgressArg(targetLevelID));
            DelayOpenPreStartView(willOpenLevelID);
            ModelInstance.Instance.saveUser.Dispatch(false);
            
        };
    }

    private void DelayOpenPreStartView(int willOpenLevelID) {
        // Ids of zero or below open nothing; otherwise the start view for that level opens after a
        // 0.5 delay through InvokeS.Run.
        if (willOpenLevelID > 0) {
            InvokeS.Run(() => {
                UIManager.OpenUI<MapLevelStartView_UGUI>(new UIViewArgs.OpenMapLevelSelectArgs {
                    level = willOpenLevelID
                });
            }, 0.5f);
        }
    }

    /// <summary>
    /// True only when the level id is positive, the user's head panel is active in the hierarchy,
    /// and the level still has a progress entry.
    /// </summary>
    private bool IsSelfLevelProgress() {
        bool isSelf = false;
        IUser userService = ModelInstance.Instance.user;
        if (_currentLevelID <= 0) {
            Debug.LogError("LevelProgressTips IsSelfLevelProgress error: invalid level id=" + _currentLevelID);
            return isSelf;
        }
        if (!panelHeadIconMe.activeInHierarchy) {
            return isSelf;
        }
        if (!userService.mainLevelsProgress.ContainsKey(_currentLevelID)) {
            Debug.LogError("LevelProgressTips IsSelfLevelProgress error: not found level id=" + _currentLevelID);
            return isSelf;
        }
        isSelf = true;

        return isSelf;
    }
}
