/*
 * On Dissolve, plays the outAnimation clip on the object's Animation component after the event's
 * delay and reports the delay plus 0.5 seconds. Other events report only their delay.
 */
namespace Alsanor.Hex4
{
	/// <summary>
	/// in/out animation controller. Control the in/out animation and its timings.
	/// </summary>
	public class InOutAnimationController : ComponentEventReceiverBase
	{
		public UnityEngine.AnimationClip outAnimation;

		public InOutAnimationController()
		{
		}

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			float animationDuration = 0;

			if (itemEvent.id == ItemEventId.Dissolve)
			{
				StartCoroutine(PlayAnimationDelayed(itemEvent.delay));
				animationDuration = 0.5f;
			}

			return animationDuration + itemEvent.delay;
		}

		private System.Collections.IEnumerator PlayAnimationDelayed(float delay)
		{
			yield return new UnityEngine.WaitForSeconds(delay);

			// The clip is played by name, so outAnimation must also be added to this object's
			// Animation component.
			GetComponent<UnityEngine.Animation>().Play(outAnimation.name);
		}
	}
}
