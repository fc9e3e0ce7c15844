/*
 * The map screen's top bar shows coins, gems, energy and the energy or unlimited-heart timer, and
 * its buttons open the shop at a chosen tab. OnUIInit must run first: it caches the user and
 * settings models and subscribes to the currency, energy and account-binding events. Opening,
 * resuming and a resolved binding all refresh the counters through InitDate. The timer text
 * changes only when a RefreshEnergyArg arrives with the time that remains. All subscriptions are
 * removed in OnDestroy, which OnUIClose also calls.
 */
using UnityEngine;
using UnityEngine.UI;
using calmefen.Base;
using calmefen;
using Alsanor.Hex4;

public class MapScreenTopView_UGUI : MonoBehaviour
{
    public Text coinTx;
    public Text jwelTx;
    public Text powerTx;
    public Text timeTx;
    public Image imageEnergySpeedUp;
    public GameObject _unlimitHeart;
    /// <summary>
    /// One shared argument object serves every shop button, and only its _type is changed before
    /// each OpenUI call.
    /// </summary>
    UIViewArgs.OpenShopViewArg _ShopView;
    IUser _user;
    ISettings _setting;
    int _time; //当前的时间就分
    int _initTime;//无限心的时间
    public GameObject heart;

    public void OnUIInit(BaseEventArg arg)
    {
        this.ForIPhoneX();
        _user = ModelInstance.Instance.user;
        _setting = ModelInstance.Instance.settings;
        _ShopView = new UIViewArgs.OpenShopViewArg();
        gameObject.AddEvent<GameDataEventArgs.CurrencyCoinEnergyArg>(RefshInform);
        gameObject.AddEvent<GameDataEventArgs.RefreshEnergyArg>(RefreshEnergy);
        gameObject.AddEvent<GameDataEventArgs.SocialIDResolvedConflictArg>(OnBindSocialAccountOK);
    }

    private void OnBindSocialAccountOK(object sender, BaseEventArg arg)
    {
        InitDate();
    }

    /// <summary>
    /// 页面打开
    /// </summary>
    /// <param name="arg"></param>
    public void OnUIOpen(BaseEventArg arg)
    {
        InitDate();
    }

    public void OnUIHide(BaseEventArg arg)
    {
        
    }

    public void OnUIResume(BaseEventArg arg)
    {
        ModelInstance.Instance.audioService.Crossfade(MusicStreamId.WorldMap);

        this.InitDate();
    }

    public void OnUIClose(BaseEventArg arg)
    {
        // The subscriptions are dropped on close, so a closed bar stops reacting to currency and
        // energy events.
        this.OnDestroy();
    }

    /// <summary>
    /// 购买金币
    /// </summary>
    public void BuyCoin()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f);
        _ShopView._type = UIViewArgs.OpenShopViewArg.OpenType.Coin;
        UIManager.OpenUI<GameShopView_UGUI>(_ShopView);
    }
    /// <summary>
    /// 购买宝石
    /// </summary>
    public void BuyJewl()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f);
        _ShopView._type = UIViewArgs.OpenShopViewArg.OpenType.Gem;
        UIManager.OpenUI<GameShopView_UGUI>(_ShopView);
    }
    /// <summary>
    /// 购买体力
    /// </summary>
    public void BuyPower()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f);
        _ShopView._type = UIViewArgs.OpenShopViewArg.OpenType.Heart;
        UIManager.OpenUI<GameShopView_UGUI>(_ShopView);
    }

    public void OnClickSaleButton()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f);
        _ShopView._type = UIViewArgs.OpenShopViewArg.OpenType.Sales;
        UIManager.OpenUI<GameShopView_UGUI>(_ShopView);
    }

    void RefshInform(object sender, BaseEventArg arg)
    {
        this.RefshDate();        
    }
    /// <summary>
    /// 初始化页面数据
    /// </summary>
    private void InitDate()
    {
        // A save event is raised first, and then the coin and gem counts are read from _user.
        this.InvokeEvent(new GameDataEventArgs.DateChangeSaveArg());
        this.RefshDate();
        _time = GlobalUtility.GetCurDateTimeToStamp();
        _initTime = _user.unlimitEnergyTime;
        // The speed-up icon shows only while the HeartUp activity is open.
        this.imageEnergySpeedUp.gameObject.SetActive(ModelInstance.Instance.activityConfigService.IsOpenedActivity(ActivityType.HeartUp));
    }
    /// <summary>
    /// 刷新金币，宝石
    /// </summary>
    private void RefshDate()
    {
        _initTime = _user.unlimitEnergyTime;
        coinTx.text = _user.coin.ToString();
        jwelTx.text = _user.currency.ToString();
    }

    private void RefreshEnergy(object sender, BaseEventArg arg)
    {
        var timeArg = arg as GameDataEventArgs.RefreshEnergyArg;
        // Events of any other argument type are ignored.
        if (timeArg == null)
        {
            return;
        }
        // In unlimited mode the energy count is blank, the unlimited-heart icon shows and the
        // timer shows the event's time in brown.
        if (_user.unlimitEnergyTime > 0)
        {
            powerTx.text = string.Empty;
            this._unlimitHeart.SetActive(true);
            timeTx.text = GlobalUtility.GetShowTime(timeArg.time);
            timeTx.color = new Color32(148, 95, 68, 255);
        }
        else
        {
            this._unlimitHeart.SetActive(false);

            // At or above max energy the timer shows the localized full text. Its color stays as
            // the last update left it.
            if (_user.energy >= _setting.maxEnergy)
            {
                timeTx.text = Localization.GetText("heart_full");
            }
            else
            {
                // The timer turns red when the reported time is longer than one recovery period.
                // For example, with a period of 1800 a time of 2000 is red.
                timeTx.color = timeArg.time > _setting.perEnergyRecoveryTime ? Color.red : new Color32(148, 95, 68, 255);
                
                // A zero or negative time is worked out again from the last recovery stamp. For
                // example, with a period of 1800 and now minus upperEnergyRecoveryTime = 600, the
                // time becomes 1200. The color was already chosen from the old value, and the new
                // time is written back into the event argument.
                if(timeArg.time <= 0)
                {
                    var curtime = GlobalUtility.GetCurDateTimeToStamp();
                    var curSpace = curtime - _user.upperEnergyRecoveryTime;
                    timeArg.time = _setting.perEnergyRecoveryTime - curSpace;
                }
                timeTx.text = GlobalUtility.GetShowTime(timeArg.time);
            }
            // The energy count is set in both the full and the recovering case.
            powerTx.text = _user.energy.ToString();
        }
    }

    private void ForIPhoneX()
    {
    }

    void OnDestroy()
    {
        gameObject.RemoveAllEvent();
    }

    void Update()
    {
        

    }

    /// <summary>
    /// The heart icon's world position is read from its transform each time this is called.
    /// </summary>
    public Vector3 GetHeartPosition()
    {
        return heart.transform.position;
    }
}
