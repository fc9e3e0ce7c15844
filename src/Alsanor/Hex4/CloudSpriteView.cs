/*
 * Plays Spine transitions for a layered cloud as its hitpoint count changes. Each HitpointsChanged
 * with a count of zero or more schedules, after the event delay, a move from the remembered layer
 * to the new one. Initial resets the remembered layer to 0.
 */
using System.Collections;
using UnityEngine;

namespace Alsanor.Hex4
{
  public class CloudSpriteView : ComponentEventReceiverBase
  {
		public Spine.Unity.SkeletonAnimation spineAnimation;
    private int lastLayer;

    public override float OnEvent(ItemEvents.Event itemEvent)
    {
      if (itemEvent.id == ItemEventId.Initial)
        lastLayer = 0;
      else if (itemEvent.id == ItemEventId.HitpointsChanged)
      {
        int hitpoints = (int)itemEvent.options["hitpoints"];
        if (hitpoints >= 0)
          base.StartCoroutine(SetSpriteDelayed(hitpoints, itemEvent.delay));
      }

      return 0.0f;
    }

    IEnumerator SetSpriteDelayed(int currentLayer, float delay)
    {
      yield return new WaitForSeconds(delay);

      // A missing AnimationState only adds a one-frame wait; the code continues afterwards.
      if (spineAnimation.AnimationState == null) {
        yield return null;
      }

			// Example: layer 3 to 2 plays 3_2 once and queues a looping 2_wait; a drop of more
			// than one layer plays nothing; a rise or equal count sets currentLayer_wait directly
			// when above 0.
			if (lastLayer > currentLayer) {
        if (lastLayer == currentLayer + 1 && currentLayer >= 0) {

          Spine.TrackEntry track_entry = GlobalGameFunction.PlaySpineAnimationSafe (spineAnimation, lastLayer + "_" + currentLayer, false);
          if (currentLayer == 0) {
            // Reaching layer 0 ends the coroutine here, so lastLayer keeps its previous value.
            yield break;
          }
          spineAnimation.AnimationState.AddAnimation(0, currentLayer + "_wait", true, track_entry.AnimationTime);
        }
			} else {
        if (currentLayer > 0) {
				  spineAnimation.AnimationState.SetAnimation (0, currentLayer + "_wait", true);
        }
			}
      lastLayer = currentLayer;
    }
  }
}
