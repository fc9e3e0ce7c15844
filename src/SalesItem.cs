/*
 * Shows one sale-shop row with its price panel, its remaining purchase count or its sold-out
 * state, and handles its buy click. RefreshItem hides every panel first and then shows at most one
 * result: sold out by purchase limit, sold out because the avatar or head icon is already owned,
 * or the panel for the item's cost type. A click opens either the confirm dialog or the not-enough
 * view; opening the dialog subscribes to ShopBuyGoodsEndArg, and the handler unsubscribes, counts
 * a successful purchase in user.saleShopItemBuyCount and redraws the row.
 */
using Debug = UnityEngine.Debug;
using System;
using calmefen.Base;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;

public class SalesItem : MonoBehaviour
{
    [System.Serializable]
    public class PanelPriceItem
    {
        public GameObject panelTarget;
        public Text textPriceBefore;
        public Text textPriceAfter;
    }

    public PanelPriceItem panelDiamondCost;
    public PanelPriceItem panelCoinCost;
    public PanelPriceItem panelCashCost;
    public GameObject panelSoldout;
    public Image imageIcon;
    public Text textItemCount;
    public Text textRemainBuyTimes;

    private IshopItem _itemInfo;

    public void OnClickBuy()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(AudioId.NeutralButton,0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            // The event is subscribed before the dialog opens so that the purchase result reaches
            // this row.
            if (_itemInfo.IsEnoughCurrencyOrCoinBuy())
            {
                this.AddEvent<GameDataEventArgs.ShopBuyGoodsEndArg>(OnBuyGoodsEndCallBack);
                calmefen.UIManager.GetUIComponent<GameShopView_UGUI>(false).ShowBuyGoodsConfirmView("buy_tips_desc", _itemInfo, gameObject);
            }
            else
            {
                var notEnoughArg = new UIViewArgs.OpenNotEnoughViewArg
                {
                    notEnoughType = _itemInfo.cost_type == CostType.Gem ? UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.ruby : UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.coin
                };
                calmefen.UIManager.OpenUI<NotEnoughView_UGUI>(notEnoughArg);
            }
        });
    }

    public void RefreshItem(IshopItem itemInfo)
    {
        _itemInfo = itemInfo;
        panelDiamondCost.panelTarget.SetActive(false);
        panelCoinCost.panelTarget.SetActive(false);
        panelCashCost.panelTarget.SetActive(false);
        panelSoldout.SetActive(false);

        int remainBuyCount = GetRemainBuyCount(itemInfo);
        // A limit of zero or less means unlimited: the remaining count then never marks the item
        // sold out, and the text shows ∞. For example, limit 3 with 3 bought gives remaining 0, so
        // the item is sold out.
        bool isUnlimBuy = itemInfo.limit_buy_times <= 0;
        if (remainBuyCount <= 0 && !isUnlimBuy)
        {
            panelSoldout.SetActive(true);
        }
        else if (itemInfo.reward_type == RewardConfig.RewardType.AVATAR
            && ModelInstance.Instance.user.HasGotAvatar(AvatarConfig.Instance.GetIDByName(itemInfo.name)))
        {
            panelSoldout.SetActive(true);
            // An owned avatar or head icon forces the count to 0 so the remaining text reads zero,
            // except for unlimited items, which still show ∞.
            remainBuyCount = 0;
        }
        else if (itemInfo.reward_type == RewardConfig.RewardType.HeadIcon
            && this.HasHead(itemInfo))
        {
            panelSoldout.SetActive(true);
            remainBuyCount = 0;
        }
        else
        {
            switch (itemInfo.cost_type)
            {
                case CostType.Gem:
                    panelDiamondCost.panelTarget.SetActive(true);
                    panelDiamondCost.textPriceBefore.text = itemInfo.cost_before.ToString();
                    panelDiamondCost.textPriceAfter.text = itemInfo.cost.ToString();
                    break;
                case CostType.Coin:
                    panelCoinCost.panelTarget.SetActive(true);
                    panelCoinCost.textPriceBefore.text = itemInfo.cost_before.ToString();
                    panelCoinCost.textPriceAfter.text = itemInfo.cost.ToString();
                    break;
                case CostType.RMB:
                    panelCashCost.panelTarget.SetActive(true);
                    panelCashCost.textPriceBefore.text = itemInfo.cost_before.ToString();
                    panelCashCost.textPriceAfter.text = itemInfo.cost.ToString();
                    break;
                default:
                    calmefen.Log.Error($"SalesItem RefreshItem error: unsupport cost type={itemInfo.cost_type}");
                    break;
            }

            // With no discount, the before-price group is hidden on all three panels, including
            // the inactive ones.
            if (itemInfo.cost_before == itemInfo.cost)
            {
                panelCashCost.textPriceBefore.transform.parent.gameObject.SetActive(false);
                panelCoinCost.textPriceBefore.transform.parent.gameObject.SetActive(false);
                panelDiamondCost.textPriceBefore.transform.parent.gameObject.SetActive(false);
            }
        }

        imageIcon.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/ItemImage/" + itemInfo.item_icon);
        textItemCount.text = Localization.GetTextFormat(itemInfo.name, itemInfo.camount);
        textRemainBuyTimes.text = Localization.GetTextFormat("shop_remain_buy_count", isUnlimBuy ? "∞" : $"{remainBuyCount}");
    }

    public void OnBuyGoodsEndCallBack(object sender, calmefen.Base.BaseEventArg arg)
    {
        var e = arg as GameDataEventArgs.ShopBuyGoodsEndArg;
        // The handler removes itself before it checks the result, so it handles only the first
        // purchase result after a click.
        this.RemoveEvent<GameDataEventArgs.ShopBuyGoodsEndArg>();
        if (e.succeeded)
        {
            if (ModelInstance.Instance.user.saleShopItemBuyCount.ContainsKey(_itemInfo.id))
            {
                ModelInstance.Instance.user.saleShopItemBuyCount[_itemInfo.id] += 1;
            }
            else
            {
                ModelInstance.Instance.user.saleShopItemBuyCount[_itemInfo.id] = 1;
            }
            RefreshItem(_itemInfo);
        }
    }

    private int GetRemainBuyCount(IshopItem itemInfo)
    {
        int remain = 0;
        ModelInstance.Instance.user.saleShopItemBuyCount.TryGetValue(itemInfo.id, out remain);
        // Remaining is the limit minus the number bought, floored at zero; for example, limit 2
        // with 5 bought gives 0, and an id that is not in the dictionary counts as 0 bought.
        return Math.Max(itemInfo.limit_buy_times - remain, 0);
    }

    private bool HasHead(IshopItem itemInfo)
    {
        int headId = -1;
        try
        {
            // Takes the last underscore-separated part of the name as the head id, so head_icon_7
            // gives 7; any failure inside the try is logged and rethrown.
            string[] splitNames = itemInfo.name.Split('_');
            headId = splitNames[splitNames.Length - 1].ToInt();
        }
        catch (Exception e)
        {
            calmefen.Log.Error($"HandleBuyGoods error: check shop_config : headIcon name should be as head_icon_x");
            throw;
        }
        
        return ModelInstance.Instance.user.HasGiftHead(headId);
    }
}
