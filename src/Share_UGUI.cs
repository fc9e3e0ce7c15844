/*
 * Share popup whose WillUIPopup handler and close button both run OnCloseView, which plays the
 * positive button sound and queues the small-view close animation through Loom.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Security.Cryptography;
using Alsanor.Hex4;

public class Share_UGUI : MonoBehaviour
{
    #region 初始化

    public void WillUIPopup(calmefen.Base.BaseEventArg arg)
    {
        OnCloseView();
    }
    public void OnClickTwitter()
    {
        // Locks UI input for half a second when the Twitter button is clicked.
        BlockInput.Instance.LockUI(0.5f);
    }
    public void OnClickInstagram()
    {
    }

    public void OnClickLine()
    {
    }
    public void OnClickFacebook()
    {
     
    }
    #endregion
   
    #region 私有方法

    public void OnCloseView()
    {

        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(AudioId.PositiveButton,0.26f, true);
        CloseUI();
    }

    private void CloseUI()
    {
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        });
    }
    private void SmallViewClose()
    {
        calmefen.UIManager.CloseUI<Share_UGUI>();

    }

    #endregion
}
