/*
 * Runs a shop screen with four tabs: sales, gems, coins and hearts. OnUIInit caches the user and
 * settings models and subscribes this GameObject to currency, purchase-result, energy and
 * shop-refresh events. OnUIOpen and OnUIResume read the wanted tab from the open argument, and
 * ShowHidList then swaps the visible list, the add buttons and the spine prefabs. Buying goes
 * through ShowBuyGoodsConfirmView. Real-money items raise ShopBuyGoodsStartArg at once. Other
 * items show a confirm popup, and its OK plays an icon fly animation before raising the same
 * event. OnUIInit must run before ShowInit and RefreshEnergy, because both read the cached models.
 */
using UnityEngine.UI;
using UnityEngine;
using Spine.Unity;
using System;
using calmefen;
using Alsanor.Hex4;
using calmefen.Base;

public class GameShopView_UGUI : MonoBehaviour
{
	public GameObject spine_background_parent;
	/// <summary>
	/// Background instance from the last ShowHidList call, kept so the next call can destroy it
	/// before adding the new one.
	/// </summary>
	GameObject last_spine_background;

	public GameObject spine_shop_parent;
	/// <summary>
	/// Shop prefab instance from the last ShowHidList call, destroyed and replaced the same way as
	/// the background.
	/// </summary>
	GameObject last_spine_shop;

	public SkeletonGraphic spine_kikirara;

	public SalesListView salesList = null;
	public GemListView gemList = null;
    public CoinListView coinList = null;
    public HeartListView heartList = null;
    public Text coinNum;
    public Text gemNum;
    public Text heartNum;

    //物品飞行动画结束后的目标位置信息
    public GameObject propsFlyEndTarget = null;

    public GameObject coinAddBt;
    public GameObject rubyAddBt;
    public GameObject heartAddBt;

    public Text time;
    public GameObject _unlimitHeart;

    public GameObject content;
    public GameObject head;
    public GameObject prinezaSpine;
    public GameObject closeButton;

    public GameObject tsfText;
    public GameObject zjfText;

    public GameObject gmBtn;
    public SkeletonGraphic cloudSpine;

    IUser _user;
    ISettings _setting;
    /// <summary>
    /// Set in ShowInit to the current timestamp from GlobalUtility.
    /// </summary>
    int _time;
    /// <summary>
    /// Set in ShowInit to the user's unlimitEnergyTime when the view opens or resumes.
    /// </summary>
    int _initTime;

    /// <summary>
    /// Tab index: 0 sales, 1 gems, 2 coins, 3 hearts; it stays -1 until the first ShowHidList call.
    /// </summary>
    int _curIdx = -1;

    /// <summary>
    /// Hides content, then queues work that shows it again with a 0.7 delay argument. That work
    /// freezes the cloud spine and queues an unfreeze with a 0.4 delay argument, so the content
    /// appears in step with the cloud animation.
    /// </summary>
    public void OnUIInit(BaseEventArg arg)
    {
        gmBtn.SetActive(false);

        //确保物品列表完整性
        if (Prineza.IAPService.Instance.GetAllLocalProductData().Count <= 0)
        {
            Prineza.IAPService.Instance.RefreshProducts();
        }
        content.SetActive(false);
        Loom.QueueOnMainThread(() =>
        {
            content.SetActive(true);
            cloudSpine.freeze = true;
            Loom.QueueOnMainThread(() =>
            {
                cloudSpine.freeze = false;
            }, 0.4f);
        }, 0.7f);

        _user = ModelInstance.Instance.user;
        _setting = ModelInstance.Instance.settings;

        //监听钻石 金币 心变化
        gameObject.AddEvent<GameDataEventArgs.CurrencyCoinEnergyArg>(SetCurrencyNum);

        // Each purchase-result event below opens a popup with a localized message. The three
        // receipt and transaction failures all share the "receipt_error" key and pass the
        // transaction ID as its format argument.
        gameObject.AddEvent<GameDataEventArgs.ShopGoodsPurchaseInProgressArg>(OnGemPurchaseInProgress);
        gameObject.AddEvent<GameDataEventArgs.ShopGoodsPurchaseFailArg>(OnGemPurchaseFail);
        gameObject.AddEvent<GameDataEventArgs.ShopGoodsReceiptErrorArg>(OnGemReceiptError);
        gameObject.AddEvent<GameDataEventArgs.ShopGoodsReceiptInvalidArg>(OnGemReceiptInvalid);
        gameObject.AddEvent<GameDataEventArgs.ShopGoodsTransactionInvalidArg>(OnGemTransactionInvalid);

        gameObject.AddEvent<GameDataEventArgs.RefreshEnergyArg>(RefreshEnergy);

        gameObject.AddEvent<UIViewArgs.RefeshGameShopViewArg>(RefeshShopViewCallBack);

    }

