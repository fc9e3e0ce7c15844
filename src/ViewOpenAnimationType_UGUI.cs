/*
 * Plays the shared open animation each time the object is enabled, choosing the large or small
 * version from viewType and logging any other value.
 */
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;

public class ViewOpenAnimationType_UGUI : MonoBehaviour
{
	public enum ViewType
	{
		LargeView,
		SmallView,
	}

	public ViewType viewType;

	private void OnEnable()
	{
		PlayViewAnimation();
	}

	private void PlayViewAnimation()
	{
		switch (viewType)
		{
		case ViewType.LargeView:
			GlobalGameFunction.PlayLargeViewOpenAnimation(gameObject);
			break;
	
		case ViewType.SmallView:
			GlobalGameFunction.PlaySmallViewOpenAnimation(gameObject);
			break;

		default:
			Log.Error("ViewOpenAnimationType_UGUI error: unsupport view type=" + viewType);
			break;
		}
	}
}
