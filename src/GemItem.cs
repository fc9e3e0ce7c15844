/*
 * Displays one gem shop row in one of two layouts and passes its buy button to the list's
 * callback. InitDate picks either a first-purchase layout, with old and new price and the
 * btnBuyDis button, or a normal layout whose extra-amount text depends on whether the
 * DiamondExtraBuy activity is open. BuyGoods and BuyGoodsFirst do the same work: they lock input
 * for half a second, play the button sound and queue the callback with the stored index.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Alsanor.Hex4;

public class GemItem : MonoBehaviour
{
    public Image icon;
    public Text coin;
    public Text dw;
    public Text info;
    public GameObject top;
    public Text textTopActivity;
    public Text saleTxt;
    public Text textOrginalCount;
    public GameObject btnBuy;
    public GameObject btnBuyDis;
    public Text gemNumOld;
    public Text gemNum;
    int _index;

    Action<int> _buyCallBack;

    public void BuyGoods()
    {
        BlockInput.Instance.LockUI(0.5f);
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(AudioId.NeutralButton,0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {

            if (_buyCallBack != null)
            {
                _buyCallBack(_index);
            }
            else
                calmefen.Log.Info("ShopDateItem=>BuyGem()=>_buyCallBack is Null");
        });
    }
    public void BuyGoodsFirst()
    {
        BlockInput.Instance.LockUI(0.5f);
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(AudioId.NeutralButton,0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {

            if (_buyCallBack != null)
            {
                _buyCallBack(_index);
            }
            else
                calmefen.Log.Info("ShopDateItem=>BuyGem()=>_buyCallBack is Null");
        });
    }
    public void InitDate(int indx_, Action<int> callBack_, Sprite sp_,IshopItem itemInfo, bool isFirst = false)
    {
        _index = indx_;
        _buyCallBack = callBack_;
        if (icon != null)
        {
            icon.sprite = sp_;
        }
        textOrginalCount.gameObject.SetActive(false);

        // While the activity is open the extra amount comes from event_extra, otherwise from
        // amount_extra; for example, event_extra 20 and amount_extra 5 give 20 while it is open
        // and 5 otherwise.
        bool isBuyPromoteActivityOpen = ModelInstance.Instance.activityConfigService.IsOpenedActivity(ActivityType.DiamondExtraBuy);
        int extraValue = isBuyPromoteActivityOpen ? itemInfo.event_extra : itemInfo.amount_extra;

        calmefen.TextSpacing spacing = textTopActivity.gameObject.GetComponent<calmefen.TextSpacing>();

        if (isFirst)
        {
            gemNumOld.text = itemInfo.cost_before.ToString();
            gemNum.text = "¥" + itemInfo.cost.ToString();
            textTopActivity.text = calmefen.Base.Localization.GetText("first_purchase");
            dw.text = calmefen.Base.Localization.GetTextFormat(itemInfo.name,itemInfo.camount);
            top.SetActive(true);
        }
        else
        {
            if (extraValue > 0)
            {
                textOrginalCount.gameObject.SetActive(true);
                //商品个数+活动优惠个数
                textOrginalCount.text = calmefen.Base.Localization.GetTextFormat(itemInfo.name, itemInfo.amount_orginal + itemInfo.amount_extra);
                // The info text uses the chosen extra value, while textOrginalCount above always
                // adds amount_extra to amount_orginal.
                info.text = calmefen.Base.Localization.GetTextFormat(itemInfo.infor, extraValue);
            }
            else
            {
                info.text = calmefen.Base.Localization.GetText("gold1_infor");
            }

            coin.text = "¥" + itemInfo.cost.ToString();
            dw.text = calmefen.Base.Localization.GetTextFormat(itemInfo.name,itemInfo.camount);
           
            textTopActivity.text = "SALE";
            // 双倍钻石活动进行中
            textOrginalCount.gameObject.SetActive(isBuyPromoteActivityOpen);
            top.SetActive(isBuyPromoteActivityOpen);
        }
        // These last toggles run in both layouts: a first purchase hides the info text and the
        // TextSpacing, and shows btnBuyDis in place of btnBuy.
        info.gameObject.SetActive(!isFirst);
        spacing.enabled = !isFirst;
        btnBuyDis.SetActive(isFirst);
        btnBuy.SetActive(!isFirst);


    }
}
