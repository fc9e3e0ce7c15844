/*
 * Fills the heart shop list from the Heart shop config and decides for each row whether it is
 * bought with currency, requested from friends or earned by watching an ad. The config list is
 * copied into _List once in Start, and all later lookups use that copy. BuyClick routes a click by
 * reward type through the friend request, the currency check, the energy-limit purchase, the
 * energy-full check and the confirm dialog.
 */
using UnityEngine;
using calmefen;
using System.Collections.Generic;
using Alsanor.Hex4;
public class HeartListView : MonoBehaviour
{
    public ListView ListView;

    public GameShopView_UGUI shopView;

    IshopItem _itemInfo;

    List<IshopItem> _List = new List<IshopItem>();

    ShopType _shopType = ShopType.Heart;

    void Start()
    {
        _List.AddRange(ModelInstance.Instance.shopConfig.GetShopList(ShopType.Heart));


        if (_List.IsNullOrEmpty())
        {
            calmefen.Log.Error("体力配置为空........");
            return;
        }
        for (int i = 0; i < _List.Count; i++)
        {
            ListView.AddItem(CreateItem(ListView.Count));
        }
    }
    void RefshItems(int arg1, GameObject arg2)
    {
        SetDate(arg2.GetComponent<HeartItem>(), arg1);
    }

    GameObject CreateItem(int p)
    {
        GameObject newItem = ListView.PopItemFromCacheOrCreateFromModel();
        HeartItem item = newItem.GetComponent<HeartItem>();
        SetDate(item, p);
        return newItem;
    }
    void SetDate(HeartItem item_, int indx_)
    {
        IshopItem itemInfo = _List[indx_];

        Sprite sp = ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/ItemImage/" + itemInfo.item_icon);

        string itemCountDesc = calmefen.Base.Localization.GetTextFormat(itemInfo.name, itemInfo.camount);

        string infoDesc = calmefen.Base.Localization.GetTextFormat(itemInfo.infor);

        // isShowCoin is false for FriendHeart and ADHeart rows; those rows show a localized button
        // label in the coin field instead of the cost.
        bool isShowCoin = itemInfo.reward_type != RewardConfig.RewardType.FriendHeart
            && itemInfo.reward_type != RewardConfig.RewardType.ADHeart;

        if (isShowCoin)
        {
            item_.InitDate(indx_, BuyClick, sp, itemInfo.cost.ToString(), itemCountDesc, infoDesc, true);
        }
        else if( itemInfo.reward_type == RewardConfig.RewardType.ADHeart )
        {
            // Ad rows get a new AdBtnController bound to the row and its buy button, and from then
            // on the row passes its clicks to that controller.
            AdBtnController adBtnController = new AdBtnController(item_.gameObject, item_.buyBtn, AdBtnController.AD_ID_TYPE.SHOP_HEART);
            item_.setAdBtnController(adBtnController);
            string txt= calmefen.Base.Localization.GetTextFormat("ad_watch_in_shop");
            item_.InitDate(indx_, BuyClick, sp, txt, itemCountDesc, infoDesc, false);
        }
        else
        {
            string txt = calmefen.Base.Localization.GetTextFormat("request_heart_button");
            item_.InitDate(indx_, BuyClick, sp, txt, itemCountDesc, infoDesc, false);
        }
    }

    void BuyClick(int index)
    {

        // The order matters: FriendHeart opens the friend view and ADHeart only prints, both
        // before any currency check; a priced item must pass the currency check before the
        // energy-limit or energy-full checks run.
        if (_List.Count > index)
        {
            _itemInfo = _List[index];

            var user = ModelInstance.Instance.user;

            var settingsData = ModelInstance.Instance.settings;

            if (_itemInfo.reward_type == RewardConfig.RewardType.FriendHeart)
            {
                calmefen.UIManager.OpenUI<FriendAskHeartView_UGUI>();
                return;
            }
            else if (_itemInfo.reward_type == RewardConfig.RewardType.ADHeart)
            {
                print("播放看广告领体力");
            }
            else if (user.currency < _itemInfo.cost)
            {
                calmefen.UIManager.OpenUI<NotEnoughView_UGUI>(new UIViewArgs.OpenNotEnoughViewArg()
                {
                    notEnoughType = UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.ruby,
                });
                return;
            }
            else if (_itemInfo.reward_type == RewardConfig.RewardType.AddEnergyLimit)
            {
                shopView.ShowBuyGoodsConfirmView("shop_buyinfiniteheart_popup", _itemInfo, ListView.GetItem(index));
                return;
            }
            else if (user.energy < settingsData.maxEnergy)
            {
                shopView.ShowBuyGoodsConfirmView("buy_tips_desc", _itemInfo, ListView.GetItem(index));
            }
            else
            {
                calmefen.UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
                {
                    viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.EnergyFull,
                    content = "heart_max_tips"
                });
            }


        }
    }
}
