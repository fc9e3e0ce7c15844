/*
 * Fills the view from one notice in pitayaService.allNotices, chosen by the open argument or,
 * without one, by the first matched notice. A web jump opens its URL and leaves the view open,
 * while a view jump records the view's name and starts the close animation. SmallViewClose then
 * closes the view and does one of three things, in this order: it follows a recorded jump, opens
 * the next auto popped notice, or runs the close action. The close action is handed from each auto
 * popped notice to the next, so it runs only once the chain ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;
using Pitaya.Services;

/// <summary>
/// One notice: title, subtitle, date, text and picture, with a button for the notice's jump to a
/// view or a web page. Auto popped notices show one after another through matchNoticePopUp; the
/// close action runs after the last.
/// </summary>
public class NoticeDetailView_UGUI : MonoBehaviour
{
    public Text textTitle;
    public Text textSubtitle;
    public Text textDate;
    public Text textContent;
    public RawImage imagePicture;
    public GameObject buttonJump;

    /// <summary>
    /// Null whenever the last looked-up ID was missing, because TryGetValue writes null on a miss;
    /// the jump button and the popup chain then do nothing.
    /// </summary>
    private Notice _notice;
    private bool _isAutoPopUp = false;
    private Action _onCloseAction;
    private string _jumpViewName = null;

    /// <summary>
    /// Without an argument it shows the first matched notice.
    /// </summary>
    public void OnUIOpen(BaseEventArg arg)
    {
        IPitayaService pitayaService = ModelInstance.Instance.pitayaService;
        var popUpArg = arg as UIViewArgs.OpenNoticePopUpViewArg;
        // Reset before the argument is read, so an open without a popup argument is never part of
        // the chain and carries no close action.
        _isAutoPopUp = false;
        _onCloseAction = null;
        _jumpViewName = null;
        int noticeID;
        if (popUpArg != null)
        {
            noticeID = popUpArg.currentNoticeID;
            _isAutoPopUp = popUpArg.autoPopUp;
            _onCloseAction = popUpArg.onCloseAction;
        }
        else if (pitayaService.matchNoticeList != null && pitayaService.matchNoticeList.Count > 0)
        {
            noticeID = pitayaService.matchNoticeList[0];
        }
        else
        {
            Log.Error("NoticeDetailView_UGUI OnUIOpen error: no notice to show");
            return;
        }
        RefreshView(noticeID);
    }

    public void OnUIResume(BaseEventArg arg)
    {
        // Resume reads its argument again, so its state is reset just as on a fresh open.
        OnUIOpen(arg);
    }

    public void OnUIClose(BaseEventArg arg)
    {
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickClose();
    }

    public void OnClickJump()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            if (_notice == null)
            {
                return;
            }
            // Jump types other than web and view do nothing here.
            if (_notice.jump_type == (int)Notice.JumpType.Jump_To_Web)
            {
                Application.OpenURL(_notice.jump_site);
            }
            else if (_notice.jump_type == (int)Notice.JumpType.Jump_To_View)
            {
                _jumpViewName = _notice.jump_site;
                GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
            }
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

    /// <summary>
    /// A jump to a view opens that view instead of the next auto popped notice.
    /// </summary>
    public void SmallViewClose()
    {
        UIManager.CloseUI<NoticeDetailView_UGUI>();
        if (!string.IsNullOrEmpty(_jumpViewName))
        {
            // Copied and cleared before the jump, so a later close does not jump a second time.
            string viewName = _jumpViewName;
            _jumpViewName = null;
            UIJump.Jump(viewName);
            return;
        }
        if (_isAutoPopUp && _notice != null)
        {
            var popUps = ModelInstance.Instance.pitayaService.matchNoticePopUp;
            // For a list [7, 3, 9], showing 3 gives next = 2 and opens 9, while showing 9 gives
            // next = 3 = Count and ends the chain. An ID missing from the list gives IndexOf = -1,
            // so next = 0, which also ends it.
            int next = popUps.IndexOf(_notice.ID) + 1;
            if (next > 0 && next < popUps.Count)
            {
                UIManager.OpenUI<NoticeDetailView_UGUI>(new UIViewArgs.OpenNoticePopUpViewArg()
                {
                    currentNoticeID = popUps[next],
                    autoPopUp = true,
                    onCloseAction = _onCloseAction
                });
                return;
            }
        }
        // Runs once per chain, because every earlier view in the chain returned after opening the
        // next one.
        if (_onCloseAction != null)
        {
            _onCloseAction();
        }
    }

    void RefreshView(int noticeID)
    {
        // On a miss _notice becomes null and the texts keep their previous values.
        if (!ModelInstance.Instance.pitayaService.allNotices.TryGetValue(noticeID, out _notice))
        {
            Log.Error("NoticeDetailView_UGUI RefreshView error: not find notice id=" + noticeID);
            return;
        }
        textTitle.text = _notice.title;
        textSubtitle.text = _notice.subtitle;
        textDate.text = _notice.date;
        textContent.text = _notice.content;
        buttonJump.SetActive(_notice.jump_type != (int)Notice.JumpType.Cant_Jump);

        // Hidden until the texture arrives, so an earlier picture is not shown in the meantime;
        // the file name is passed as both the local and the remote name.
        imagePicture.gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(_notice.picture))
        {
            ModelInstance.Instance.pitayaService.loadTextureFile(_notice.picture, _notice.picture, (texture, file) =>
            {
                // this != null is Unity's test for a destroyed object, so a late callback does not
                // touch a closed view; a null texture leaves the picture hidden.
                if (this != null && texture != null)
                {
                    imagePicture.texture = texture;
                    imagePicture.gameObject.SetActive(true);
                }
            });
        }
    }
}
