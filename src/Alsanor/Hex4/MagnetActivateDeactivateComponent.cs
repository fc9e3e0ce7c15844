/*
 * Plays a Spine lock or unlock clip after each event's delay: Initial and Activated play "lock",
 * and Deactivated plays "unlock". An event whose id matches the last one handled is dropped, so
 * repeats do not replay the clip. OnEvent reports the delay as the duration.
 */
namespace Alsanor.Hex4
{
	public class MagnetActivateDeactivateComponent : ComponentEventReceiverBase
	{
		public Spine.Unity.SkeletonAnimation skeletonAnimation;
		private ItemEventId currentItemEventID;
		public MagnetActivateDeactivateComponent()
		{
		}

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			float animationDuration = 0;
			StartCoroutine(PlayAnimationDelayed(itemEvent.delay, itemEvent));

			return animationDuration + itemEvent.delay;
		}
		
		private System.Collections.IEnumerator PlayAnimationDelayed(float delay, ItemEvents.Event itemEvent)
		{
			// The id is checked and recorded before the wait, so a second identical event during
			// the delay is already dropped.
			if (currentItemEventID == itemEvent.id) { yield break; }
			currentItemEventID = itemEvent.id;

			yield return new UnityEngine.WaitForSeconds(delay);
			
			if (itemEvent.id == ItemEventId.Initial) {
				GlobalGameFunction.PlaySpineAnimationSafe(this.skeletonAnimation, "lock", false);
			} else if (itemEvent.id == ItemEventId.Activated) {
				GlobalGameFunction.PlaySpineAnimationSafe(this.skeletonAnimation, "lock", false);
			} else if (itemEvent.id == ItemEventId.Deactivated) {
				GlobalGameFunction.PlaySpineAnimationSafe(this.skeletonAnimation, "unlock", false);
			}
		}
	}
}
