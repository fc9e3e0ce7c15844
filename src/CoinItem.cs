/*
 * Binds one coin shop row to its display fields and passes its buy button click to the index-based
 * callback given by the list that built it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Alsanor.Hex4;

public class CoinItem :MonoBehaviour
{
    public Image icon;
    public Text coin;
    public Text dw;
    public Text info;

    int _index;
    Action<int> _buyCallBack;

    /// <summary>
    /// Plays the button sound, then queues the callback through Loom; if InitDate has not run yet,
    /// the callback is null and only a log line is written.
    /// </summary>
    public void BuyGoods()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton,0.26f, true);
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

    public void InitDate(int indx_, Action<int> callBack_, Sprite sp_, int coin_, string dw_, string info_)
    {
        _index = indx_;
        _buyCallBack = callBack_;
        dw.text = dw_; ;
        icon.sprite = sp_;
        coin.text = coin_.ToString();
        info.text = info_;
    }
}
