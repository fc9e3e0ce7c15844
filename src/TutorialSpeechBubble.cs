/*
 * Drives the speech bubble's animator with the in, out, outin and hide triggers. SetText only
 * stores the text; ShowText copies it to the label. Show fires in from the HIDDEN state and outin
 * from the IN state.
 */
using UnityEngine;

public class TutorialSpeechBubble : MonoBehaviour 
{
	public UILabel bubbleLabel;
	public Animator animator;

    private string currentText = string.Empty;

    private void Start()
    {
        bubbleLabel.text = string.Empty;
    }

    public void SetText(string text)
    {
        currentText = text;
    }

    public void Show()
    {
    
        // Any other animator state makes Show do nothing.
        if(animator.GetCurrentAnimatorStateInfo(0).IsName("HIDDEN")) {
            bubbleLabel.text = string.Empty;
            SetAnimatorTrigger("in");
        } else if(animator.GetCurrentAnimatorStateInfo(0).IsName("IN")) {
            SetAnimatorTrigger ("outin");
        }
        
    }
    
    public void Hide()
    {
    
        SetAnimatorTrigger("hide");
    }
    
    public void JustOut()
    {
    
        SetAnimatorTrigger("out");
    }

    public void ShowText()
    {
        bubbleLabel.text = currentText;
    }

    public void HideText()
    {
        bubbleLabel.text = string.Empty;
    }

    /// <summary>
    /// Clears all four triggers before setting one, so only the latest request is pending. Does
    /// nothing while the object is inactive in the hierarchy.
    /// </summary>
    private void SetAnimatorTrigger(string trigger)
    {
        if(gameObject.activeInHierarchy)
        {
            animator.ResetTrigger("in");
            animator.ResetTrigger("out");
            animator.ResetTrigger("outin");
            animator.ResetTrigger("hide");
            animator.SetTrigger(trigger);
        }
    }
}