    /// <summary>
    /// Closing before another popup goes through the full animated close, not the immediate
    /// LargeViewClose.
    /// </summary>
    public void WillUIPopup(BaseEventArg arg)
    {
        CloseBt();
    }

    /// <summary>
    /// Lets other code switch the open shop to a tab, by casting the event's shopType to the tab
    /// index.
    /// </summary>
    void RefeshShopViewCallBack(object sender, BaseEventArg arg)
    {
        var typeArg = arg as UIViewArgs.RefeshGameShopViewArg;
        ShowHidList((int)typeArg.shopType);
    }


    public void OnGemGM()
    {

    }


    void OnGemPurchaseInProgress(object sender, BaseEventArg arg)
    {
        UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
        {
            content = calmefen.Base.Localization.GetTextFormat("purchase_in_progress"),
        });
    }

    void OnGemPurchaseFail(object sender, BaseEventArg arg)
    {
        UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
        {
            content = calmefen.Base.Localization.GetTextFormat("purchase_fail"),
        });
    }

    void OnGemReceiptError(object sender, BaseEventArg arg)
    {
        var typeArg = arg as GameDataEventArgs.ShopGoodsReceiptErrorArg;
        UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
        {
            content = calmefen.Base.Localization.GetTextFormat("receipt_error", typeArg.transactionID),
        });
    }

    void OnGemReceiptInvalid(object sender, BaseEventArg arg)
    {
        var typeArg = arg as GameDataEventArgs.ShopGoodsReceiptInvalidArg;
        UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
        {
            content = calmefen.Base.Localization.GetTextFormat("receipt_error", typeArg.transactionID),
        });
    }

    void OnGemTransactionInvalid(object sender, BaseEventArg arg)
    {
        var typeArg = arg as GameDataEventArgs.ShopGoodsTransactionInvalidArg;
        UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
        {
            content = calmefen.Base.Localization.GetTextFormat("receipt_error", typeArg.transactionID),
        });
    }

    /// <summary>
    /// Applies the screen-ratio layout only on open. OnUIResume skips it because those transform
    /// changes stay on the objects.
    /// </summary>
    public void OnUIOpen(BaseEventArg arg)
    {
        ForIPhoneX();
        ShowInit(arg);
    }

    public void OnUIHide(BaseEventArg arg)
    {
    }

    public void OnUIResume(BaseEventArg arg)
    {
        ShowInit(arg);
    }

    public void OnUIClose(BaseEventArg arg)
    {
    }

    /// <summary>
    /// Ignores both parameters and reads the user model directly, so ShowHidList can call it with
    /// nulls. Hearts are not set here; RefreshEnergy fills them.
    /// </summary>
    void SetCurrencyNum(object sender, BaseEventArg arg)
    {
        var user = ModelInstance.Instance.user;
        coinNum.text = user.coin.ToString();
        gemNum.text = user.currency.ToString();
    }

    /// <summary>
    /// Shows only the list matching the index and hides the add button of the tab's own currency.
    /// For example, index 2 shows coinList, hides coinAddBt and loads
    /// "Kikirara/Shop/coin_shop_background" and "Kikirara/Shop/coin_shop". If no case matches, all
    /// lists stay hidden and the names stay empty.
    /// </summary>
    public void ShowHidList(int index_ = -1)
    {
        SetCurrencyNum(null, null);
        _curIdx = index_;
        salesList.gameObject.SetActive(index_ == 0);
        gemList.gameObject.SetActive(index_ == 1);
        coinList.gameObject.SetActive(index_ == 2);
        heartList.gameObject.SetActive(index_ == 3);
        showTextLink();
        string spine_shop_name = string.Empty;
        string spine_background_name = string.Empty;
        string spine_kikirara_name = string.Empty;
    
        switch (_curIdx)
        {
            case 0:
                spine_shop_name = "sale_shop";
                spine_background_name = "sale_shop_background";
                spine_kikirara_name = "sale_shop";
                rubyAddBt.SetActive(true);
                coinAddBt.SetActive(true);
                heartAddBt.SetActive(true);
                break;
            case 1:
                spine_shop_name = "ruby_shop";
                spine_background_name = "ruby_shop_background";
                spine_kikirara_name = "ruby_shop";
                rubyAddBt.SetActive(false);
                coinAddBt.SetActive(true);
                heartAddBt.SetActive(true);
                break;
            case 2:
                spine_shop_name = "coin_shop";
                spine_background_name = "coin_shop_background";
                spine_kikirara_name = "coin_shop";
                coinAddBt.SetActive(false);
                rubyAddBt.SetActive(true);
                heartAddBt.SetActive(true);
                break;
            case 3:
                spine_shop_name = "heart_shop";
                spine_background_name = "heart_shop_background";
                spine_kikirara_name = "heart_shop";
                heartAddBt.SetActive(false);
                coinAddBt.SetActive(true);
                rubyAddBt.SetActive(true);
                break;
        }

        // Destroys the previous instances first, so that repeated tab switches do not stack spine
        // prefabs under the parents.
        if (last_spine_background != null)
        {
            Destroy(last_spine_background);
            last_spine_background = null;
        }
        if (last_spine_shop != null)
        {
            Destroy(last_spine_shop);
            last_spine_shop = null;
        }
        string path = "Kikirara/Shop/";
        var background = ResourcesEx.LoadResourcesOrLocal(path + spine_background_name) as GameObject;
        last_spine_background = GameObject.Instantiate(background);
        // SetParent keeps the world transform by default, so local position and scale are reset to
        // center the prefab at unit scale under its parent.
        last_spine_background.transform.SetParent(spine_background_parent.transform);
        last_spine_background.transform.localPosition = Vector3.zero;
        last_spine_background.transform.localScale = Vector3.one;
        var shop = ResourcesEx.LoadResourcesOrLocal(path + spine_kikirara_name) as GameObject;
        last_spine_shop = GameObject.Instantiate(shop);
        last_spine_shop.transform.SetParent(spine_shop_parent.transform);
        last_spine_shop.transform.localPosition = Vector3.zero;
        last_spine_shop.transform.localScale = Vector3.one;
        // The character spine loops the same "shop_prineza" animation on every tab.
        GlobalGameFunction.PlaySpineAnimationSafe(spine_kikirara, "shop_prineza", true);
    }

    /// <summary>
    /// Shows both legal text links only on the gem tab, and only when the current language is
    /// Japanese.
    /// </summary>
    void showTextLink()
    {
        var lang = calmefen.Localization.GetCurrentLanguage();
        if (_curIdx == 1 && lang == SystemLanguage.Japanese)
        {
            tsfText.SetActive(true);
            zjfText.SetActive(true);
        }
        else
        {
            tsfText.SetActive(false);
            zjfText.SetActive(false);
        }
    }

    //道具按钮
    public void OpenSalesList()
    {
        ShowHidList(0);
    }

    //宝石按钮
    public void OpenGemList()
    {
        // Gem, coin and heart buttons play the page-turn sound before switching tabs; the sales
        // button switches without it.
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PageTurning, 0.26f, true);
        ShowHidList(1);
    }

    //金币按钮
    public void OpenCoinList()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PageTurning, 0.26f, true);
        ShowHidList(2);
    }

    //心按钮
    public void OpenHeartList()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PageTurning, 0.26f, true);
        ShowHidList(3);
    }

    /// <summary>
    /// Chooses the cost icon name that goes into the popup text with the cost. For example, a Coin
    /// item costing 100 formats contentKey with 100 and "CoinIcon.png". A cost type with no case
    /// leaves an empty string.
    /// </summary>
    public void ShowBuyGoodsConfirmView(string contentKey, IshopItem item, GameObject itemTarget)
    {
        string goodsIconName = string.Empty;
        switch (item.cost_type)
        {
            case CostType.Gem:
                goodsIconName = "RubyIcon.png";
                break;
            case CostType.Coin:
                goodsIconName = "CoinIcon.png";
                break;
            case CostType.RMB:
                goodsIconName = "¥";
                break;
        }

        // Real-money items skip the confirm popup and the fly animation and start the purchase at
        // once.
        if (item.cost_type == CostType.RMB)
        {
            this.InvokeEvent(new GameDataEventArgs.ShopBuyGoodsStartArg()
            {
                shopItemInfo = item
            });
            return;
        }

        UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
        {
            tipVoice = VoiceId.tips_happy,
            viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.BuyGoods,
            content = calmefen.Base.Localization.GetTextFormat(contentKey, item.cost, goodsIconName),
            propsIconName = item.item_icon,
            propsValue = calmefen.Base.Localization.GetTextFormat(item.name,item.camount),
            onClickConfirmOKCallBack = () =>
            {
                // The fly starts at the item's "ShopItemIcon" child if it has one, otherwise at
                // the popup's confirm button.
                Transform shopIconTargetTrans = itemTarget.transform.Find("ShopItemIcon");
                Vector3 flyStartWorldPosition = shopIconTargetTrans == null ? UIManager.GetUIComponent<PopupMessageView_UGUI>().GetComfirmButton().transform.position : shopIconTargetTrans.transform.position;
                // The purchase-start event is raised only from the fly-end callback, so the icon
                // lands on its counter before the purchase is handled.
                UIManager.GetUIComponent<GameShopView_UGUI>().PlayGetPropsFlyAnimation(item, () =>
                {
                    this.InvokeEvent(new GameDataEventArgs.ShopBuyGoodsStartArg()
                    {
                        shopItemInfo = item
                    });
                }, flyStartWorldPosition);
            },
            onCloseViewCallBack = () =>
            {
            // The end event with succeeded false is raised only if something has registered for
            // ShopBuyGoodsEndArg.
            if (EventManager.HasEventID<GameDataEventArgs.ShopBuyGoodsEndArg>())
                {
                    this.InvokeEvent(new GameDataEventArgs.ShopBuyGoodsEndArg()
                    {
                        succeeded = false
                    });
                }
            },
        });
    }

    /// <summary>
    /// Plays the close sound and cloud animation, then chains three queued steps with 0.7, 0.4 and
    /// 0.7 delay arguments: hide content and freeze the cloud, unfreeze it, then close the view.
    /// Handlers are removed only in the last step, so events still arrive while the animation runs.
    /// </summary>
    public void CloseBt()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PositiveButton, 0.26f, true);
        GlobalGameFunction.PlaySpineAnimationSafe(cloudSpine, "animation", false);
        Loom.QueueOnMainThread(() =>
        {
            content.SetActive(false);
            cloudSpine.freeze = true;
            Loom.QueueOnMainThread(() =>
            {
                cloudSpine.freeze = false;
                Loom.QueueOnMainThread(() =>
                {
                    UIManager.CloseUI<GameShopView_UGUI>();
                    gameObject.RemoveAllEvent();
                }, 0.7f);
            }, 0.4f);
        }, 0.7f);
       
    }

    /// <summary>
    /// Closes at once with no sound or cloud animation, removing handlers in the same way as
    /// CloseBt.
    /// </summary>
    public void LargeViewClose()
    {
        UIManager.CloseUI<GameShopView_UGUI>();
        gameObject.RemoveAllEvent();
    }


    /// <summary>
    /// The fly icon is parented to this panel's parent, and the animation is requested by raising
    /// PlayItemFlyAnimation on the panel.
    /// </summary>
    public GameObject panelFlyAnimation = null;
    /// <summary>
    /// Maps the reward type to an icon and a destination. Coin goes to coinNum, Diamond to gemNum,
    /// and both Energy and AddEnergyLimit go to heartNum. Props, AVATAR and HeadIcon go to
    /// propsFlyEndTarget. On a Props config miss, it logs, calls the callback and returns. An
    /// unmatched type also ends with the callback called right away.
    /// </summary>
    public void PlayGetPropsFlyAnimation(IshopItem shopItemInfo, Action onFlyEndCallBack, Vector3 flyStartWorldPosition)
    {
        string iconName = string.Empty;
        GameObject targetGameObject = null;
        switch (shopItemInfo.reward_type)
        {
            case RewardConfig.RewardType.Coin:
                iconName = "coin_HD";
                targetGameObject = coinNum.gameObject;
                break;
            case RewardConfig.RewardType.Diamond:
                iconName = "ruby_HD";
                targetGameObject = gemNum.gameObject;
                break;
            case RewardConfig.RewardType.Energy:
            case RewardConfig.RewardType.AddEnergyLimit:
                iconName = "heart_HD";
                targetGameObject = heartNum.gameObject;
                break;
            case RewardConfig.RewardType.Props:
                // Props take their icon from the item config looked up by the shop item's name,
                // not from the shop item's own icon.
                var itemInfo = ModelInstance.Instance.itemConfig.GetItemByName(shopItemInfo.name);
                if (itemInfo != null)
                {
                    iconName = itemInfo.item_icon;
                    targetGameObject = propsFlyEndTarget.gameObject;
                }
                else
                {
                    Log.Error("PlayGetPropsFlyAnimation error: not found item info by name=" + shopItemInfo.name);
                    onFlyEndCallBack();
                    return;
                }
                break;
            case RewardConfig.RewardType.AVATAR:
            case RewardConfig.RewardType.HeadIcon:
                iconName = shopItemInfo.item_icon;
                targetGameObject = propsFlyEndTarget.gameObject;
                break;
            default:
                Log.Error("PlayGetPropsFlyAnimation error: support reward type=" + shopItemInfo.reward_type);
               break;
        }
        if (null == targetGameObject || string.IsNullOrEmpty(iconName))
        {
            onFlyEndCallBack();
        }
        else
        {
            // A temporary Image object is parented first and then given the start world position,
            // so it appears where the click happened.
            var newFlyItem = new GameObject("FlyItemTmp");
            var itemImage = newFlyItem.AddComponent<Image>();
            itemImage.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + iconName);
            newFlyItem.ChangeParentLocalPosition(panelFlyAnimation.transform.parent.gameObject);
            newFlyItem.transform.position = flyStartWorldPosition;

            var arg = new UIEventArgs.PlayItemFlyAnimation();
            arg.sourceTarget = newFlyItem;
            arg.destinationTarget = targetGameObject.gameObject;
            arg.audioIDWhenFlyEnd = Alsanor.Hex4.AudioId.GetShopProps;
            // Runs the caller's continuation and then destroys the temporary icon, so each fly
            // leaves no object behind.
            arg.onFlyEndCallBack = () =>
            {
                if (null != onFlyEndCallBack)
                {
                    onFlyEndCallBack();
                }
                Destroy(newFlyItem.gameObject);
            };
            panelFlyAnimation.InvokeEvent(arg);
        }
    }

    /// <summary>
    /// Raises DateChangeSaveArg before building the view. The direct cast means the open or resume
    /// argument must be an OpenShopViewArg, or an InvalidCastException is thrown.
    /// </summary>
    void ShowInit(BaseEventArg arg)
    {
        gameObject.InvokeEvent(new GameDataEventArgs.DateChangeSaveArg());
        var typeArg = (UIViewArgs.OpenShopViewArg)arg;
        ShowHidList((int)typeArg._type);
        _time = GlobalUtility.GetCurDateTimeToStamp();
        _initTime = _user.unlimitEnergyTime;
        
    }

    /// <summary>
    /// The first check uses integer division. A 1125x2436 screen gives 2 and gets the tall layout,
    /// while 1080x1920 gives 1 and does not. The second check uses floats: 1536x2048 gives 1.33,
    /// which is at most 1.4, so the spine parents are stretched 1.2 wide and the close button
    /// moves. A ratio of 2 or more can never be 1.4 or less, so the two layouts never both apply.
    /// </summary>
    void ForIPhoneX()
    {
        if ((Screen.height / Screen.width) >= 2)
        {
            RectTransform rectContent = content.GetComponent<RectTransform>();
            rectContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1125);
            rectContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 2436);
            prinezaSpine.GetComponent<RectTransform>().localPosition = new Vector3(0, 920, 0);
            closeButton.GetComponent<RectTransform>().localPosition = new Vector3(466, 990, 0);

            head.GetComponent<RectTransform>().localPosition = new Vector3(0, -1000, 0);

            tsfText.GetComponent<DockArea>().margin = new Vector3(-250, 42, 0);
            zjfText.GetComponent<DockArea>().margin = new Vector3(230, 42, 0);
        }
        if (((float)Screen.height / (float)Screen.width) <= 1.4)
        {
            spine_background_parent.transform.localScale = new Vector3(1.2f, 1, 1);
            spine_shop_parent.transform.localScale = new Vector3(1.2f, 1, 1);
            closeButton.GetComponent<RectTransform>().localPosition = new Vector3(596, 859, 0);
        }
    }

    /// <summary>
    /// With unlimited energy, hides the count and shows the unlimited icon with a brown countdown
    /// from the event's time. Otherwise it shows the count and either "heart_full" text or the
    /// countdown. The countdown turns red when the time is more than perEnergyRecoveryTime; for
    /// example, 2000 against 1800 is red.
    /// </summary>
    void RefreshEnergy(object sender, BaseEventArg arg)
    {
        GameDataEventArgs.RefreshEnergyArg typeArg = arg as GameDataEventArgs.RefreshEnergyArg;

        if (_user.unlimitEnergyTime > 0)
        {
            heartNum.text = string.Empty;
            _unlimitHeart.SetActive(true);
            time.text = GlobalUtility.GetShowTime(typeArg.time);
            time.color = new Color32(148, 95, 68, 255);
        }
        else
        {
            _unlimitHeart.SetActive(false);
            if (_user.energy >= _setting.maxEnergy)
            {
                heartNum.text = _user.energy.ToString();
                time.text = calmefen.Base.Localization.GetText("heart_full");
            }
            else
            {
                heartNum.text = _user.energy.ToString();
                time.color = typeArg.time > _setting.perEnergyRecoveryTime ? (Color32)Color.red : new Color32(148, 95, 68, 255);
                time.text = GlobalUtility.GetShowTime(typeArg.time);
            }
        }
    }

    /// <summary>
    /// Opens an external page in the system browser; its button is one of the links that
    /// showTextLink shows.
    /// </summary>
    public void JumpToTSF()
    {
        Application.OpenURL("http://legal-pages.example/cp_page.php?cp_site_id=19&auth=TSF_AUTH_PLACEHOLDER");
    }

    /// <summary>
    /// Opens the second external page, for the other text link shown by showTextLink.
    /// </summary>
    public void JumpTOZJF()
    {
        Application.OpenURL("http://legal-pages.example/cp_page.php?cp_site_id=19&auth=ZJF_AUTH_PLACEHOLDER");
    }

    /// <summary>
    /// Removes handlers when the object is destroyed by any path, not only through CloseBt or
    /// LargeViewClose.
    /// </summary>
    void OnDestroy()
    {
        gameObject.RemoveAllEvent();
    }
}
