/*
 * Displays one heart shop row, which can be a priced item, a friend request or an ad-watch button.
 * When an AdBtnController is attached, BuyGoods hands the click to it instead of playing the sound
 * and calling the list's callback. setAdBtnController refreshes the controller at once, again
 * after 0.1 seconds and then every 30 seconds through InvokeRepeating.
 */
using System;
using Alsanor.Hex4;
using UnityEngine;
using UnityEngine.UI;

public class HeartItem : MonoBehaviour
{
    public Image icon;
    public UnityEngine.UI.Text coin;
    public Text dw;
    public Text info;


    int _index;

    public GameObject cmIcon;

    Action<int> _buyCallBack;

    public GameObject buyBtn;
    private AdBtnController _adBtnController;
    public void BuyGoods()
    {
        if (_adBtnController != null)
        {
            _adBtnController.OnClickAdBtnCallback();
        }
        else
        {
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
    }

    public void InitDate(int indx_, Action<int> callBack_, Sprite sp_, string coin_, string dw_, string info_, bool isShowCoin = true)
    {
        _index = indx_;
        _buyCallBack = callBack_;
        dw.text = dw_;;
            icon.sprite = sp_;
        coin.text = coin_;
        info.text = info_;
        // Finds a child named gemIcon beside the coin text and shows it only for priced items.
        coin.transform.parent.Find("gemIcon").gameObject.SetActive(isShowCoin);

        // Without a price, the coin field holds a localized label instead, so both texts switch to
        // overflow with best-fit sizing and fixed rect sizes, and the coin text moves to a fixed
        // local position.
        if (!isShowCoin)
        {
            info.horizontalOverflow = HorizontalWrapMode.Overflow;
            info.verticalOverflow = VerticalWrapMode.Overflow;
            info.resizeTextForBestFit = true;
            info.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 305);
            info.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 70);
            coin.horizontalOverflow = HorizontalWrapMode.Overflow;
            coin.verticalOverflow = VerticalWrapMode.Overflow;
            coin.resizeTextForBestFit = true;
            coin.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 197);
            coin.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 108);
            coin.transform.localPosition = new Vector3( -9, 10, 0 );
        }
        // cmIcon is hidden in every layout.
        cmIcon.SetActive(false);
    }
    public void setAdBtnController(AdBtnController adBtnController)
    {
        _adBtnController = adBtnController;
        adBtnRefresh();
        Invoke("adBtnRefresh", 0.1f);
        InvokeRepeating("adBtnRefresh", 0, 30);
    }

    void adBtnRefresh()
    {
        if (_adBtnController != null)
        {
            _adBtnController.Refresh();
        }
    }

    void OnDestroy()
    {
        if (_adBtnController != null)
        {
            CancelInvoke("refreshAdWatchBtn");
        }
    }
}
