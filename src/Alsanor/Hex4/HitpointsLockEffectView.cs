/*
 * Sets the Animator's "hit_points" integer from hitpoint events: 10 minus the value when hitpoints
 * are unchanged, and the value itself after the delay when they change.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Hitpoints effect view. Only for test the new effect/gem
	/// </summary>
	[ExecuteInEditMode]
	public class HitpointsLockEffectView : ComponentEventReceiverBase
	{
		public Animator animator;
		private const int ANIMATION_INTEGER_BASE = 10;

		public HitpointsLockEffectView()
		{
		}

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			float duration = 0;

			if (itemEvent.id == ItemEventId.HitpointsChanged)
			{
				var hitpointsStart = (int) itemEvent.options["hitpointsStart"];
				var hitpoints = (int) itemEvent.options["hitpoints"];

				if (hitpointsStart == hitpoints) {
					// For example, an unchanged value of 3 sets 7 and reports 0.
					StartCoroutine(StartAnimationDelayed(ANIMATION_INTEGER_BASE - hitpoints, 0));
				} else {
					// A change reports 2 seconds when it reaches zero and 1 second otherwise,
					// without adding the event's delay.
					if (hitpoints == 0) {
						duration = 2;
					} else {
						duration = 1;
					}
					StartCoroutine(StartAnimationDelayed(hitpoints, itemEvent.delay));
				}
			}

			return duration;
		}

		private System.Collections.IEnumerator StartAnimationDelayed(int index, float delay)
		{
			yield return new UnityEngine.WaitForSeconds(delay);

			animator.SetInteger("hit_points", index);
		}
	}
}
