/*
 * Plays Spine clips named by hitpoint value. An unchanged value loops "{n}_wait". A drop plays the
 * transition clip "{n+1}_{n}" once, then loops "{n}_wait" from a completion handler, which gets
 * the target value through _nextHitPoint. OnEvent returns 0, so callers never wait for these
 * clips.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Hitpoints effect view. Only for test the new effect/gem
	/// </summary>
	[ExecuteInEditMode]
	public class HitpointsEffectView : ComponentEventReceiverBase
	{
		public Spine.Unity.SkeletonAnimation targetSpineAnimation;
		private int _nextHitPoint = 0;

		public HitpointsEffectView()
		{
		}

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			if (itemEvent.id == ItemEventId.HitpointsChanged)
			{
				var hitpointsStart = (int) itemEvent.options["hitpointsStart"];
				var hitpoints = (int) itemEvent.options["hitpoints"];

				if (hitpointsStart == hitpoints) {
					StartCoroutine(StartWaitAnimationDelayed(hitpoints, itemEvent.delay));
				} else {
					StartCoroutine(StartCrashAnimationDelayed(hitpointsStart, hitpoints, itemEvent.delay));
				}

			}

			return 0;
		}

		private System.Collections.IEnumerator StartWaitAnimationDelayed(int curHitpoint, float delay) {
			yield return new UnityEngine.WaitForSeconds(delay);
			// A value of zero or less starts no wait clip.
			if (curHitpoint > 0)
				GlobalGameFunction.PlaySpineAnimationSafe(targetSpineAnimation, curHitpoint+"_wait", true);
		}

		private System.Collections.IEnumerator StartCrashAnimationDelayed(int prevHitpoint, int curHitpoint, float delay)
		{
			yield return new UnityEngine.WaitForSeconds(delay);

			// Only drops play a clip, and only the final step: going from 4 to 1 plays "2_1". An
			// increase plays nothing.
			if (prevHitpoint >= curHitpoint + 1) {
				GlobalGameFunction.PlaySpineAnimationSafe(targetSpineAnimation, (curHitpoint + 1) + "_" + curHitpoint, false);
				_nextHitPoint = curHitpoint;
				targetSpineAnimation.state.Complete += OnSpineAnimationCompletedCallBack;
			}
		}

		/// <summary>
		/// Unsubscribes first so each transition leads to a single wait clip; a drop from 3 to 2
		/// ends in "2_wait".
		/// </summary>
		public void OnSpineAnimationCompletedCallBack(Spine.TrackEntry trackEntry) {
			targetSpineAnimation.state.Complete -= OnSpineAnimationCompletedCallBack;
			StartCoroutine(StartWaitAnimationDelayed(_nextHitPoint, 0));
		}
	}
}
