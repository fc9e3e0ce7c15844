/*
 * Runs a share popup that posts a screenshot or link to Facebook, LINE, Twitter or Instagram, and
 * grants a task's share reward at most once. OnUIOpen records how the view was opened: a task
 * argument goes into a static field, and any other argument is kept as a picture argument. Each
 * button handler logs an AppsFlyer event and then calls shareToTarget. That method grants the
 * reward, raises the task and achievement events, hands off to the platform SDK, schedules the
 * view to close and logs the share. Every platform result ends in the static ShareResultCallback,
 * which shows a localized tip popup unless a popup is already open.
 */
using UnityEngine;
using System.Collections.Generic;
using calmefen.Base;
using Facebook.Unity;
using Pitaya.Services;
using Alsanor.Hex4;

public class GameTaskShareView_UGUI : MonoBehaviour
{
	/// <summary>
	/// Chooses the branch in shareToTarget; any value outside these four falls to the default case,
	/// which posts nothing.
	/// </summary>
	public enum ShareTarget
	{
		FACEBOOK,
		LINE,
		TWITTER,
		INSTAGRAM
	}

    /// <summary>
    /// Read on every access, so the text always carries the current invite ID formatted into
    /// "screen_shot_desc"; the LINE and Twitter properties below build the same text.
    /// </summary>
    private string FB_SHARE_MESSAGE
    {
        get
        {
            return calmefen.Base.Localization.GetTextFormat("screen_shot_desc", PitayaService.Instance.GetInviteID());
        }
    }
    private string LINE_SHARE_MESSAGE
    {
        get
        {
            return calmefen.Base.Localization.GetTextFormat("screen_shot_desc", PitayaService.Instance.GetInviteID());
        }
    }
    private string TWITTER_SHARE_MESSAGE
    {
        get
        {
            return calmefen.Base.Localization.GetTextFormat("screen_shot_desc", PitayaService.Instance.GetInviteID());
        }
    }

    /// <summary>
    /// Hashtags passed to Twitter.Compose with the screenshot and message.
    /// </summary>
    private string[] TWITTER_SHARE_TAG = { "#キキララ" };

    /// <summary>
    /// Shown when a task argument opens the view and hidden for picture shares, matching whether a
    /// share reward can be granted.
    /// </summary>
    public GameObject rewardDescriptObj;

    /// <summary>
    /// Static, so the last task argument outlives this view instance, and every OnUIOpen overwrites
    /// it.
    /// </summary>
    static UIViewArgs.OpenTaskShareViewArg taskopenArg;
    UIViewArgs.OpenPictureShareViewArg sharePicutreBookOpenArg;


    public void OnUIInit(BaseEventArg arg)
    {
    }
    public void OnUIOpen(BaseEventArg arg)
    {
        // The "as" cast yields null for a picture-share argument, which clears any task argument
        // left over from an earlier opening.
        taskopenArg = arg as UIViewArgs.OpenTaskShareViewArg;
        if (taskopenArg != null)
        {
            rewardDescriptObj.SetActive(true);
        }
        else
        {
            sharePicutreBookOpenArg = arg as UIViewArgs.OpenPictureShareViewArg;
            rewardDescriptObj.SetActive(false);
        }
		
    }
    public void OnUIHide(BaseEventArg arg)
    {
    }
    public void OnUIResume(BaseEventArg arg)
    {
    }
    public void OnUIClose(BaseEventArg arg)
    {
    }

    /// <summary>
    /// Plays the button sound and starts the small-view close animation rather than removing the
    /// view directly.
    /// </summary>
    public void OnCloseBt()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
		GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
    }

    /// <summary>
    /// Closes the view through UIManager at once, with no sound or animation.
    /// </summary>
    public void SmallViewClose ()
    {
		calmefen.UIManager.CloseUI<GameTaskShareView_UGUI>();
    }

