/*
 * Rebuilds the sale-shop list each time the object is enabled, but only while the SaleShop
 * activity is open; otherwise the rows from before are left as they are.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Hex4;

public class SalesListView : MonoBehaviour {

    public calmefen.ListView listView;

    #region Unity Events

    void OnEnable()
    {
        RefreshItems();
    }

    #endregion

    #region Private Methods

    private void RefreshItems()
    {
        if (!ModelInstance.Instance.activityConfigService.IsOpenedActivity(ActivityType.SaleShop))
        {
            return;
        }
        // Rows from earlier enables are cleared first; each new row gets a SalesItem component
        // added if its prefab lacks one, and RefreshItem then draws it.
        listView.ClearItem(false);
        List<IshopItem> shopItemList = ModelInstance.Instance.shopConfig.GetShopList(Alsanor.Hex4.ShopType.SaleDiscount);
        if ((shopItemList).IsNullOrEmpty())
        {
            calmefen.Log.Error(string.Format("促销商店活动配置为空，请检查shop_config中是否配置了shop_type为{0}的商店类型数据", (int)Alsanor.Hex4.ShopType.SaleDiscount));
            return;
        }
        for (int i = 0; i < shopItemList.Count; ++i)
        {
            GameObject itemRow = listView.PopItemFromCacheOrCreateFromModel();
            listView.AddItem(itemRow);
            SalesItem item = itemRow.GetComponent<SalesItem>();
            if (null == item)
            {
                item = itemRow.AddComponent<SalesItem>();
            }
            item.RefreshItem(shopItemList[i]);
        }
    }

    #endregion
}
