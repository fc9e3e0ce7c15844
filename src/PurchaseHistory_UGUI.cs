/*
 * Shows the user's bought and free ruby and coin counts, filled once from the user model when the
 * view is initialized. The OK button and the close path lock input for half a second, play a
 * button sound and queue the small-view close animation; SmallViewClose then closes the view
 * through UIManager.
 */
using UnityEngine;
using calmefen;
using UnityEngine.UI;
using calmefen.Base;
using Alsanor.Hex4;

public class PurchaseHistory_UGUI : MonoBehaviour
{
    public Text title_txt;
    public Text ruby_buy_txt;
    public Text ruby_free_txt;
    public Text ruby_buy_count;
    public Text ruby_free_count;
    public Text coin_buy_txt;
    public Text coin_free_txt;
    public Text coin_buy_count;
    public Text coin_free_count;
    public void OnUIInit(BaseEventArg arg)
    {
        // The counts are a snapshot taken at init and do not change while the view stays open.
        ruby_buy_count.text = Alsanor.Hex4.ModelInstance.Instance.user.currencyBuy.ToString();
        ruby_free_count.text = Alsanor.Hex4.ModelInstance.Instance.user.currencyFree.ToString();
        coin_buy_count.text = Alsanor.Hex4.ModelInstance.Instance.user.coinBuy.ToString();
        coin_free_count.text = Alsanor.Hex4.ModelInstance.Instance.user.coinFree.ToString();
    }
    /// <summary>
    /// A popup request closes this view the same way as the close button.
    /// </summary>
    public void WillUIPopup(BaseEventArg arg)
    {
        OnCloseView();
    }

    public void OnOkClick()
    {
        BlockInput.Instance.LockUI(0.5f);
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
        // Same close as OnCloseView except for the sound: NeutralButton here, PositiveButton
        // there.
        CloseUI();
    }

    public void OnCloseView()
    {
        BlockInput.Instance.LockUI(0.5f);
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PositiveButton, 0.26f);
        CloseUI();
    }

    public void CloseUI()
    {
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        });
    }
    /** 关闭按钮 */
    public void SmallViewClose()
    {
        UIManager.CloseUI<PurchaseHistory_UGUI>();
    }
}
