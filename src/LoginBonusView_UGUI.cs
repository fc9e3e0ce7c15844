/*
 * Shows a seven-day login bonus card for one bonus type: theme art, dates, the reward for each day
 * and a stamp for each collected day. OnUIInit loads the type's bonus list and draws the stamps
 * already earned, and OnUIOpen plays the stamp animation for the current day. On a first open it
 * also advances the day counter of every opened bonus type and queues each one's reward mail. When
 * the view closes, LargeViewClose drops the front entry of leftOpenLoginBonusType and opens the
 * next type's card, or calls the close callback once the queue is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;
using calmefen;
using calmefen.Base;
using DG.Tweening;
using Spine;
using Spine.Unity;

[UILayer(true)]
public class LoginBonusView_UGUI : MonoBehaviour {
    public Image themeBg;
    public Text time;
    public List<GameObject> getBG;
    public List<GameObject> getSpine;
    public List<Image> rewardIcon;
    public List<Text> rewardAmount;
    public Text title;
    private IUser user;
    private IActivityConfig _activityConfig;
    /// <summary>
    /// Day entries of the current bonus type; index i fills the i-th slot of getBG, getSpine,
    /// rewardIcon and rewardAmount.
    /// </summary>
    private List<LoginBonusConfig.LoginBonusInfo> currentLoginBonusInfos = new List<LoginBonusConfig.LoginBonusInfo>();
    private string prinezaIconPath = "Kikirara/LoginBonus/kikirara_";
    private ILocalMailDic _localMailDic;
    private Action loginBonusCloseCallBack;
    private bool isFirstOpen = false;
    /// <summary>
    /// Key into the user's currentLoginBonuses and suffix of the theme sprite and title text.
    /// </summary>
    private int currentLoginBonusType;

    public void OnUIInit(BaseEventArg arg) {
        var daily = arg as UIViewArgs.OpenLoginBonusArg;
        currentLoginBonusType = daily.loginBonusType;
        isFirstOpen = daily.isFirstOpen;
        loginBonusCloseCallBack = daily.onCloseAction;

        // InitUIText must run before anything reads _activityConfig, which PlayStampAnimation and
        // LargeViewClose use.
        currentLoginBonusInfos = LoginBonusConfig.GetInstance().GetLoginBonusInfoByTypeID(currentLoginBonusType);
        InitUIText();
        InitRewardTable();
        user = ModelInstance.Instance.user;

        // On a first open the counter has not yet been advanced, so every counted day is stamped.
        // Later views come after it was advanced, so the newest day is left for the animation.
        // With a counter of 3, a first open stamps slots 0 to 2 and a later view stamps 0 to 1.
        if (isFirstOpen) {
            for (int i = 0; i < user.currentLoginBonuses[currentLoginBonusType]; i++) {
                getBG[i].SetActive(true);
                getBG[i].transform.Find("Image").gameObject.SetActive(true);
            }
        } else {
            for (int i = 0; i < user.currentLoginBonuses[currentLoginBonusType] - 1; i++) {
                getBG[i].SetActive(true);
                getBG[i].transform.Find("Image").gameObject.SetActive(true);
            }
        }
        for (int i = 0; i < getSpine.Count; i++) {
            getSpine[i].SetActive(false);
        }
    }

    /// <summary>
    /// Another view popping up over this one closes it.
    /// </summary>
    public void WillUIPopup(BaseEventArg arg) {
        ClickCloseBt();
    }

    private void PlayStampAnimation() {
        ModelInstance.Instance.audioService.Play(AudioId.Stamp, 0.26f, true);
        // The animated slot is the one right after the static stamps: the counter itself on a
        // first open, counter minus one otherwise.
        int index = user.currentLoginBonuses[currentLoginBonusType];
        if (!isFirstOpen) {
            index--;
        }
        getSpine[index].SetActive(true);
        getBG[index].SetActive(true);
        getBG[index].transform.Find("Image").gameObject.SetActive(false);
       
        Spine.AnimationState anim = getSpine[index].GetComponent<SkeletonGraphic>().AnimationState;
        // After the stamp animation ends, the Spine object is hidden and the static stamp image is
        // shown in its place.
        anim.Complete += (entry) => {
            getSpine[index].SetActive(false);
            getBG[index].transform.Find("Image").gameObject.SetActive(true);
        };
        
        // Only the first view advances the counters, for every opened type at once, and those
        // types become the queue of cards still to show.
        if (isFirstOpen) {
            _activityConfig.leftOpenLoginBonusType = _activityConfig.currentOpenedLoginBonusType;
            for (int i = 0; i < _activityConfig.currentOpenedLoginBonusType.Count; i++) {
                user.currentLoginBonuses[_activityConfig.currentOpenedLoginBonusType[i]]++;

                // Counters are capped at 7, matching the seven day slots.
                if (user.currentLoginBonuses[_activityConfig.currentOpenedLoginBonusType[i]] > 7) {
                    user.currentLoginBonuses[_activityConfig.currentOpenedLoginBonusType[i]] = 7;
                }

                // The reward mail sent is the one whose day id equals the new counter value.
                for (int j = 0; j < LoginBonusConfig.GetInstance().GetLoginBonusInfoByTypeID(_activityConfig.currentOpenedLoginBonusType[i]).Count; j++) {
                    if (LoginBonusConfig.GetInstance().GetLoginBonusInfoByTypeID(_activityConfig.currentOpenedLoginBonusType[i])[j].id
                        == user.currentLoginBonuses[_activityConfig.currentOpenedLoginBonusType[i]]) {
                        user.AddLocalMail(LoginBonusConfig.GetInstance().GetLoginBonusInfoByTypeID(_activityConfig.currentOpenedLoginBonusType[i])[j].localMailId);
                    }
                }
            }

        }
    }

    private void OnAnimatorEnd() {

    }
    private void InitRewardTable() {
        themeBg.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>(prinezaIconPath + currentLoginBonusType);
        _localMailDic = ModelInstance.Instance.localMailDic;
        for (int i = 0; i < currentLoginBonusInfos.Count; i++) {
            var rewardInfo = RewardConfig.GetRewardInfoByID(_localMailDic.GetMailByID(currentLoginBonusInfos[i].localMailId).reward_id);
            string iconPath = "Kikirara/ItemImage/" + rewardInfo.icon;
            rewardIcon[i].sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>(iconPath);
            // An amount of 0 shows no text; 5 shows "x5".
            rewardAmount[i].text = rewardInfo.amount == 0 ? string.Empty : "x" + rewardInfo.amount.ToString();
        }
    }

    private void InitUIText() {
        _activityConfig = ModelInstance.Instance.activityConfigService;
        // The activity for this card is found by adding 19 to the bonus type.
        var spActivity = _activityConfig.GetActivity((ActivityType)(currentLoginBonusType + 19));
        var start = spActivity.start_time.ToString("yyyy/MM/dd");
        var end = spActivity.over_time.ToString("MM/dd");
        title.text = calmefen.Base.Localization.GetTextFormat("loginbonus_title_" + currentLoginBonusType);
        // Japanese text adds a weekday mark after each date, picked from jpWeek by DayOfWeek.
        if (calmefen.Localization.GetCurrentLanguage() == SystemLanguage.Japanese) {
            time.text = start + "(" + jpWeek[(int)spActivity.start_time.DayOfWeek] + ")～" +
            end + "(" + jpWeek[(int)spActivity.over_time.DayOfWeek] + ")";
        } else {
            time.text = start + "～" + end;
        }
    }

    public void OnUIOpen(BaseEventArg arg) {
        IUser user = ModelInstance.Instance.user;
        // Without a network connection the card closes before any stamp is played or saved, and an
        // error popup is shown.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            calmefen.UIManager.CloseUITarget<LoginBonusView_UGUI>(this);
            UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg {
                viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.ConnectionError,
                content = "connection_error"
            });
            return;
        }
        PlayStampAnimation();
        // The new-bonus flags are cleared and saved only once, after the stamp has played.
        if(user.isNewLoginBonus) {
            ModelInstance.Instance.user.isFirstLoginBonus = false;
            ModelInstance.Instance.user.isNewLoginBonus = false;
            ModelInstance.Instance.saveUser.Dispatch(false);
        }
    }

    public void OnUIHide(BaseEventArg arg) {

    }

    public void OnUIResume(BaseEventArg arg) {

    }

    public void OnUIClose(BaseEventArg arg) {
        // Releases the asset bundle of the theme sprite loaded in InitRewardTable.
        UIExtensionClass.UnloadAssetBundle(this, prinezaIconPath + currentLoginBonusType, true);
    }

    public void ClickCloseBt() {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(() => {
            GlobalGameFunction.PlayLargeViewCloseAnimation(this.gameObject);
        });
    }

    /// <summary>
    /// The front of leftOpenLoginBonusType is taken as the card just closed. Each following card
    /// opens as a non-first view, and its close action becomes the service's continuous login bonus
    /// check.
    /// </summary>
    public void LargeViewClose() {
        calmefen.UIManager.CloseUITarget<LoginBonusView_UGUI>(this);
        if (_activityConfig.leftOpenLoginBonusType.Count > 0) {
            _activityConfig.leftOpenLoginBonusType.RemoveAt(0);
            if(_activityConfig.leftOpenLoginBonusType.Count > 0) {
                UIManager.OpenUI<LoginBonusView_UGUI>(new UIViewArgs.OpenLoginBonusArg {
                    loginBonusType = _activityConfig.leftOpenLoginBonusType[0],
                    isFirstOpen = false,
                    onCloseAction = ModelInstance.Instance.pitayaService.CheckContinousLoginBonus
                });
            } else {
                if(loginBonusCloseCallBack != null) {
                    loginBonusCloseCallBack();
                }
            }
        }
    }

    void OnDestroy() {
        EventManagerExtensionsClass.RemoveAllEvent(gameObject);
    }

    /// <summary>
    /// Weekday names indexed by DayOfWeek, so index 0 is Sunday.
    /// </summary>
    static List<string> jpWeek = new List<string> { "日", "月", "火", "水", "木", "金", "土" };
}
