/*
 * Rebuilds a list of buttons on both open and resume, one for each ID in matchNoticeList that
 * allNotices holds, in the list's order. Tapping a row opens NoticeDetailView_UGUI with that ID
 * and no auto popup flag, so closing the detail does not chain to other notices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;
using Pitaya.Services;

/// <summary>
/// News list: one row per notice the server matched for this player, titled by the notice; a row
/// opens that notice's detail.
/// </summary>
public class NoticeView_UGUI : MonoBehaviour
{
    public ListView listView;

    public void OnUIOpen(BaseEventArg arg)
    {
        RefreshView();
    }

    public void OnUIResume(BaseEventArg arg)
    {
        RefreshView();
    }

    public void OnUIClose(BaseEventArg arg)
    {
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickClose();
    }

    public void OnClickNotice(int noticeID)
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            UIManager.OpenUI<NoticeDetailView_UGUI>(new UIViewArgs.OpenNoticePopUpViewArg() { currentNoticeID = noticeID });
        });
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
        UIManager.CloseUI<NoticeView_UGUI>();
    }

    void RefreshView()
    {
        IPitayaService pitayaService = ModelInstance.Instance.pitayaService;
        // Cleared first so that a resume does not add the rows twice; a null list leaves the view
        // empty.
        listView.ClearItem(false);
        if (pitayaService.matchNoticeList == null)
        {
            return;
        }
        foreach (int noticeID in pitayaService.matchNoticeList)
        {
            Notice notice;
            if (!pitayaService.allNotices.TryGetValue(noticeID, out notice))
            {
                // IDs without a notice are skipped instead of becoming blank rows.
                continue;
            }
            GameObject item = listView.PopItemFromCacheOrCreateFromModel();
            item.GetComponentInChildren<Text>().text = notice.title;
            Button button = item.GetComponent<Button>();
            // A cached item can still hold the listener from an earlier fill; without this removal
            // one tap could open several notices.
            button.onClick.RemoveAllListeners();
            // Since C# 5 a foreach variable is captured once per iteration, so each button keeps
            // its own noticeID.
            button.onClick.AddListener(() => OnClickNotice(noticeID));
            listView.AddItem(item);
        }
    }
}
