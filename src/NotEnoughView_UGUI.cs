/*
 * Shows the one panel that matches the shortage type from the open argument, and can hand the
 * player on to the shop. Open and resume both rebuild the view from their argument. The two
 * buttons only record whether the shop was chosen, in _isGoShop, and start the close animation.
 * SmallViewClose reads that choice after closing the view, and either opens the shop on the
 * matching tab or switches the tab of a shop that is already open.
 */
using UnityEngine;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;

/// <summary>
/// "Not enough coins, gems or hearts" popup that offers the matching shop tab.
/// </summary>
public class NotEnoughView_UGUI : MonoBehaviour
{
    /// <summary>
    /// One panel per NotEnoughType, in the enum's order.
    /// </summary>
    public GameObject[] panelViews;

    /// <summary>
    /// Kept from the open argument so that SmallViewClose can still pick the shop tab after the
    /// argument is gone.
    /// </summary>
    private UIViewArgs.OpenNotEnoughViewArg.NotEnoughType _notEnoughType;
    /// <summary>
    /// Set by both buttons and read and cleared by SmallViewClose; each refresh resets it, so a
    /// reopened view never inherits an earlier choice.
    /// </summary>
    private bool _isGoShop = false;

    public void OnUIOpen(BaseEventArg arg)
    {
        RefreshView(arg);
    }

    public void OnUIResume(BaseEventArg arg)
    {
        RefreshView(arg);
    }

    public void OnUIClose(BaseEventArg arg)
    {
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        // Handled like the close button, so _isGoShop ends false and no shop opens.
        OnClickClose();
    }

    public void OnClickGoShop()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            _isGoShop = true;
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        });
    }

    public void OnClickClose()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            _isGoShop = false;
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        });
    }

    public void SmallViewClose()
    {
        UIManager.CloseUI<NotEnoughView_UGUI>();
        // The flag is cleared before OpenShop runs, so a second SmallViewClose call does not open
        // the shop again.
        if (_isGoShop)
        {
            _isGoShop = false;
            OpenShop(GetShopType(_notEnoughType));
        }
    }

    /// <summary>
    /// An open shop only switches its tab; otherwise the shop opens on that tab.
    /// </summary>
    void OpenShop(UIViewArgs.OpenShopViewArg.OpenType shopType)
    {
        if (null != UIManager.GetUIComponent<GameShopView_UGUI>(false))
        {
            gameObject.InvokeEvent(new UIViewArgs.RefeshGameShopViewArg() { shopType = shopType });
        }
        else
        {
            UIManager.OpenUI<GameShopView_UGUI>(new UIViewArgs.OpenShopViewArg() { _type = shopType });
        }
    }

    static UIViewArgs.OpenShopViewArg.OpenType GetShopType(UIViewArgs.OpenNotEnoughViewArg.NotEnoughType type)
    {
        switch (type)
        {
            // Both coin types go to the coin tab and heart goes to the heart tab; every other
            // type, including any without its own case here, falls through to the gem tab.
            case UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.coin:
            case UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.NotEnoughCoin:
                return UIViewArgs.OpenShopViewArg.OpenType.Coin;
            case UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.heart:
                return UIViewArgs.OpenShopViewArg.OpenType.Heart;
            default:
                return UIViewArgs.OpenShopViewArg.OpenType.Gem;
        }
    }

    void RefreshView(BaseEventArg arg)
    {
        var viewArg = arg as UIViewArgs.OpenNotEnoughViewArg;
        // A missing or wrong argument only logs, leaving the panels and _notEnoughType as they
        // were.
        if (viewArg == null)
        {
            Log.Error("NotEnoughView_UGUI RefreshView error: argument is not OpenNotEnoughViewArg");
            return;
        }
        _notEnoughType = viewArg.notEnoughType;
        _isGoShop = false;
        // The panel whose index equals the enum's integer value is the only one shown, so a type
        // whose value is 2 shows panelViews[2] alone; a value past the array's end hides them all.
        for (int i = 0; i < panelViews.Length; ++i)
        {
            panelViews[i].SetActive(i == (int)_notEnoughType);
        }
    }
}
