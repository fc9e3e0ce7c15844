/*
 * Builds the gem shop list, moving the first-purchase item to the top while the user still has
 * isFirstBuy set, and rebuilds the list when a ShopBuyGoodsEndArg event reports success. The
 * handler is added in OnEnable and removed in OnDisable, so rebuilds happen only while the object
 * is enabled. SetDate reads from the reordered _List, so each row's index points into that list.
 */
using UnityEngine;
using System;
using calmefen;
using System.Collections.Generic;
using Alsanor.Hex4;
using Alsanor.Lambda;

public class GemListView : MonoBehaviour
{
    public ListView ListView;
    ShopType _shopType;
    private List<IshopItem> _List;

    void OnEnable()
    {
        this.AddEvent<GameDataEventArgs.ShopBuyGoodsEndArg>(OnBuyGoodsEndCallBack);
    }

    void OnDisable()
    {
        this.RemoveEvent<GameDataEventArgs.ShopBuyGoodsEndArg>();
    }

    void Start()
    {
        initData();
    }

    private void initData()
    {
        // An inactive object skips the rebuild; enabling the object registers the event but does
        // not itself rebuild the list.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // Old rows are cleared first so that repeated rebuilds after purchases do not stack rows.
        ListView.ClearItem(true);
        _List = ModelInstance.Instance.shopConfig.GetShopList(_shopType); // 获取钻石商店list
        if (_List == null)
        {
            calmefen.Log.Error("钻石列表为空........");
            return;
        }
        // The first-purchase item is taken out of its position and put back at index 0 only while
        // isFirstBuy holds; otherwise it is left out of the list.
        var first_buy_item = default(IshopItem);
        for (int i = 0; i < _List.Count; i++)
        {
            if (_List[i].id == GlobalConstants.FIRST_BUY_DIAMOND_SHOP_ITEM_ID)
            {
                first_buy_item = _List[i];

                _List.RemoveAt(i);
            }
        }

		bool isFirstBuy = ModelInstance.Instance.user.isFirstBuy;
		if (isFirstBuy)
		{
			_List.Insert(0, first_buy_item);
		}

        for (int i = 0; i < _List.Count; i++)
        {
            ListView.AddItem(CreateItem(ListView.Count));
        }
    }

    void RefshItems(int arg1, GameObject arg2)
    {
        SetDate(arg2.GetComponent<GemItem>(), arg1);
    }

    GameObject CreateItem(int p)
    {
        GameObject newItem = ListView.PopItemFromCacheOrCreateFromModel();
        GemItem item = newItem.GetComponent<GemItem>();
        SetDate(item, p);
        return newItem;
    }
    void SetDate(GemItem item_, int indx_)
    {
        IshopItem itemInfo = _List[indx_] as IshopItem;
        Sprite itemImage = ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/ItemImage/" + itemInfo.item_icon);

        // Any row whose id matches the first-purchase id gets the first-purchase layout, wherever
        // it sits in the list.
        if (itemInfo.id == GlobalConstants.FIRST_BUY_DIAMOND_SHOP_ITEM_ID)
        {
            item_.InitDate(indx_, BuyClick, itemImage,itemInfo, true);

        }
        else
        {
            item_.InitDate(indx_, BuyClick, itemImage,itemInfo, false);
        }
    }
    private int GetItemIndex(int configID)
    {
        if (_List.Count >= 0)
        {
            for (int i = 0; i < _List.Count; i++)
            {
                var item = _List[i];
                if (item.id == configID)
                {
                    return i;
                }
            }
        }
        return 0;
    }

	private void BuyClick(int index_)
    {
        List<IshopItem> _List = ModelInstance.Instance.shopConfig.GetShopList(_shopType);
        if (_List.Count > index_)
        {
            var  _Item = _List[index_];

            // Opens the confirm dialog on the shop view found through UIManager, passing the row
            // GameObject at the same index.
            Loom.QueueOnMainThreadForDefaultButton(()=>{
                calmefen.UIManager.GetUIComponent<GameShopView_UGUI>(false).ShowBuyGoodsConfirmView("buy_tips_desc",_Item,ListView.GetItem(index_));
            });

        }
        else
            calmefen.Log.Info("CoinListView==>BuyClick()==idex_ is Not Exsit");
    }

    public void OnBuyGoodsEndCallBack(object sender, calmefen.Base.BaseEventArg arg)
    {
        var e = arg as GameDataEventArgs.ShopBuyGoodsEndArg;
        // Only a successful purchase rebuilds the list, so a change in isFirstBuy shows up in the
        // row order after a purchase.
        if (e.succeeded)
        {
            initData();
        }
    }

}
