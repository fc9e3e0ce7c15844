/*
 * Drives a watch-an-ad button for one of three placements. The constructor picks the popup
 * content, icons and reward mail key for the placement. Refresh reads per-placement counters from
 * the user's adWatchRecord and decides whether the button is hidden, counting down or clickable.
 * OnClickAdBtnCallback opens a confirm popup whose OK handler records the watch, sends any mail,
 * plays the ad and queues follow-up actions. Refresh seeds the record keys with "0" when they are
 * missing, so it must run before the OK handler or revert read them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;

public class AdBtnController {
    private GameObject adItem;
    private GameObject _adBtn;
    /// <summary>
    /// Optional action queued through Loom.QueueOnMainThreadForDefaultButton after OK is confirmed;
    /// when null, nothing runs.
    /// </summary>
    private Action _popupSureBtnCallBack;

    /// <summary>
    /// Content keys and icon names passed to the popups; the gem and heart placements also have a
    /// display icon for the delayed reward popup.
    /// </summary>
    private const string PLAZA_GEM_CONTENT = "watch_ad_can_reward_a_gem";
    private const string PLAZA_GEM_ICON = "watch_ad_icon";
    private const string PLAZA_DISPLAY_GEM_ICON = "RubyIcon";

    private const string SHOP_HEART_CONTENT = "watch_ad_can_reward_a_heart";
    private const string SHOP_HEART_ICON = "watch_ad_icon";
    private const string SHOP_DISPLAY_HEART_ICON = "HeartIcon";

    private const string STAGE_PROP_CONTENT = "watch_ad_can_reward_a_prop";
    private const string STAGE_PROP_ICON = "watch_ad_icon";

    /// <summary>
    /// Mail keys given to AddLocalMail after a watch; STAGE_PROP has none, so it sends no mail.
    /// </summary>
    private const string PLAZA_GEM_MAIL = "ad_watch_in_plaza";
    private const string SHOP_HEART_MAIL = "ad_watch_in_shop";

    // 广告统计字符串
    private const string preAdWatchDateKey = "ad_watch_date_";
    /// <summary>
    /// Each prefix plus the numeric placement id forms one record key, e.g. "ad_watch_count_" + 2
    /// gives "ad_watch_count_2": the yyyyMMdd day of the counters, the timestamp of the last watch,
    /// and today's watch count, all stored as strings.
    /// </summary>
    private const string preAdWatchLastDateKey = "ad_watch_last_date_";
    private const string preAdWatchCountKey = "ad_watch_count_";

    private int _adid = (int)AD_ID_TYPE.PLZAZ_GEM;
    private string _mailKey = string.Empty;
    private string _content = string.Empty;
    private string _icon = string.Empty;
    private string _displayIcon = string.Empty;
    public enum AD_ID_TYPE {
        PLZAZ_GEM = 1,
        SHOP_HEART = 2,
        STAGE_PROP = 3
    }

    public AdBtnController(GameObject item, GameObject adBtn, AD_ID_TYPE adid) {
        adItem = item;
        _adBtn = adBtn;
        _adid = (int)adid;
        // STAGE_PROP leaves _mailKey and _displayIcon empty, which later skips the mail and the
        // reward popup.
        switch(adid) {
            case AD_ID_TYPE.PLZAZ_GEM: 
                _mailKey = PLAZA_GEM_MAIL;
                _content = PLAZA_GEM_CONTENT;
                _icon = PLAZA_GEM_ICON;
                _displayIcon = PLAZA_DISPLAY_GEM_ICON;
                break;
            case AD_ID_TYPE.SHOP_HEART: 
                _mailKey = SHOP_HEART_MAIL;
                _content = SHOP_HEART_CONTENT;
                _icon = SHOP_HEART_ICON;
                _displayIcon = SHOP_DISPLAY_HEART_ICON;
                break;
            case AD_ID_TYPE.STAGE_PROP: 
                _content = STAGE_PROP_CONTENT;
                _icon = STAGE_PROP_ICON;
                break;
        }
    }

    public void setPopupSureCallback(Action popupSureBtnCallBack) {
        _popupSureBtnCallBack = popupSureBtnCallBack;
    }

    public void Refresh (){
        //广告参数
        var adConfig = ModelInstance.Instance.adConfigDic.GetAdConfig (_adid);
        //年月日
        string year = DateTime.Now.Year.ToString().PadLeft(4, '0');
        string month = DateTime.Now.Month.ToString().PadLeft(2, '0');
        string day = DateTime.Now.Day.ToString().PadLeft(2, '0');
        // Zero padding gives a fixed-width yyyyMMdd number, so comparing it as Int64 orders days
        // correctly; month 3 and day 5 become "0305", and any later day yields a larger value.
        string date = year + month + day;
        //记录广告观看日期
        string ad_watch_date = preAdWatchDateKey + _adid;
        string ad_watch_last_date = preAdWatchLastDateKey + _adid;
        string ad_watch_count = preAdWatchCountKey + _adid;
        // Seeding with "0" keeps the Int64.Parse calls below from missing a key, and a stored day
        // of 0 is lower than any real date, so the first Refresh always takes the reset branch.
        if (!ModelInstance.Instance.user.adWatchRecord.ContainsKey(ad_watch_date)) {
            ModelInstance.Instance.user.adWatchRecord[ad_watch_date] = "0";
        }
        if (!ModelInstance.Instance.user.adWatchRecord.ContainsKey(ad_watch_last_date)) {
            ModelInstance.Instance.user.adWatchRecord[ad_watch_last_date] = "0";
        }
        if (!ModelInstance.Instance.user.adWatchRecord.ContainsKey(ad_watch_count)) {
            ModelInstance.Instance.user.adWatchRecord[ad_watch_count] = "0";
        }
        //最后一次广告观看日期
        var lastAdDate = ModelInstance.Instance.user.adWatchRecord[ad_watch_date];
        //如果当前日期大于记录的日期，则将参数归0
        if (Int64.Parse(date) > Int64.Parse(lastAdDate)) {
            ModelInstance.Instance.user.adWatchRecord[ad_watch_count] = "0";
            ModelInstance.Instance.user.adWatchRecord[ad_watch_date] = date;
            ModelInstance.Instance.user.adWatchRecord[ad_watch_last_date] = "0";
            ModelInstance.Instance.saveUser.Dispatch(false);
        }
        long currentTime = GlobalUtility.GetTimeStamp(true);
        // lastTime is when the cooldown ends; a last-watch value of "0" puts it far in the past,
        // so no countdown shows.
        long lastTime = Int64.Parse(ModelInstance.Instance.user.adWatchRecord[ad_watch_last_date]) + adConfig.interval;
        //间隔剩余时间
        long interval = lastTime - currentTime;
        //UI
        GameObject deadTimeTxt = _adBtn.transform.Find ("DeadTimeTxt").gameObject;
        GameObject mask = _adBtn.transform.Find ("Mask").gameObject;

        // The daily limit is checked first, so reaching adConfig.times hides the button even while
        // a cooldown is still running.
        if (Int64.Parse(ModelInstance.Instance.user.adWatchRecord[ad_watch_count]) >= adConfig.times) {
            _adBtn.SetActive(false);
        } else if (interval > 0){
            _adBtn.SetActive(true);
            _adBtn.GetComponent<Button>().enabled = false;
            string leftTime = GlobalUtility.GetSecondString(interval);
            deadTimeTxt.GetComponent<Text>().text = leftTime;
            deadTimeTxt.SetActive (true);
            mask.SetActive (true);
        } else {
            _adBtn.GetComponent<Button>().enabled = true;
            deadTimeTxt.SetActive (false);
            mask.SetActive (false);
            // Once the cooldown is over, the button is shown only if AdService reports an ad
            // ready.
            _adBtn.SetActive (AdService.Instance.IsAdReady());
        }
        //如果非日本则关闭看广告按钮
        if (calmefen.Localization.GetCurrentLanguage() != SystemLanguage.Japanese) {
            adItem.SetActive (false);
        }
    }

    /// <summary>
    /// Nothing is recorded when the popup opens; counting, saving and playing the ad happen only in
    /// the confirm callback.
    /// </summary>
    public void OnClickAdBtnCallback (){
		calmefen.UIManager.OpenUI< PopupMessageView_UGUI > (new UIViewArgs.OpenPopupMessageViewArg {
            viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.AdWatch,
            content = _content,
            propsIconName = _icon,
            onClickConfirmOKCallBack = () => {
                BlockInput.Instance.LockUI(0.5f);
                ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
                
                string ad_watch_count = preAdWatchCountKey + _adid;
                string ad_watch_last_date = preAdWatchLastDateKey + _adid;

                // Reads the count that Refresh seeded, adds one and stores the current timestamp,
                // which starts a new cooldown.
                long countValue = Int64.Parse(ModelInstance.Instance.user.adWatchRecord[ad_watch_count]);
                countValue += 1;
                ModelInstance.Instance.user.adWatchRecord[ad_watch_count] = countValue.ToString();
                ModelInstance.Instance.user.adWatchRecord[ad_watch_last_date] = GlobalUtility.GetTimeStamp(true).ToString();

                ModelInstance.Instance.saveUser.Dispatch(false);

                // Refresh runs after the counters change, so the button at once shows the new
                // cooldown or hides at the daily limit.
                Refresh();
                //此时应该发奖励邮件
                if (!_mailKey.Equals(string.Empty)) {
                    ModelInstance.Instance.user.AddLocalMail(_mailKey, -1, string.Empty, string.Empty);
                    ModelInstance.Instance.saveUser.Dispatch (true);
                }
                
                AppsFlyerTrackEvent((AD_ID_TYPE)_adid);
                // Only the gem and heart placements queue the reward popup, with a 3f delay, using
                // _displayIcon.
                if (_adid == (int)AD_ID_TYPE.PLZAZ_GEM || _adid == (int)AD_ID_TYPE.SHOP_HEART) {
                    Loom.QueueOnMainThread(()=>{
                        calmefen.UIManager.OpenUI< PopupMessageView_UGUI > (new UIViewArgs.OpenPopupMessageViewArg {
                            viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.GetRewardDetal,
                            content = "watch_ad_reward_get",
                            propsIconName = _displayIcon
                        });
                    }, 3f);
                }
                Loom.QueueOnMainThreadForDefaultButton(()=>{
                    if (_popupSureBtnCallBack != null) {
                        _popupSureBtnCallBack ();
                    }
                });
                // The music stops while the ad plays; OnAdVedioFinish, subscribed to
                // onFinishVedio, crossfades back to the world map music.
                AdService.Instance.PlayAd();
                ModelInstance.Instance.audioService.StopMusic();
                AdService.Instance.onFinishVedio += OnAdVedioFinish;
            }
        });
    }

    private void OnAdVedioFinish() {
        ModelInstance.Instance.audioService.Crossfade(MusicStreamId.WorldMap);
        Debug.LogError ("OnAdVedioFinish-GoonPlayMusic");
    }

    /// <summary>
    /// Sends one AppsFlyer rich event per placement, each with an empty value dictionary.
    /// </summary>
    private void AppsFlyerTrackEvent(AD_ID_TYPE adType) {
        if (adType == AD_ID_TYPE.PLZAZ_GEM) {
            Dictionary<string, string> eventValue = new Dictionary<string, string>();
            AppsFlyer.trackRichEvent ("af_get_diamonds_by_watch_video_ad", eventValue);
        }
        if (adType == AD_ID_TYPE.SHOP_HEART) {
            Dictionary<string, string> eventValue = new Dictionary<string, string>();
            AppsFlyer.trackRichEvent ("af_get_energy_by_watch_video_ad", eventValue);
        }
        if (adType == AD_ID_TYPE.STAGE_PROP) {
            Dictionary<string, string> eventValue = new Dictionary<string, string>();
            AppsFlyer.trackRichEvent ("af_get_luck_bonus_by_watch_video_ad", eventValue);
        }
    }

    /// <summary>
    /// Static, so it works without an instance: lowers today's count by count, sets the last-watch
    /// time to "0" so the next Refresh shows no cooldown, and saves; it reads keys that Refresh
    /// seeds.
    /// </summary>
    public static void revert(AD_ID_TYPE adid, int count) {
        string ad_watch_count = preAdWatchCountKey + (int)adid;
        string ad_watch_last_date = preAdWatchLastDateKey + (int)adid;

        long countValue = Int64.Parse(ModelInstance.Instance.user.adWatchRecord[ad_watch_count]);
        countValue -= count;
        ModelInstance.Instance.user.adWatchRecord[ad_watch_count] = countValue.ToString();
        ModelInstance.Instance.user.adWatchRecord[ad_watch_last_date] = "0";
        ModelInstance.Instance.saveUser.Dispatch(true);
    }
}
