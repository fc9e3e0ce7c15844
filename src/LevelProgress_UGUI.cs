/*
 * Shows the progress entries stored for one map level and rebuilds the list each time the view
 * opens or resumes with an OpenLevelProgressViewArg. RefreshView looks the level up in the user's
 * mainLevelsProgress and adds one item per entry, flagging the entry whose userID equals the
 * Pitaya user id. The back key and the close button both play the small-view close animation, and
 * SmallViewClose closes the view.
 */
using System.Collections.Generic;
using UnityEngine;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;

/// <summary>
/// Everyone whose progress marker stands on a map level, the player included, opened from the
/// level's friend heads.
/// </summary>
public class LevelProgress_UGUI : MonoBehaviour
{
    public ListView listView;

    public void OnUIOpen(BaseEventArg arg)
    {
        RefreshView(arg as UIViewArgs.OpenLevelProgressViewArg);
    }

    public void OnUIResume(BaseEventArg arg)
    {
        RefreshView(arg as UIViewArgs.OpenLevelProgressViewArg);
    }

    public void OnUIClose(BaseEventArg arg)
    {
    }

    /// <summary>
    /// The global back-key handler finds this method by its name, so renaming it stops the back key
    /// from reaching this view.
    /// </summary>
    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickClose();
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
        UIManager.CloseUI<LevelProgress_UGUI>();
    }

    void RefreshView(UIViewArgs.OpenLevelProgressViewArg arg)
    {
        if (arg == null)
        {
            Log.Error("LevelProgress_UGUI RefreshView error: argument is not OpenLevelProgressViewArg");
            return;
        }
        // The list is cleared before the lookup, so a level with no progress entry shows an empty
        // list instead of the previous level's items.
        listView.ClearItem(false);
        Dictionary<string, LevelProgressInfo> progress;
        if (!ModelInstance.Instance.user.mainLevelsProgress.TryGetValue(arg.levelID, out progress))
        {
            return;
        }
        string selfUserID = ModelInstance.Instance.pitayaService.GetPitayaUserIDData().user_id;
        foreach (var info in progress.Values)
        {
            GameObject item = listView.PopItemFromCacheOrCreateFromModel();
            item.GetComponent<LevelProgressItem>().SetView(info.userID == selfUserID, info);
            listView.AddItem(item);
        }
    }
}
