using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using calmefen;
using UnityEngine.UI;
using calmefen.Base;
using Alsanor.Hex4;
using Pitaya.Services;

public class OptionView_UGUI : MonoBehaviour
{
    public Image imageHeadIcon;
    public Text textUserName;
    public Text textUserID;
    public Text textPackageVersion;
    public LocalizationComponent textLocalizationBindAccount;
    public GameObject changeNamePanel;
    public InputField changeNameInput;
    public Image MusicBtn_OFF;
    public Image SoundBtn_OFF;
    public GameObject googlePlayBtn;
    public GameObject gameCenterBtn;
    public DefaultButton_UGUI facebookBtn;
    public Text facebookName;
    public GameObject facebookInfoNode;

    private GameObject loadingAudio;
    private AudioSource loadingAudioSource;

    public void OnUIInit(BaseEventArg arg)
    {
        gameObject.AddEvent<UIEventArgs.RefreshSettingViewArg>(OnRefreshView);
        gameObject.AddEvent<UIEventArgs.FacebookLoginStateChange>(OnFacebookLonginStateChange);
        gameObject.AddEvent<UIEventArgs.FacebookBaseInfoRefresh>(OnFacebookBaseInfoRefresh);

        bool isBgmActive = ModelInstance.Instance.user.isBgmOn;
        MusicBtn_OFF.gameObject.SetActive(!isBgmActive);

        bool isSeActive = ModelInstance.Instance.user.isSeOn;
        SoundBtn_OFF.gameObject.SetActive(!isSeActive);

        gameObject.AddEvent<GameDataEventArgs.SocialIDResolvedConflictArg>(OnBindSocialAccountOK);
        gameObject.AddEvent<UIEventArgs.RefreshInviteCodeArg>(OnRefreshInviteCode);
    }

    private void OnBindSocialAccountOK(object sender, BaseEventArg arg)
    {
        RefreshView();
    }

    private void OnRefreshInviteCode(object sender, BaseEventArg arg)
    {
        textUserID.text ="ID:" + ModelInstance.Instance.pitayaService.GetInviteID();
    }

    void OnFacebookBaseInfoRefresh(object sender, BaseEventArg arg)
    {
        facebookInfoNode.SetActive(true);
        facebookName.text = FacebookService.Instance.userName;
    }

    void OnFacebookLonginStateChange(object sender, BaseEventArg arg)
    {
        RefreshFacebookBtn();
    }

    void RefreshFacebookBtn()
    {
        if(FacebookService.Instance.state == FacebookState.LoggedIn)
        {
            facebookBtn.SetButtonEnable(false);
            facebookInfoNode.SetActive(true);
            facebookName.text = FacebookService.Instance.userName;
        }
        else
        {
            facebookBtn.SetButtonEnable(true);
            facebookInfoNode.SetActive(false);
        }
    }
    
