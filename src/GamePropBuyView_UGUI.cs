/*
 * Shows a purchase panel for one level item while the board stops taking input. The incoming
 * LevelBuyPropArg selects the item. ShowDateInfor highlights its slot, stores its ID and prop
 * type, and fills the panel through BuyStartLevelProp or BuyLevelProp, both of which end in
 * UpdateBuyButton, which picks a normal or a discounted price button. Buying closes the panel and
 * then raises a LevelBuyPropArg carrying the item's amount. Closing depends on the stored prop
 * type: for in-level items it hides the map top bar, otherwise it reopens the map top bar and the
 * level start view. Hide and close restore board input, and resume reads the argument again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UIViewArgs;
using GameDataEventArgs;
using GamingEventArgs;

using Alsanor.Hex4;
using calmefen;
using calmefen.Base;
using Alsanor.Foundation.Json;

public class GamePropBuyView_UGUI : MonoBehaviour
{
    public BuyButtonInfo defaultBuyButton = null;
    public BuyButtonInfo discountBuyButton = null;
    /// <summary>
    /// One background per level item slot, in the same order as the level's item list.
    /// </summary>
    public List<GameObject> buyPropBgs = new List<GameObject>();

    public GameObject objCont;
    public Image iconIg;
    public Text titelInfor;
    public Text propInfor;
    public Text amount;
    public GameObject rubyIcon;
    public GameObject coinIcon;
    public Text currency;

    /// <summary>
    /// Set by ShowDateInfor and read by ClickBuyProp; -1 until the view is first shown.
    /// </summary>
    int _propConfId = -1;
    /// <summary>
    /// Decides which views SmallViewClose restores.
    /// </summary>
    PropType _curPropTyep;

    public void OnUIInit(calmefen.Base.BaseEventArg arg)
    {
    }

    public void OnUIOpen(calmefen.Base.BaseEventArg arg)
    {
        // Board input is blocked while the panel is shown and re-enabled in OnUIHide and
        // OnUIClose.
        GameMediator_UGUI.Instance.boardView.acceptingInput = false;
        ShowDateInfor(arg);
    }

    public void WillUIPopup(calmefen.Base.BaseEventArg arg)
    {
        OnCloseBt();
    }

    private void ShowDateInfor(calmefen.Base.BaseEventArg arg)
    {
        ForIPhoneX();
        // The argument must be a LevelBuyPropArg; any other type makes this cast throw.
        GameDataEventArgs.LevelBuyPropArg levelBuyPropArg = (GameDataEventArgs.LevelBuyPropArg)arg;
        List<LevelItemDiscountInfo> items = ModelInstance.Instance.customLevelDic.GetItemByLevel(ModelInstance.Instance.levelListService.currentLevelIndex).GetLevelItems();
        IItem iItemConfig = ModelInstance.Instance.itemConfig.GetItemByID(levelBuyPropArg.propConfId);

        titelInfor.text = Localization.GetText(iItemConfig.itemName);
        for (int i = 0; i < items.Count; i++)
        {
            // Only slots that have a background are touched, so extra level items are skipped. The
            // slot whose item matches the requested ID is shown and all others are hidden.
            if (buyPropBgs.Count > i)
                buyPropBgs[i].SetActive(items[i].item_id == levelBuyPropArg.propConfId);
        }

        int curLevelID = ModelInstance.Instance.levelListService.currentLevelIndex;
        _propConfId = levelBuyPropArg.propConfId;
        _curPropTyep = iItemConfig.propType;
        switch (iItemConfig.propType)
        {
            case PropType.PreStart:
                BuyStartLevelProp(levelBuyPropArg, curLevelID);
                break;
            case PropType.GameInner:
                BuyLevelProp(levelBuyPropArg, curLevelID);
                break;
            default:
                Log.Error("ShowDateInfor error: unsupport type=" + iItemConfig.propType);
                break;
        }
    }

    void BuyStartLevelProp(GameDataEventArgs.LevelBuyPropArg _PropArg, int _Level)
    {
        IItem _config = ModelInstance.Instance.itemConfig.GetItemByID(_PropArg.propConfId);
        if (_config != null)
        {
            propInfor.text = Localization.GetText(_config.item_des_key);
            iconIg.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + _config.item_icon);
            amount.text = "X " + _config.amount;
            UpdateBuyButton(_config);
        }
        else
        {
            Log.Error("no prop id: " + _PropArg.propConfId);
        }
    }

    void BuyLevelProp(GameDataEventArgs.LevelBuyPropArg _PropArg, int _Level)
    {
        IItem _config = ModelInstance.Instance.itemConfig.GetItemByID(_PropArg.propConfId);
        if (_config != null)
        {
            // In-level items also show the player's balance in the cost currency; a cost type
            // other than gem or coin leaves the icons and balance unchanged.
            if (_config.costtype == CostType.Gem)
            {
                rubyIcon.SetActive(true);
                coinIcon.SetActive(false);
                currency.text = ModelInstance.Instance.user.currency.ToString();
            }
            if (_config.costtype == CostType.Coin)
            {
                rubyIcon.SetActive(false);
                coinIcon.SetActive(true);
                currency.text = ModelInstance.Instance.user.coin.ToString();
            }
            propInfor.text = Localization.GetText(_config.item_des_key);
            iconIg.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + _config.item_icon);
            amount.text="X "+_config.amount;
            UpdateBuyButton(_config);
        }
        else
        {
            Log.Error("no prop id: " + _PropArg.propConfId);
        }
    }

    public void OnUIHide(calmefen.Base.BaseEventArg arg)
    {
        GameMediator_UGUI.Instance.boardView.acceptingInput = true;
    }

    public void OnUIResume(calmefen.Base.BaseEventArg arg)
    {
        GameMediator_UGUI.Instance.boardView.acceptingInput = false;
        ShowDateInfor(arg);
    }

    void ForIPhoneX()
    {

        // Integer division: 2436 by 1125 gives 2 and moves the content down, while 1920 by 1080
        // gives 1 and leaves it in place.
        if (Screen.height / Screen.width >= 2)
        {
            objCont.transform.localPosition = new Vector3(0, -145, 0);
        }
        // Floating-point ratio: 2048 by 1536 is about 1.33, so on such wider screens the content
        // is shifted 100 units right.
        if ((1.0f * Screen.height) / Screen.width <= 1.4f)
        {
            objCont.GetComponent<RectTransform>().anchoredPosition = new Vector3(100, 0, 0);
        }
    }

    public void OnUIClose(calmefen.Base.BaseEventArg arg)
    {
        GameMediator_UGUI.Instance.boardView.acceptingInput = true;
        // Calls OnDestroy directly, so events are removed when the view closes and not only when
        // it is destroyed.
        OnDestroy();
    }

    public void ClickBuyProp()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);

        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            GameDataEventArgs.LevelBuyPropArg dataArg = new GameDataEventArgs.LevelBuyPropArg();
            dataArg.propConfId = _propConfId;
            IItem item = ModelInstance.Instance.itemConfig.GetItemByID(_propConfId);
            // The purchase carries the configured amount for the item, looked up again by the
            // stored ID.
            dataArg.propNum = item.amount;
            // The view closes before the purchase event is raised.
            SmallViewClose();
            this.InvokeEvent(dataArg);
            Debug.Log("cost = " + item.price + ", recharge = " + false + ", name = " + item.itemName);
        });
    }

    public void OnCloseBt()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);

        SmallViewClose();
    }

    public void SmallViewClose()
    {
        // Any type other than GameInner, including the pre-start case, returns to the level start
        // view for the current level.
        if (_curPropTyep == PropType.GameInner)
        {
            UIManager.HideUI<MapScreenTopView_UGUI>();
        }
        else
        {
            UIManager.OpenUI<MapScreenTopView_UGUI>();
            UIManager.OpenUI<MapLevelStartView_UGUI>(new OpenMapLevelSelectArgs { level = ModelInstance.Instance.levelListService.currentLevelIndex });
        }
        // Hides rather than closes, so OnUIHide re-enables board input and OnUIResume can refill
        // the panel later.
        UIManager.HideUI<GamePropBuyView_UGUI>();
    }

    [Serializable]
    public class BuyButtonInfo
    {
        public GameObject panelTarget = null;
        public Image imageIcon = null;
        public Text textPriceBefore = null;
        public Text textPrice = null;
    }

    private void UpdateBuyButton(IItem itemInfo)
    {
        // Exactly one of the two button panels is shown; the discounted one also shows the
        // original price.
        bool isDiscountProps = IsDiscountProps(itemInfo);
        defaultBuyButton.panelTarget.SetActive(!isDiscountProps);
        discountBuyButton.panelTarget.SetActive(isDiscountProps);
        Image buttonIcon = null;
        if (!isDiscountProps)
        {
            defaultBuyButton.textPrice.text = itemInfo.price.ToString();
            buttonIcon = defaultBuyButton.imageIcon;
        }
        else
        {
            discountBuyButton.textPriceBefore.text = itemInfo.originalPrice.ToString();
            discountBuyButton.textPrice.text = itemInfo.price.ToString();
            buttonIcon = discountBuyButton.imageIcon;
        }

        if (buttonIcon != null)
        {
            string iconName = string.Empty;
            switch (itemInfo.costtype)
            {
                case CostType.Gem:
                    iconName = "RubyIcon";
                    break;
                case CostType.Coin:
                    iconName = "coin_HD";
                    break;
                default:
                    Log.Error("GamePropBuyView_UGUI UpdateBuyButton error: unsupport cost type=" + itemInfo.costtype);
                    break;
            }
            buttonIcon.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + iconName);
        }
    }

    private bool IsDiscountProps(IItem itemInfo)
    {
        IActivityConfig config = ModelInstance.Instance.activityConfigService;
        bool isOpenDisountActivity = false;
        // The discount applies only when the activity matching the item's prop type is open and
        // the rate is below 1: a pre-start item at rate 0.8 during DiscountStartItem is
        // discounted, while at rate 1 it is not.
        isOpenDisountActivity |= itemInfo.propType == PropType.PreStart && config.IsOpenedActivity(ActivityType.DiscountStartItem);
        isOpenDisountActivity |= itemInfo.propType == PropType.GameInner && config.IsOpenedActivity(ActivityType.DiscountLevelItem);
        return isOpenDisountActivity && itemInfo.discountRate < 1;
    }

    void OnDestroy()
    {
        gameObject.RemoveAllEvent();
    }
}
