/*
 * OnEvent returns each event's own delay as its duration. ShowParticlesDelayed waits the given
 * seconds, then sets the animator's "dissolve" trigger.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class HitpointsParticleView : ComponentEventReceiverBase
	{
		public Animator animator;

		public HitpointsParticleView()
		{
		}

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			return itemEvent.delay;
		}

		private System.Collections.IEnumerator ShowParticlesDelayed(float delay)
		{
			yield return new WaitForSeconds(delay);

			animator.SetTrigger("dissolve");
		}
	}
}
