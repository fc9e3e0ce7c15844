/*
 * Hides its GameObject when an animation event calls its method.
 */
using UnityEngine;

public class HideSelfOnAnimationEndEvent : MonoBehaviour 
{
	public void CorrectAmountTipsAnimationEndCallBakc ()
	{
		gameObject.SetActive (false);
	}
}
