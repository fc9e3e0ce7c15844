/*
 * Adds a pressed animation and a temporary UI input lock to the Button on the same object. The
 * click listener is added in OnEnable and removed in OnDisable, so re-enabling does not stack
 * listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using calmefen;

public class DefaultButton_UGUI : MonoBehaviour
{
	private Animator animator;
	private Button button;
	public float lockInputTime = 0.8f;
	private void OnEnable()
	{
		button = this.transform.gameObject.GetComponent<Button> ();
		if (button != null) {
			button.onClick.AddListener (DefaultButtonAnimation);
		}
	}

	private void DefaultButtonAnimation()
	{
		BlockInput.Instance.LockUI (lockInputTime);
		PlayAnimation ("Pressed");
	}

	public void SetButtonEnable(bool enable)
	{
		BlockInput.Instance.LockUI (lockInputTime);
		if (enable) {
			PlayAnimation ("Highlighted");
			this.button.enabled = true;
		} else {
			PlayAnimation ("Disabled");
			this.button.enabled = false;
		}
	}

	private void PlayAnimation(string animationName)
	{
		// The Animator is looked up on every play. Without one, the state change is skipped, but
		// the lock and Button.enabled still apply.
		animator = GetComponent<Animator> ();
		if (null == animator) {
			return;
		}
		animator.Play (animationName);
	}

	private void OnDisable()
	{
		if (button != null) {
			button.onClick.RemoveListener (DefaultButtonAnimation);
		}
	}
}
