/*
 * Plays a directional copy clip on the factory skeleton and a "cream_copy" clip on its machine
 * skeleton after a Copy event's delay. When the clip name contains "copy", the coroutine waits for
 * the clip's end and then loops "none" on the main skeleton through
 * OnSpineAnimationMoveCompletedCallBack. Other events report only their delay.
 */
namespace Alsanor.Hex4
{
	/// <summary>
	/// Cream factory animation.
	/// </summary>
	public class CreamFactoryAnimation : ComponentEventReceiverBase
	{
		#region States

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

		#endregion States

		public Spine.Unity.SkeletonAnimation spineAnimation;
		public Spine.Unity.SkeletonAnimation spineCreamMachine;

		public CreamFactoryAnimation()
		{
		}

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			float animationDuration = 0;

			if (itemEvent.id == ItemEventId.Copy)
			{
                if (itemEvent.options.ContainsKey("direction"))
				{
					// This value indexes the six copy names, so only 0 to 5 are valid; a Copy
					// event with delay 0.2 returns 0.7.
					int direction = (int) itemEvent.options["direction"];
                    StartCoroutine(PlaySpineAnimationDelayed(DIRECTION_TO_ANIMATION_NAME[direction], false,
															 itemEvent.delay));
					animationDuration = 0.5f;
				}
			}

			return animationDuration + itemEvent.delay;
		}

        public System.Collections.IEnumerator PlaySpineAnimationDelayed(string animationName, bool isLoop,
																		 float delaySeconds)
		{
			yield return new UnityEngine.WaitForSeconds(delaySeconds);

            // The machine skeleton plays "cream_copy" on every call, whatever clip name is passed
            // in.
            GlobalGameFunction.PlaySpineAnimationSafe(spineCreamMachine, "cream_copy", false);
            Spine.TrackEntry entry = GlobalGameFunction.PlaySpineAnimationSafe(spineAnimation, animationName, isLoop);
			if (animationName.Contains("copy")) {
                // Waits for the played clip's AnimationEnd time in seconds before switching to the
                // none loop.
                yield return new UnityEngine.WaitForSeconds(entry.AnimationEnd);
                OnSpineAnimationMoveCompletedCallBack(entry);
            }
		}

		public void OnSpineAnimationMoveCompletedCallBack(Spine.TrackEntry trackEntry)
		{
			Spine.TrackEntry entry = GlobalGameFunction.PlaySpineAnimationSafe(spineAnimation, ANIMATION_NONE_NAME, true);
		}
	}
}
