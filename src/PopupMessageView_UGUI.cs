/*
 * Shows a Unity uGUI popup made of several child panels, picks one by the view type in the open or
 * resume argument, and fills it with a title, localized content, icons and values. RefreshView
 * stores the argument's close and OK callbacks, hides every panel, activates the panel whose index
 * equals the view type, then runs the matching Show method. The Show methods all read
 * `_currentPanelView`, so that panel must be set before they run. The close button plays an
 * animation that ends in SmallViewClose; OK and cancel hide, call their callback and close at
 * once.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;

[UILayer(true)]
public class PopupMessageView_UGUI : MonoBehaviour
{
    /// <summary>
    /// 0:系统通用提示 (标题 + 消息内容)
    /// 1:通用确认框   (标题 + 消息内容 + 系统确认取消按钮）
    /// 2:体力满了     (标题 + 购买体力 + 内容 + 关闭）
    /// 3:功能道具详情 (标题 + 道具ICON + 消息内容 + 好的）
    /// 4:获得奖励详情   (标题 + 获得道具ICON + 道具数量 + 物品描述 +好的）
    /// 5:解锁条件详情 （标题 + 解锁方式详情 + 好的）
    /// </summary>
    public GameObject[] panelViews;
    /// <summary>
    /// Shared title outside the panels, so it keeps its text when the panel changes;
    /// UpdateTitleAndContent writes it only when it is assigned.
    /// </summary>
    public Text textTitle;
    /// <summary>
    /// RefreshView turns this on for every valid view type, and several Show methods turn it off
    /// again afterwards.
    /// </summary>
    public GameObject background;
    public Image imageBgMask;
    /// <summary>
    /// Set by CheckCurrentPanelView; the Show methods find their children by name under this
    /// object.
    /// </summary>
    private GameObject _currentPanelView;//当前的界面
    /// <summary>
    /// Assigned only in ShowBuyGoosView, so for other view types it keeps its earlier value or
    /// stays null.
    /// </summary>
    private Button _buttonComfirm;

    /// <summary>
    /// Both callbacks are replaced on every RefreshView, possibly with null, so a resume drops the
    /// callbacks from the earlier open.
    /// </summary>
    private Action onCloseViewCallBack;
    private Action onClickConfirmOKCallBack;

    //callbacks
    public void OnUIOpen(BaseEventArg arg)
    {
        // Opening rebuilds the whole view from the argument.
        RefreshView(arg);
    }

    public void OnUIResume(BaseEventArg arg)
    {
        // Resuming goes through the same full rebuild as opening.
        RefreshView(arg);
    }

    public void OnUIClose(BaseEventArg arg)
    {
    }


    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void OnClickClose()
    {
        // Only the sound plays at once; the close animation is queued through Loom, and the real
        // hide and close happen later in SmallViewClose.
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f);
        Loom.QueueOnMainThreadForCloseButton(()=>
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        });
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        // A popup request is handled like a press of the close button, so it gets the same sound
        // and animation.
        OnClickClose();
    }


    /// <summary>
    /// UI的Popup动画播放完成之后执行本函数
    /// </summary>
    public void SmallViewClose()
    {

        // Hiding comes before the callback and closing after it, so the close callback runs while
        // this view is hidden but not yet closed.
        UIManager.HideUITarget<PopupMessageView_UGUI>(this);
        if (onCloseViewCallBack != null)
        {
            onCloseViewCallBack();
        }

        UIManager.CloseUITarget<PopupMessageView_UGUI>(this);

    }

    //确认按钮（OK)
    public void OnClickConfirmOK()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f);
        // The OK path skips the close animation and hides and closes directly inside the queued
        // action.
        Loom.QueueOnMainThreadForDefaultButton(()=>
        {
            if (onClickConfirmOKCallBack != null)
            {
                UIManager.HideUITarget<PopupMessageView_UGUI>(this);
                onClickConfirmOKCallBack();
                // Clearing the callback after use means a second OK press before the close finds
                // null and logs an error instead of running the callback twice.
                onClickConfirmOKCallBack = null;
                UIManager.CloseUITarget<PopupMessageView_UGUI>(this);
            }
            else
            {
                // Without an OK callback the popup stays open.
                Log.Error("PopupMessageView_UGUI OnClickConfirmOK error: no callback");
            }
        });

    }

    //确认按钮（Cancel)
    public void OnClickConfimCancel()
    {
        // Cancel runs the close callback rather than the OK callback, and it skips the close
        // animation.
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            UIManager.HideUITarget<PopupMessageView_UGUI>(this);
            if (onCloseViewCallBack != null)
            {
                onCloseViewCallBack();
            }
            UIManager.CloseUITarget<PopupMessageView_UGUI>(this);
        });
    }

    public Button GetComfirmButton()
    {
        // Holds a button only after a BuyGoods panel has been shown.
        return _buttonComfirm;
    }


    //显示普通面板
    void ShowCommonView(UIViewArgs.OpenPopupMessageViewArg arg)
    {
        UpdateTitleAndContent(_currentPanelView, arg);
    }

    //显示确认面板
    void ShowConfirmView(UIViewArgs.OpenPopupMessageViewArg arg)
    {
        UpdateTitleAndContent(_currentPanelView, arg);

    }

    void ShowEnergyFullView(UIViewArgs.OpenPopupMessageViewArg arg)
    {
        ModelInstance.Instance.audioService.Play(AudioId.OperationFailed, 0.26f);
        UpdateTitleAndContent(_currentPanelView, arg);
    }


    //用于显示道具详情
    void ShowPorpsDetailView(UIViewArgs.OpenPopupMessageViewArg arg)
    {

        UpdateTitleAndContent(_currentPanelView, arg);

        // The panel must have a child named "Icon" with an Image; the sprite is loaded by
        // `propsIconName` from the item image folder.
        Image iconImage = _currentPanelView.transform.Find("Icon").GetComponent<Image>();
        iconImage.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/ItemImage/" + arg.propsIconName);

    }

    //用于ADVERTIMG时 GET
    void ShowAdWatchView(UIViewArgs.OpenPopupMessageViewArg arg)
    {
        UpdateTitleAndContent(_currentPanelView, arg);
        Image iconImage = _currentPanelView.transform.Find("Icon").GetComponent<Image>();
        iconImage.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/ItemImage/" + arg.propsIconName);
        //no show text
        Text valueText = _currentPanelView.transform.Find("Value").GetComponent<Text>();
        // The value text is cleared so that only the icon and the content show.
        valueText.text = string.Empty;
        background.SetActive(false);
    }

    //用于显示获得道具详情
    void ShowGetRewardDetailView(UIViewArgs.OpenPopupMessageViewArg arg)
    {
        UpdateTitleAndContent(_currentPanelView, arg);

        Image iconImage = _currentPanelView.transform.Find("Icon").GetComponent<Image>();
        Image headIconImage = _currentPanelView.transform.Find("HeadIcon").GetComponent<Image>();
        Text valueText = _currentPanelView.transform.Find("Icon/Value").GetComponent<Text>();
        //计算角色头像是否被激活
        bool isActiveRoleIcon = (arg.propsInfo != null &&
                                 arg.propsInfo.rewardType == RewardConfig.RewardType.HeadIcon);

        bool isActiveEnergyLimitRewardType = (arg.propsInfo !=null &&
                                              arg.propsInfo.rewardType == RewardConfig.RewardType.AddEnergyLimit);
        //设置Icon是否活跃
        iconImage.gameObject.SetActive(!isActiveRoleIcon);
        headIconImage.gameObject.SetActive(isActiveRoleIcon);
        //是否使用头像名字
        if (isActiveRoleIcon)
        {

            headIconImage.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/HeadIcons/" + arg.propsInfo.param);
        }
        else
        {
            
            iconImage.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/ItemImage/" + arg.propsIconName);
              

            //additionalEnergyLimit类型的需要特殊处理
            if(isActiveEnergyLimitRewardType)
            {
                // For an energy-limit reward, `propsValue` is parsed as an int and shown in the
                // format that GlobalUtility.GetShowTime returns instead of as a count.
                valueText.text = GlobalUtility.GetShowTime(arg.propsValue.ToInt());
            }
            else
            {
                // Other rewards show the value as a count, e.g. `propsValue` "5" gives "x5".
                valueText.text = string.Format("x{0}", arg.propsValue);
            }
        }

        // An empty `propsValue` wins over any text set above, so the value label ends up blank.
        if (arg.propsValue == string.Empty)
            valueText.text = string.Empty;
        background.SetActive(false);
    }

    //显示解锁详情
    void ShowLockView(UIViewArgs.OpenPopupMessageViewArg arg)
    {
        ModelInstance.Instance.audioService.Play(AudioId.OperationFailed, 0.26f);
        UpdateTitleAndContent(_currentPanelView, arg);
        background.SetActive(false);
    }

    //显示连接错误详情
    void ShowConnectionError(UIViewArgs.OpenPopupMessageViewArg arg)
    {
        ModelInstance.Instance.audioService.Play(AudioId.OperationFailed, 0.26f);
        UpdateTitleAndContent(_currentPanelView, arg);
        background.SetActive(false);
    }

    //显示购买宝石
    void ShowBuyGoosView(UIViewArgs.OpenPopupMessageViewArg arg)
    {
        UpdateTitleAndContent(_currentPanelView, arg);

        Image containerIconImage = _currentPanelView.transform.Find("Icon").GetComponent<Image>();
        containerIconImage.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/ItemImage/" + arg.propsIconName);
        Text valueText = _currentPanelView.transform.Find("Value").GetComponent<Text>();
        valueText.text = arg.propsValue;
        _buttonComfirm = _currentPanelView.transform.Find("ButtonOK").GetComponent<Button>();
    }

    //事件奖励
    void ShowEventRewardGetView(UIViewArgs.OpenPopupMessageViewArg arg)
    {
        // This panel does not use UpdateTitleAndContent; it fills its own Title and RewardContent
        // children through Localization.GetTextFormat.
        RichText content = _currentPanelView.transform.Find("RewardContent").GetComponent<RichText>();
        Image iconImage_1 = _currentPanelView.transform.Find("Icons/Icon_1").GetComponent<Image>();
        Image iconImage_2 = _currentPanelView.transform.Find("Icons/Icon_2").GetComponent<Image>();
        Text valueText_1 = _currentPanelView.transform.Find("Icons/Icon_1/Value_1").GetComponent<Text>();
        Text valueText_2 = _currentPanelView.transform.Find("Icons/Icon_2/Value_2").GetComponent<Text>();

        Image iconImage_3 = _currentPanelView.transform.Find("Event_Icon").GetComponent<Image>();
        Text title = _currentPanelView.transform.Find("Title").GetComponent<Text>();
        iconImage_3.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/EventReward/" + arg.eventIcon);
        title.text = Localization.GetTextFormat(arg.eventTitle);

        content.text = Localization.GetTextFormat(arg.content);
        // Both labels are cleared first and filled only for an amount above zero, e.g. amount 3
        // gives "x3" and amount 0 leaves the label blank.
        valueText_1.text = string.Empty;
        valueText_2.text = string.Empty;
        if (arg.eventRewardInfo_1 != null && arg.eventRewardInfo_1.amount > 0)
        {
            valueText_1.text = "x" + arg.eventRewardInfo_1.amount;
        }
        if (arg.eventRewardInfo_2 != null && arg.eventRewardInfo_2.amount > 0)
        {
            valueText_2.text = "x" + arg.eventRewardInfo_2.amount;
        }

        // The first icon is chosen by reward type: HeadIcon loads from the head icon folder by
        // `param`, AVATAR hides the image, and any other type loads `icon` from the item image
        // folder.
        if (arg.eventRewardInfo_1.rewardType == RewardConfig.RewardType.HeadIcon)
        {
            //角色头像
            iconImage_1.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/HeadIcons/" + arg.eventRewardInfo_1.param);
        }
        else if (arg.eventRewardInfo_1.rewardType == RewardConfig.RewardType.AVATAR)
        {
            //头像---暂时写死 不需要弹窗显示
            iconImage_1.gameObject.SetActive(false);
        }
        else
        {
            //默认
            iconImage_1.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/ItemImage/" + arg.eventRewardInfo_1.icon);
        }
        // The second icon stays hidden unless a second reward exists, and an AVATAR second reward
        // hides it again.
        iconImage_2.gameObject.SetActive(false);
        if (arg.eventRewardInfo_2 != null)
        {
            iconImage_2.gameObject.SetActive(true);
            if (arg.eventRewardInfo_2.rewardType == RewardConfig.RewardType.HeadIcon)
            {
                iconImage_2.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/HeadIcons/" + arg.eventRewardInfo_2.param);
            }else if (arg.eventRewardInfo_2.rewardType == RewardConfig.RewardType.AVATAR)
            {
                //头像---暂时写死 不需要弹窗显示
                iconImage_2.gameObject.SetActive(false);
            }
            else
            {
                iconImage_2.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/ItemImage/" + arg.eventRewardInfo_2.icon);
            }
        }
        RectTransform rectTransform = content.GetComponent<RectTransform>();

        // When neither icon is active in the hierarchy, the content moves up by 100 units to fill
        // the gap, e.g. y -20 becomes 80. The check can rely on activeInHierarchy because
        // CheckCurrentPanelView has already activated the panel.
        rectTransform.anchoredPosition = (iconImage_1.gameObject.activeInHierarchy || iconImage_2.gameObject.activeInHierarchy) ? rectTransform.anchoredPosition :
            new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y + 100);
        background.SetActive(false);
    }

    //关闭所有界面
    void HideAllView()
    {
        // Every panel is deactivated so that only the one activated next stays visible.
        for (int i = panelViews.Length - 1; i >= 0; --i)
        {
            panelViews[i].SetActive(false);
        }
        
    }

    //判断窗口信息并返回当前窗口ID
    bool CheckCurrentPanelView(UIViewArgs.OpenPopupMessageViewArg arg)
    {
        // The enum value is used directly as an array index, so the order of ViewType must match
        // the order of `panelViews`; for example, with 10 panels an index of 10 is rejected.
        int index = (int)arg.viewType;
        if (index < 0 || index > panelViews.Length - 1)
        {
            Log.Error("CheckCurrentPanelView error: out of panel range, index=" + index
                + " count=" + panelViews.Length);
            // On failure no panel is active, and RefreshView returns before the background or any
            // Show method runs.
            return false;
        }

        _currentPanelView = panelViews[index];
        _currentPanelView.SetActive(true);
        return true;
    }

    //更新标题，文本显示
    void UpdateTitleAndContent(GameObject panelView, UIViewArgs.OpenPopupMessageViewArg arg)
    {
        if (null != textTitle)
        {
            textTitle.text = arg.title;
        }

        // The "Content" child is optional. A rich-text localization component is tried first, then
        // a plain one. `arg.content` is treated as a language key, and a `fontSize` of 0 keeps the
        // component's current size.
        Transform content = panelView.transform.Find("Content");
        if (null != content)
        {
            LocalizationRichTextComponent rich = content.GetComponent<LocalizationRichTextComponent>();
            if (null != rich)
            {
                rich.languageKey = arg.content;
                if (arg.fontSize != 0)
                {
                    rich.fontSize = arg.fontSize;
                }
            }
            else
            {
                LocalizationComponent plain = content.GetComponent<LocalizationComponent>();

                if (null != plain)
                {
                    plain.languageKey = arg.content;
                    if (arg.fontSize != 0)
                    {
                        plain.fontSize = arg.fontSize;
                    }
                }
            }
        }

    }



    void RefreshView(BaseEventArg arg)
    {
        // A null argument is logged, and the view keeps whatever it showed before.
        if (arg == null)
        {
            Log.Error("PopupMessageView_UGUI RefreshView error: agument is null!");
            return;
        }

        UIViewArgs.OpenPopupMessageViewArg popupArg = arg as UIViewArgs.OpenPopupMessageViewArg;
		// The tip voice plays before the view type is checked, so it plays even when no panel ends
		// up shown.
		ModelInstance.Instance.audioService.PlayVoice(popupArg.tipVoice, 0.7f);
        //临时设置
        if (string.IsNullOrEmpty(popupArg.title))
        {
            // An empty title is replaced by the localized "title_tips" text and written back into
            // the argument, so later readers of the same argument see the replacement.
            popupArg.title = Localization.GetText("title_tips");
        }

        onCloseViewCallBack = popupArg.onCloseViewCallBack;
        onClickConfirmOKCallBack = popupArg.onClickConfirmOKCallBack;

        //关闭所有
        HideAllView();
        //使panel窗口active
        if (!CheckCurrentPanelView(popupArg))
        {
            return;
        }

        //使窗口BackGround活跃
        //根据不同情况显示界面
        background.SetActive(true);

        // Each case calls the Show method for its type. The default case only logs, at Info level,
        // and leaves the activated panel and background showing with no content filled in.
        switch (popupArg.viewType)
        {
            case UIViewArgs.OpenPopupMessageViewArg.ViewType.Common:
                {
                    ShowCommonView(popupArg);
                    break;
                }
            case UIViewArgs.OpenPopupMessageViewArg.ViewType.Confirm:
                {
                    ShowConfirmView(popupArg);
                    break;
                }
            case UIViewArgs.OpenPopupMessageViewArg.ViewType.EnergyFull:
                {
                    ShowEnergyFullView(popupArg);
                    break;
                }
            case UIViewArgs.OpenPopupMessageViewArg.ViewType.PropsDetail:
                {
                    ShowPorpsDetailView(popupArg);
                    break;
                }
            case UIViewArgs.OpenPopupMessageViewArg.ViewType.GetRewardDetal:
                {
                    ShowGetRewardDetailView(popupArg);
                    break;
                }
            case UIViewArgs.OpenPopupMessageViewArg.ViewType.Lock:
                {
                    ShowLockView(popupArg);
                    break;
                }
            case UIViewArgs.OpenPopupMessageViewArg.ViewType.AdWatch:
                {
                    ShowAdWatchView(popupArg);
                    break;
                }
            case UIViewArgs.OpenPopupMessageViewArg.ViewType.ConnectionError:
                {
                    ShowConnectionError(popupArg);
                    break;
                }
            case UIViewArgs.OpenPopupMessageViewArg.ViewType.BuyGoods:
                {
                    ShowBuyGoosView(popupArg);
                    break;
                }
            case UIViewArgs.OpenPopupMessageViewArg.ViewType.EventRewardGet:
                {
                    ShowEventRewardGetView(popupArg);
                    break;
                }
            default:
                {
                    Log.Info("PopupMessageView_UGUI RefreshView error: unsupport view type=" + popupArg.viewType);
                    break;
                }

        }

        //设置mask
        var list = UIManager.GetUIComponents<PopupMessageView_UGUI>(true);
        // When UIManager returns more than one popup of this type, this one hides its background
        // mask; only a lone instance shows it.
        if (list.Count > 1)
        {
            imageBgMask.gameObject.SetActive(false);
        }
        else
        {
            imageBgMask.gameObject.SetActive(true);
        }
    }




}
