/*
 * Plays a one-shot boost effect over the UI and reports when it ends. OnUIInit stores the boost,
 * index and signal from the start argument. OnUIOpen locks UI input and starts the effect
 * coroutine, and OnUIClose unlocks it again.
 */
using calmefen;
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;
using calmefen.Base;
using strange.extensions.signal.impl;
using Alsanor.Utils;
using Alsanor.Hex4;

public class BoostEffectView_UGUI : MonoBehaviour {
	private IBoost boost;
	private int index;
	private Signal signal;
	public Transform effectContainer;

	public void OnUIInit(BaseEventArg arg)
	{
		UIViewArgs.BoostEffectStartArg effectArg = arg as UIViewArgs.BoostEffectStartArg;
		boost = effectArg.boost;
		index = effectArg.index;
		signal = effectArg.signal;
	}

	public void OnUIOpen(BaseEventArg arg)
	{
		BlockInput.Instance.LockUI ();
		// The effect ID is found by name, so the boost type's ToString must equal an
		// ITEM_EFFECT_ID member name.
		ItemConstants.ITEM_EFFECT_ID effectID = EnumUtils.ParseEnum<ItemConstants.ITEM_EFFECT_ID> (boost.type.ToString ());
		StartCoroutine(PlayItemEffect (effectID));
	}

	public void OnUIHide(BaseEventArg arg)
	{
	}

	public void OnUIResume(BaseEventArg arg)
	{
	}

	public void OnUIClose(BaseEventArg arg)
	{
		BlockInput.Instance.UnlockUI ();
	}

	IEnumerator PlayItemEffect(ItemConstants.ITEM_EFFECT_ID effectID)
	{
		string effectPrefab = ItemConstants.ItemEffectPrefabMap[effectID];
		GameObject effect = calmefen.ResourcesEx.LoadResourcesOrLocal<GameObject>(effectPrefab);

		GameObject instance = Instantiate(effect);
		instance.transform.SetParent (effectContainer);
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		instance.SetActive (true);

		SkeletonGraphic spineAnimation = instance.GetComponent<SkeletonGraphic> ();
		// Waits one frame at a time until the SkeletonGraphic has built its AnimationState, since
		// the starting animation cannot be played before that.
		while (spineAnimation.AnimationState == null) {
			yield return null;
		}

		TrackEntry entry = GlobalGameFunction.PlaySpineAnimationSafe (spineAnimation, spineAnimation.startingAnimation);
		// The end argument carries the boost, index and signal captured at init. Its dispatch is
		// handed to Loom together with the track's AnimationEnd value.
		Loom.QueueOnMainThread (() => {
			UIViewArgs.BoostEffectEndtArg arg = new UIViewArgs.BoostEffectEndtArg();
			arg.boost = boost;
			arg.index = index;
			arg.signal = signal;
			this.InvokeEvent(arg);
		},entry.AnimationEnd);
	}

}
