/*
 * Plays Spine clips named by hitpoint value: an unchanged value loops "wait-{n}", and a drop plays
 * "ribbon{n+1}-{n}" once after the event's delay. OnEvent returns 0 for every event.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class HitpointsSpriteView : ComponentEventReceiverBase
	{
		public Spine.Unity.SkeletonAnimation targetSpineAnimation;

		public HitpointsSpriteView()
		{
		}

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			if (itemEvent.id == ItemEventId.HitpointsChanged)
			{
				var hitpointsStart = (int) itemEvent.options["hitpointsStart"];
				var hitpoints = (int) itemEvent.options["hitpoints"];

				if (hitpointsStart == hitpoints) {
					StartCoroutine(PlayInitAnimation(hitpoints, 0));
				} else {
					StartCoroutine(PlayHitAnimation(hitpointsStart, hitpoints, itemEvent.delay));
				}

			}

			return 0;
		}

		private System.Collections.IEnumerator PlayInitAnimation(int curHitPoint, float delay) {
			yield return new WaitForSeconds(delay);
			GlobalGameFunction.PlaySpineAnimationSafe(targetSpineAnimation, "wait-"+curHitPoint, true);
		}

		private System.Collections.IEnumerator PlayHitAnimation(int prevHitPoint, int curHitPoint, float delay)
		{
			yield return new WaitForSeconds(delay);

			// Only the final one-step clip plays, so 3 to 1 plays "ribbon2-1", and an increase
			// plays nothing. No wait loop is started after the ribbon clip.
			if (prevHitPoint >= curHitPoint + 1) {
				GlobalGameFunction.PlaySpineAnimationSafe(targetSpineAnimation, "ribbon" + (curHitPoint+1) + "-" + curHitPoint, false);
			}
		}
	}
}
