/*
 * Drives a cream item's Spine skeleton from board events after each event's delay. Copy plays one
 * of six directional clips, Dissolve plays the crush clip, Idle loops the wait clip, and
 * DelayShowCream plays copy1 and later loops wait. Copy clips add a one-shot completion handler
 * that returns the skeleton to the looping wait clip. OnEvent reports the delay plus half a second
 * for Copy and Dissolve.
 */
namespace Alsanor.Hex4
{
	/// <summary>
	/// Cream animation.
	/// </summary>
	public class CreamAnimation : ComponentEventReceiverBase
	{
		#region States

		/// <summary>
		/// The event's "direction" value is used directly as the index, so it must be 0 to 5;
		/// direction 2 plays "copy3".
		/// </summary>
		private readonly string[] DIRECTION_TO_ANIMATION_NAME =
		{
			"copy1",
			"copy2",
			"copy3",
			"copy4",
			"copy5",
			"copy6"
		};

		private readonly string ANIMATION_IDLE_NAME = "wait";
		private readonly string ANIMATION_NONE_NAME = "none";

		private readonly string ANIMATION_CRUSH_NAME = "crush";

		private readonly string KEY_ANIMATION_COPY = "copy";

		#endregion States

		public Spine.Unity.SkeletonAnimation spineAnimation;

		public CreamAnimation()
		{
		}

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			float animationDuration = 0;

			if (itemEvent.id == ItemEventId.Copy)
			{
				if (itemEvent.options.ContainsKey("direction"))
				{
					// A Copy event without a "direction" option plays nothing and reports only its
					// delay.
					int direction = (int) itemEvent.options["direction"];
					StartCoroutine(PlaySpineAnimationDelayed(DIRECTION_TO_ANIMATION_NAME[direction], false,
															 itemEvent.delay));
					animationDuration = 0.5f;
				}
			}
			else if (itemEvent.id == ItemEventId.Dissolve)
			{
				StartCoroutine(PlaySpineAnimationDelayed(ANIMATION_CRUSH_NAME, false, itemEvent.delay));
				animationDuration = 0.5f;
			}
			else if (itemEvent.id == ItemEventId.Idle)
			{
				StartCoroutine(PlaySpineAnimationDelayed(ANIMATION_IDLE_NAME, true, itemEvent.delay));
			} 
			else if (itemEvent.id == ItemEventId.DelayShowCream)
			{
				// standby animation
				Spine.TrackEntry entry = GlobalGameFunction.PlaySpineAnimationSafe(spineAnimation, DIRECTION_TO_ANIMATION_NAME[0], false);
				// The later switch to idle waits for copy1's AnimationEnd, which is read from the
				// entry returned for copy1.
				GlobalGameFunction.PlaySpineAnimationSafe(spineAnimation, ANIMATION_NONE_NAME, false);
				// show idle animation after finished
				StartCoroutine(PlaySpineAnimationDelayed(ANIMATION_IDLE_NAME, true, entry.AnimationEnd));
			}

			// For example, a Copy event with delay 0.3 returns 0.8, and an Idle event with the
			// same delay returns 0.3.
			return animationDuration + itemEvent.delay;
		}

		private System.Collections.IEnumerator PlaySpineAnimationDelayed(string animationName, bool isLoop,
																		 float delaySeconds)
		{
			yield return new UnityEngine.WaitForSeconds(delaySeconds);

			GlobalGameFunction.PlaySpineAnimationSafe(spineAnimation, animationName, isLoop);
			// The substring test matches each copy clip name; "wait" and "crush" get no completion
			// handler.
			if (animationName.Contains(KEY_ANIMATION_COPY) ||
				animationName.Contains(ANIMATION_NONE_NAME))
			{
				spineAnimation.AnimationState.Complete += OnSpineAnimationMoveCompletedCallBack;
			}
		}

		/// <summary>
		/// Unsubscribes before playing idle, so each subscription runs only once.
		/// </summary>
		public void OnSpineAnimationMoveCompletedCallBack(Spine.TrackEntry trackEntry)
		{
			spineAnimation.AnimationState.Complete -= OnSpineAnimationMoveCompletedCallBack;
			GlobalGameFunction.PlaySpineAnimationSafe(spineAnimation, ANIMATION_IDLE_NAME, true);
		}
	}
}
