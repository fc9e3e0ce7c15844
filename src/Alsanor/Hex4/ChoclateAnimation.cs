/*
 * Plays chocolate Animation clips for Copy and Dissolve item events. After the event delay it
 * plays the matching clip. A copy then falls back to the chocolate_idle clip, while a dissolve
 * stays on its own clip.
 */
using System.Collections;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ChoclateAnimation : ComponentEventReceiverBase
	{
		public override float OnEvent (ItemEvents.Event itemEvent)
		{
			float duration = 0.0f;
			if (itemEvent.id == ItemEventId.Copy) {
				base.StartCoroutine (PlayAnimationDelayed ("chocolate_copy", itemEvent.delay));
				duration = 0.5f;
			}
			if (itemEvent.id == ItemEventId.Dissolve) {
				base.StartCoroutine (PlayAnimationDelayed ("chocolate_dissolving", itemEvent.delay));
				duration = 0.5f;
			}
			// Copy or Dissolve returns delay + 0.5, e.g. 0.7 for a 0.2 delay; other ids return
			// just the delay.
			return duration + itemEvent.delay;
		}

		private IEnumerator PlayAnimationDelayed (string ani_name, float delay)
		{
			yield return new WaitForSeconds (delay);
			if (GetComponent<Animation> ()[ani_name]) {
				// The delay is waited again when the clip exists, so with 0.2 a copy starts at 0.4
				// s and idle follows at 1.1 s.
				yield return new WaitForSeconds (delay);
				GetComponent<Animation> () [ani_name].speed = 1;
				GetComponent<Animation> ().Play (ani_name, PlayMode.StopAll);
				if (ani_name == "chocolate_dissolving") {
					yield break;
				}
			}
			yield return new WaitForSeconds (0.7f);
			GetComponent<Animation> () ["chocolate_idle"].speed = 1;
			GetComponent<Animation> ().Play ("chocolate_idle", PlayMode.StopAll);
		}
	}
}
