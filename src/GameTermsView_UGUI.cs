/*
 * Shows the terms text in a scroll view with an OK button that can be pressed only while the
 * toggle is on. OK and close both play the small-view close animation, but only OK sets isOk.
 * SmallViewClose reads isOk after closing the view to fire TermsViewCloseArg and save that the
 * terms should not be shown again.
 */
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using calmefen.Base;

public class GameTermsView_UGUI : MonoBehaviour {

    public Toggle toggle;
    public Text terms_text;
    public ScrollRect scrollView;
    public Button okBtn;
    /// <summary>
    /// Set only by OnClickOk and cleared by close or after SmallViewClose acts on it, so a later
    /// close cannot count as acceptance.
    /// </summary>
    private bool isOk = false;

    public void OnUIOpen(BaseEventArg arg)
    {
        string fileName_ios = "Kikirara/Txt/terms_ios.txt";
        string fileName_android = "Kikirara/Txt/terms_android.txt";

        this.terms_text.text = ResourcesEx.LoadResourcesOrLocal(fileName_android).ToString();
        // Fixed width with height set to the text's preferred height, so the scroll content fits
        // the whole text.
        this.terms_text.rectTransform.sizeDelta = new Vector2(762, this.terms_text.preferredHeight);
        // A vertical scrollbar value of 1 puts the view at the top of the text.
        this.scrollView.verticalScrollbar.value = 1;

        setOKBtnState();
    }

    public void OnUIClose(BaseEventArg arg)
    {
    }

    public void OnUIHide(BaseEventArg arg)
    {
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        this.OnClickCloseBt();
    }

    public void OnClickOk()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f, true);
        isOk = true;
        Loom.QueueOnMainThreadForCloseButton(delegate ()
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
        });
    }

    public void OnPopUpMask() 
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f, true);
        setOKBtnState();
    }
    private void setOKBtnState()
    {
        // The OK button follows the toggle, so the terms can be accepted only after it is ticked.
        if (toggle.isOn) okBtn.interactable = true;
        else okBtn.interactable = false;
    }

    public void OnClickCloseBt()
    {
        // Clearing here makes a close, including one triggered by WillUIPopup, skip the acceptance
        // steps in SmallViewClose.
        isOk = false;
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PositiveButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(delegate ()
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
        });
    }

    public void SmallViewClose()
    {
        calmefen.UIManager.CloseUI<GameTermsView_UGUI>();
        // The acceptance event and save run only after an OK close, and the flag is then reset.
        if (isOk == true)
        {
            EventManagerExtensionsClass.InvokeEvent(gameObject, new UIEventArgs.TermsViewCloseArg());

            Alsanor.Hex4.ModelInstance.Instance.user.isShowTerms = false;
            Alsanor.Hex4.ModelInstance.Instance.saveUser.Dispatch(false);
            isOk = false;
        }
    }

    private string ReadFile(string FileName)
    {
        // Joins the lines, each followed by "\n", so the result ends with a newline and an empty
        // file gives an empty string.
        string[] fileLines = System.IO.File.ReadAllLines(FileName);

        string Account = string.Empty;
        for (int i = 0; i < fileLines.Length; i++)
        {
            Account += fileLines[i];
            Account += "\n";
        }
        return Account;
    }
}
