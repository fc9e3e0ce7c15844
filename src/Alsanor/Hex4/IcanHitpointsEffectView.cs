/*
 * Sets the "hit_points" integer on one Animator: 10 minus the value when hitpoints are unchanged,
 * and the value itself after the delay when they change. Each time, it also fires the "Show"
 * trigger on a second effect Animator. OnEvent returns 0.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Hitpoints effect view. Only for test the new effect/gem
	/// </summary>
	[ExecuteInEditMode]
	public class IcanHitpointsEffectView : ComponentEventReceiverBase
	{
		static readonly string NAME_PREFIX = "fishcan_";

		public Animator animator;

		public Animator effectAnimator;

		private const int ANIMATION_INTEGER_BASE = 10;

		public IcanHitpointsEffectView()
		{
		}

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			if (itemEvent.id == ItemEventId.HitpointsChanged)
			{
				var hitpointsStart = (int) itemEvent.options["hitpointsStart"];
				var hitpoints = (int) itemEvent.options["hitpoints"];

				if (hitpointsStart == hitpoints) {
					// For example, an unchanged value of 4 sets 6 with no delay.
					StartCoroutine(StartAnimationDelayed(ANIMATION_INTEGER_BASE - hitpoints, 0));
				} else {
					StartCoroutine(StartAnimationDelayed(hitpoints, itemEvent.delay));
				}
			}
			
			return 0;
		}

		private System.Collections.IEnumerator StartAnimationDelayed(int index, float delay)
		{
			yield return new UnityEngine.WaitForSeconds(delay);

			animator.SetInteger("hit_points", index);
			// Resetting before setting drops any Show left pending, so exactly one is queued.
			effectAnimator.ResetTrigger("Show");
			effectAnimator.SetTrigger("Show");
		}
	}
}
