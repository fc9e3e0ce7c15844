/*
 * Fills the coin shop list from the shop config and sends a row's buy click either to the
 * not-enough-currency view or to the shop's confirm dialog. Each row gets its index when it is
 * created, and SetDate and BuyClick both fetch the list again and look up that index, so they rely
 * on the config list keeping the same order and length while the view is alive.
 */
using UnityEngine;
using calmefen;
using System.Collections.Generic;
using Alsanor.Hex4;
using Alsanor.Lambda;

public class CoinListView : MonoBehaviour
{
    public ListView ListView;

    public GameShopView_UGUI shopView;

    IshopItem _itemInfo;

    ShopType _shopType = ShopType.Coin;

    void Start()
    {
        // A null list stops here with an error log; an empty list simply adds no rows.
        List<IshopItem> _List = ModelInstance.Instance.shopConfig.GetShopList(_shopType); // 获取金币商店list
        if (_List == null)
        {
            calmefen.Log.Error("金币列表为空........");
            return;
        }
        for (int i = 0; i < _List.Count; i++)
        {
            // ListView.Count is read before AddItem, so the rows get indices 0, 1, 2 and so on in
            // order.
            ListView.AddItem(CreateItem(ListView.Count));
        }
    }
    void RefshItems(int arg1, GameObject arg2)
    {
        SetDate(arg2.GetComponent<CoinItem>(), arg1);
    }

    GameObject CreateItem(int p)
    {
        GameObject newItem = ListView.PopItemFromCacheOrCreateFromModel();
        CoinItem item = newItem.GetComponent<CoinItem>();
        SetDate(item, p);
        return newItem;
    }
    void SetDate(CoinItem item_, int indx_)
    {
        List<IshopItem> _List = ModelInstance.Instance.shopConfig.GetShopList(_shopType); // 获取金币商店list
        
        IshopItem _ItemInfo = _List[indx_] as IshopItem;

        Sprite itemImage = ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/ItemImage/" + _ItemInfo.item_icon);

        string itemCountDesc = calmefen.Base.Localization.GetTextFormat(_ItemInfo.name, _ItemInfo.camount);

        string infoDesc = calmefen.Base.Localization.GetTextFormat(_ItemInfo.infor);

        item_.InitDate(indx_, BuyClick,itemImage,_ItemInfo.cost, itemCountDesc, infoDesc);
    }

    private void BuyClick(int index_)
    {
        List<IshopItem> _List = ModelInstance.Instance.shopConfig.GetShopList(_shopType); // 获取金币商店list
        // An index past the end of the list does nothing at all.
        if (_List.Count > index_)
        {
            _itemInfo = _List[index_];
            var user = ModelInstance.Instance.user;
            // Compares user.currency with the cost; for example, 50 against a cost of 80 opens the
            // not-enough view with the ruby type, and the confirm dialog never opens.
            if (user.currency < _itemInfo.cost)
            {
                calmefen.UIManager.OpenUI<NotEnoughView_UGUI>(new UIViewArgs.OpenNotEnoughViewArg()
                {
                    notEnoughType = UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.ruby,
                });
                return;
            }
            shopView.ShowBuyGoodsConfirmView("buy_tips_desc", _itemInfo, ListView.GetItem(index_));      
        }
    }
}