/// <summary>
/// Does its side effects before posting: the reward, events and achievement count happen even if
/// the platform share is later cancelled or cannot start.
/// </summary>
void shareToTarget (ShareTarget target)
	{
		ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
	    // Blocks UI input for 2 seconds so the share buttons cannot be pressed again while the
	    // share starts.
	    BlockInput.Instance.LockUI(2f);
        if (taskopenArg != null)
        {
            // The list of shared task IDs makes the reward one-time: on the first share of task
            // 12, the mail is added, 12 is recorded and the user is saved; on a later share of
            // task 12 this block is skipped.
            bool isGiveReward = ModelInstance.Instance.user.completeSharedPuzzleTaskIDList.Contains(taskopenArg.currentTaskId);
            if (!isGiveReward)
            {
                var data = ModelInstance.Instance.taskConfig.GetTask(taskopenArg.currentTaskId);
                ModelInstance.Instance.user.AddLocalMail(data.sharereward);

                //因為分享後有互動格式所以要在這邊發送獎勵並下次不能重複給獎勵
                ModelInstance.Instance.user.completeSharedPuzzleTaskIDList.Add(taskopenArg.currentTaskId);
                // Saves the user straight away so the recorded task ID and the queued mail persist
                // together.
                ModelInstance.Instance.saveUser.Dispatch(false);
            }
        }

        // Unlike the reward block above, this skips a task ID of 0.
        if (taskopenArg != null && taskopenArg.currentTaskId != 0) {
            this.InvokeEvent(new GameDataEventArgs.TaskShareSuccessArg {
                taskId = taskopenArg.currentTaskId,
            });
        }

        // Counts one share toward the share achievement on every call, whatever the target or
        // outcome.
        this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Share, 1, false));

        switch (target)
        {
            case ShareTarget.FACEBOOK:
                ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
                BlockInput.Instance.LockUI(0.5f);
                var icode = PitayaService.Instance.GetInviteID();
                SystemLanguage curLang = calmefen.Localization.GetCurrentLanguage();
                var shareUrl = string.Empty;
                var fileName = "share_";
                var fileExt = ".html";
                var lan = curLang.ToString();
                // Picks the static page and language tag: Japanese gives share_Japanese.html with
                // "Japanese", any Chinese variant gives share_Chinese.html with "Chinese", and
                // anything else gives share_English.html with "English".
                if (curLang == SystemLanguage.Japanese)
                {
                    shareUrl = fileName + curLang.ToString() + fileExt;
                    lan = curLang.ToString();
                }
                else if (curLang == SystemLanguage.ChineseSimplified
                    || curLang == SystemLanguage.ChineseTraditional
                    || curLang == SystemLanguage.Chinese)
                {
                    shareUrl = fileName + "Chinese" + fileExt;
                    lan = "Chinese";
                }
                else
                {
                    //預設為英文
                    //ex: share_English.html
                    shareUrl = ("share_English" + fileExt);
                    lan = "English";
                }

                // The static folder is shared by the language pages and by the preview image used
                // below.
                var resourceUrl = ServiceConsts.GetResourceURL() + "/HotUpdate/static/";
                var shareHtmlUrl = resourceUrl + shareUrl;
                // Without a task argument this page URL, with the invite ID appended, is the link
                // that gets shared.
                shareHtmlUrl += "&icode=" + PitayaService.Instance.GetInviteID();

                //圖片分享連結
                //目前直接使用picture欄位當作分享圖片名稱，XXXX.png
                var fbShareURL = shareHtmlUrl;
                // For a task share, the link points to the user data server's share endpoint and
                // carries the image URL, invite ID, language and localized description. For
                // example, picture "p01" gives task_share_images/p01.png and the description key
                // "p01_share".
                if (taskopenArg != null)
                {
                    var shareImageUrl = Alsanor.Hex4.ServiceConsts.GetResourceURL() + "/HotUpdate/static/task_share_images/" + taskopenArg.picture + ".png";
                    fbShareURL = Alsanor.Hex4.ServiceConsts.user_data_server_host + "/share/?share=" + shareImageUrl;
                    fbShareURL += "&icode=" + PitayaService.Instance.GetInviteID();
                    fbShareURL += "&lang=" + lan;
                    fbShareURL += "&desc=" + Localization.GetTextFormat(taskopenArg.picture + "_share");
                }

                // The fixed preview thumbnail attached to every Facebook link share.
                var imageURL = resourceUrl + "images/share_facebook_256256.jpg";
                // A result with a PostId only logs a message and opens no popup. Every other
                // outcome, cancellation and error included, passes Success to ShareResultCallback.
                FB.ShareLink(
                    contentURL: new System.Uri(fbShareURL),
                    contentTitle: "",
                    contentDescription: "",
                    photoURL: new System.Uri(imageURL),
                    callback: (IShareResult result) => {

                        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                        {
                            Debug.Log("FeedShare Error: " + result.Error);
                            ShareResultCallback(SWorker.SocialWorkerResult.Success);
                        }
                        else if (!string.IsNullOrEmpty(result.PostId))
                        {
                            // Print post identifier of the shared content
                            Debug.Log("FeedShare success" + " PostId = " + result.PostId);
                        }
                        else
                        {
                            // Share succeeded without postID
                            Debug.Log("FeedShare success!");
                            ShareResultCallback(SWorker.SocialWorkerResult.Success);
                        }
                    }
                );

                break;
            case ShareTarget.LINE:
                bool isLineInstall = true;
                // The initial true is always overwritten by the Android install check; if LINE is
                // missing, a "not_install_line" popup opens instead of posting.
                isLineInstall = GlobalGameFunction.IsLineInstall_Android();

                if (isLineInstall)
                {
                    // Posts the localized message with the saved screenshot file and sends the
                    // result straight to ShareResultCallback.
                    SWorker.SocialWorker.PostLine(LINE_SHARE_MESSAGE, Pitaya.Services.PitayaService.ScreenshotFileName(), ShareResultCallback);
                }
                else
                {
                    calmefen.UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
                        {
                            viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Common,
                            content = "not_install_line"
                        });
                }

                break;
            case ShareTarget.TWITTER:
                
                // An existing session composes the tweet at once. Otherwise Compose runs only
                // after a successful login, and a failed login does nothing, so no result popup
                // appears.
                TwitterKit.Unity.TwitterSession twitterSession = TwitterKit.Unity.Twitter.Session;
                if (twitterSession != null)
                {
                    TwitterKit.Unity.Twitter.Compose(twitterSession, "file://" + Pitaya.Services.PitayaService.ScreenshotFileName(), TWITTER_SHARE_MESSAGE, TWITTER_SHARE_TAG, TwitterShareSuccess, TwitterShareError, TwitterShareCancel);
                }
                else
                {
                    TwitterKit.Unity.Twitter.LogIn((TwitterKit.Unity.TwitterSession obj) =>
                    {
                        TwitterKit.Unity.Twitter.Compose(obj, "file://" + Pitaya.Services.PitayaService.ScreenshotFileName(), TWITTER_SHARE_MESSAGE, TWITTER_SHARE_TAG, TwitterShareSuccess, TwitterShareError, TwitterShareCancel);
                    }, (TwitterKit.Unity.ApiError obj) =>
                    {
                    });
                }
                break;
            case ShareTarget.INSTAGRAM:
                bool isInstagramInstall = true;
                isInstagramInstall = GlobalGameFunction.IsInstagramInstall_Android();

                if (isInstagramInstall)
                {
                    // Instagram gets only the screenshot file, with no text; if the app is
                    // missing, a "not_install_instagram" popup opens instead.
                    SWorker.SocialWorker.PostInstagram(Pitaya.Services.PitayaService.ScreenshotFileName(), ShareResultCallback);
                }
                else
                {
                    calmefen.UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
                            {
                                viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Common,
                                content = "not_install_instagram",
                                onClickConfirmOKCallBack = () => { }
                            });
                }

                break;
            default:
                break;
        }



        // The close is queued on the main thread 0.1 seconds later, whatever the platform result.
        // This is why ShareResultCallback is static: results arriving after the view has gone
        // still need no instance.
        Loom.QueueOnMainThread(() =>
        {
            OnCloseBt();
        }, 0.1f);

        // Sends the server log last, and only for task shares.
        TrackEvent();
    }

    /// <summary>
    /// All three Twitter outcomes report Success to ShareResultCallback.
    /// </summary>
    void TwitterShareSuccess(string obj)
    {
        ShareResultCallback(SWorker.SocialWorkerResult.Success);
    }
    void TwitterShareError(TwitterKit.Unity.ApiError obj)
    {
        ShareResultCallback(SWorker.SocialWorkerResult.Success);
    }
    void TwitterShareCancel()
    {
        ShareResultCallback(SWorker.SocialWorkerResult.Success);
    }

    /// <summary>
    /// Maps the result to a localization key, defaulting to "share_success_tips" for any unlisted
    /// value, and locks input for 1.2 seconds.
    /// </summary>
    static void ShareResultCallback(SWorker.SocialWorkerResult obj)
    {
        BlockInput.Instance.LockUI(1.2f);
        string shareResult = "share_success_tips";
        switch (obj)
        {
            case SWorker.SocialWorkerResult.Success:
                MonoBehaviour.print("Share Success");
                shareResult = "share_success_tips";
                var savepos = calmefen.UIManager.GetUIComponent<GameTaskView_UGUI>();
            
                break;

            case SWorker.SocialWorkerResult.Error:
                shareResult = "share_error_tips";
                MonoBehaviour.print("Share Error");
                break;

            case SWorker.SocialWorkerResult.NotAvailable:
                shareResult = "share_not_available_tips";
                MonoBehaviour.print("Share NotAvailable");
                break;
        }

        // If a popup is already open, such as a not-installed message, no result tip is stacked on
        // top of it.
        var win = calmefen.UIManager.GetUIComponent<PopupMessageView_UGUI>();
        var isExist = win != null;
        if (isExist)
        {
            return;
        }

        // Opens the tip 0.3 seconds later on the main thread, since platform callbacks may arrive
        // on another thread.
        Loom.QueueOnMainThread(() =>
        {
            calmefen.UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
                {
                    viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Common,
                    content = shareResult,
                    onClickConfirmOKCallBack = () => { }
                });
        }, 0.3f);
    }


    /// <summary>
    /// Each button handler sends its own AppsFlyer event with an empty value dictionary before
    /// starting the share.
    /// </summary>
    public void FacebookBt()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent("af_share_by_facebook", eventValue);

        shareToTarget(ShareTarget.FACEBOOK);
    }
    public void TwitterShareBt()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent("af_share_by_twitter", eventValue);

        shareToTarget(ShareTarget.TWITTER);
    }
    public void InstagramShareBt()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent("af_share_by_instagram", eventValue);

        shareToTarget(ShareTarget.INSTAGRAM);
    }

    public void LineBt()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent("af_share_by_line", eventValue);

        shareToTarget(ShareTarget.LINE);
    }

    /// <summary>
    /// Logs "task_share" with the task ID to the server; picture shares are not logged.
    /// </summary>
    private void TrackEvent()
    {
        if(taskopenArg != null)
        {
            List<object> parameters = new List<object>();
            parameters.Add(taskopenArg.currentTaskId);
            ModelInstance.Instance.pitayaService.SendLogInfo("task_share", parameters);
        }  
    }

	void OnDestroy ()
	{
		// Removes this object's event registrations so no handlers remain after the view is
		// destroyed.
		this.gameObject.RemoveAllEvent();
	}
}