    void OnRefreshView(object sender, BaseEventArg arg)
    {
        RefreshView();
    }
    public void OnUIOpen(BaseEventArg arg)
    {
        changeNamePanel.SetActive(false);
        RefreshView();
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
    public void WillUIPopup(BaseEventArg arg)
    {
        if (changeNamePanel.activeInHierarchy)
        {
            OnClickCloseName();
        }
        else
        {
            OnClickCloseBt();
        }
       
    }

    public void OnClickLanguage()
    {
        ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
        UIManager.OpenUI<Language_UGUI>();
    }

    public void OnClickFeedback()
    {
        BlockInput.Instance.LockUI(0.8f);
        ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            ZendeskSDK.ZDKRequests.ShowRequestCreationWithConfig(new ZendeskSDK.ZDKRequestCreationConfig
            {
                RequestSubject = GetZendeskRequestSubject(),
                Tags = GetZendeskTags(),
                AdditionalRequestInfo = GetZendeskAddtional()
            });
        });
    }

    public void OnClickFAQ()
    {
        BlockInput.Instance.LockUI(0.8f);
        ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            ZendeskSDK.ZDKHelpCenter.HelpCenterOptions helpCenterOptions = new ZendeskSDK.ZDKHelpCenter.HelpCenterOptions();
            ZendeskSDK.ZDKHelpCenter.ContactConfiguration contactConfiguration = new ZendeskSDK.ZDKHelpCenter.ContactConfiguration();
            contactConfiguration.RequestSubject = GetZendeskRequestSubject();
            contactConfiguration.Tags = GetZendeskTags();
            contactConfiguration.AdditionalInfo = GetZendeskAddtional();

            helpCenterOptions.ContactConfiguration = contactConfiguration;
            ZendeskSDK.ZDKHelpCenter.ShowHelpCenter(helpCenterOptions);
        });
    }

    string GetZendeskRequestSubject()
    {
        return Application.platform + "(" + ModelInstance.Instance.pitayaService.GetInviteID() + ")";
    }

    string[] GetZendeskTags()
    {
        var tags = new List<string>();
        tags.Add("User ID:" + ModelInstance.Instance.pitayaService.GetInviteID());
        tags.Add("Version:" + BuildEnvironmentConfig.current.appVersion);
        tags.Add("Platform:" + Application.platform);
        tags.Add("OSVersion:" + SystemInfo.operatingSystem.Replace("(", "__").Replace("(", "__"));
        tags.Add("Language:" + Application.systemLanguage);
        tags.Add("Device Model:" + SystemInfo.deviceModel);
        tags.Add("Device Type:" + SystemInfo.deviceType);
        tags.Add("Battery Level:" + (SystemInfo.batteryLevel < 0 ? "Unavailable" : SystemInfo.batteryLevel + ""));
        tags.Add("Processor Frequency:" + string.Format("{0} MHz", SystemInfo.processorFrequency));
        tags.Add("Memory Size:" + string.Format("{0} MB", SystemInfo.systemMemorySize));
        tags.Add("Processor Type:" + SystemInfo.processorType);
        tags.Add("Processor Count:" + SystemInfo.processorCount);
        for (int i = 0; i < tags.Count; i++)
        {
            tags[i] = tags[i].Replace(' ', '_');
        }

        return tags.ToArray();
    }

    string GetZendeskAddtional()
    {
        string content = string.Empty;
        return content;
    }

    void RefreshView()
    {
        IUser user = ModelInstance.Instance.user;
        var pitayaService = ModelInstance.Instance.pitayaService;

        imageHeadIcon.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/HeadIcons/" + user.head);
        textUserName.text = user.userName;
        textUserID.text = "My ID:" + pitayaService.GetInviteID();
        textPackageVersion.text = "Version " + BuildEnvironmentConfig.current.appVersion;
        textLocalizationBindAccount.languageKey = "option_platform_android";

#if UNITY_IPHONE
        textLocalizationBindAccount.languageKey = "option_platform_ios";
        googlePlayBtn.SetActive(false);
        gameCenterBtn.SetActive(true);
#elif UNITY_ANDROID

        googlePlayBtn.SetActive(true);
        gameCenterBtn.SetActive(false);

#elif UNITY_WIN_PHONE
        textLocalizationBindAccount.languageKey = "option_platform_windowsphone";
#endif
        RefreshFacebookBtn();
    }

    public void OnClickName()
    {
        ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            changeNamePanel.SetActive(true);
            changeNameInput.text = ModelInstance.Instance.user.userName;
        });
    }

    public void OnClickChange()
    {
        ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            string name = changeNameInput.text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            gameObject.InvokeEvent(new GameDataEventArgs.SettingUserNameArg() { name = name });
            OnClickCloseName();
        });
    }

    public void OnClickCloseName()
    {
        ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PositiveButton, 0.26f);
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(changeNamePanel.gameObject);
        });
    }

    /** 打开关闭音乐 */
    public void OnClickMusic()
    {
        ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
        bool isActive = !MusicBtn_OFF.gameObject.active;
        MusicBtn_OFF.gameObject.SetActive(isActive);
        if (isActive)
        {
            ModelInstance.Instance.user.isBgmOn = false;
            ModelInstance.Instance.saveUser.Dispatch();
            ModelInstance.Instance.audioService.StopMusic();
            ModelInstance.Instance.audioService.cucurrentBgm = MusicStreamId.Null;

            if (!loadingAudio)
            {
                loadingAudio = GameObject.FindGameObjectWithTag("LoadingAudio");
                loadingAudioSource = loadingAudio.GetComponent<AudioSource>();
                loadingAudio.GetComponent<LoadingAudioPlayer>().StopAllCoroutines();
                StartCoroutine(LoadingAudioFadeOut());
            }
        }
        else
        {
            ModelInstance.Instance.user.isBgmOn = true;
            ModelInstance.Instance.saveUser.Dispatch();
            ModelInstance.Instance.audioService.Crossfade(MusicStreamId.WorldMap);
        }

    }

    IEnumerator LoadingAudioFadeOut()
    {
        while(loadingAudioSource.volume >= 0f)
        {
            loadingAudioSource.volume -= 0.02F;
            if(loadingAudioSource.volume <= 0f)
            {
                StopAllCoroutines();
            }
            
             yield return new WaitForFixedUpdate();
        }
    }

    /** 打开关闭声效 */
    public void OnClickSound()
    {
        ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
        bool isActive = !SoundBtn_OFF.gameObject.active;
        SoundBtn_OFF.gameObject.SetActive(isActive);
        if (isActive)
        {
            ModelInstance.Instance.user.isSeOn = false;
            ModelInstance.Instance.saveUser.Dispatch();
        }
        else
        {
            ModelInstance.Instance.user.isSeOn = true;
            ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
            ModelInstance.Instance.saveUser.Dispatch();
        }
    }

    public void OnClickGameCenter()
    {
        ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
        if (PitayaService.Instance.IsLoggedIn())
        {
            UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
            {
                content = Localization.GetTextFormat("cannot_logout")
            });
            return;
        }
        PitayaService.Instance.GameCenterSignin();
    }

    public void OnClickGooglePlay()
    {
        ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
        if (PitayaService.Instance.IsLoggedIn())
        {
            UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
            {
                viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Confirm,
                content = Localization.GetTextFormat("cannot_logout"),
                onClickConfirmOKCallBack = () =>
                {
                    PitayaService.Instance.SignOut();
                },
            });
            return;
        }

        PitayaService.Instance.GooglePlaySignin();
    }

    public void OnClickBuyHistory()
    {
        ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
        UIManager.OpenUI<PurchaseHistory_UGUI>();
    }

    public void OnClickFacebook()
    {
        BlockInput.Instance.LockUI(0.6f);
        FacebookService.Instance.Login();
    }

    void OnDestroy()
    {
        this.RemoveAllEvent();
    }

    /** 关闭按钮 */
    public void OnClickCloseBt()
    {
        ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PositiveButton, 0.26f);
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        });
    }
    /** 关闭按钮 */
    public void SmallViewClose()
    {
        UIManager.CloseUI<OptionView_UGUI>();
    }
	/** 选头像 */
	public void OnClickSelectHead()
    {
        ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
        calmefen.UIManager.OpenUI<SelectHead_UGUI>();
    }
    public void OnClickCopyId()
    {
        string[] result = textUserID.text.Split(":");
        if (result.Length > 0)
        {
            GlobalGameFunction._UtilityPlugin_copyClipbord(result[result.Length - 1]);
        }
    }
}
