/*
 * Shows a Spine field effect whose look follows an item's hitpoints. OnEvent reads the old and new
 * counts from HitpointsChanged, and SetTargetField shows the looping wait animation for the
 * current count and, on a drop, plays a crash animation on a mask skeleton. SetTargetField runs
 * after the event delay, or at once when the count is unchanged. A completion callback then hides
 * the mask and restores the wait loop, or hides both skeletons at zero, using the count kept in
 * _currentHitPoint.
 */
using System.Collections;
using UnityEngine;

namespace Alsanor.Hex4
{
  [ExecuteInEditMode()]
  public class BackgroundFieldEffectView : ComponentEventReceiverBase
  {
    public Spine.Unity.SkeletonAnimation targetSpineAnimation;
    public Spine.Unity.SkeletonAnimation targetMaskSpineAnimation;

    Color32[] targetColors = new Color32[]
    {
      new Color32(252, 255, 205, 255),
      new Color32(211, 234, 77, 255),
      new Color32(27, 167, 66, 255),
      new Color32(0, 129, 132, 255),
      new Color32(0, 73, 90, 255)
    };

    /// <summary>
    /// Hitpoint count read by the crash completion callback; it is written only when a drop plays a
    /// crash.
    /// </summary>
    int _currentHitPoint = 1;

    public override float OnEvent(ItemEvents.Event itemEvent)
    {
      if (itemEvent.id == ItemEventId.HitpointsChanged)
      {
        int hitpointsStart = (int)itemEvent.options["hitpointsStart"];
        int hitpoints = (int)itemEvent.options["hitpoints"];
        // An unchanged count skips the event delay and just reapplies the current state.
        if (hitpointsStart == hitpoints) {
				  base.StartCoroutine(SetTargetField(hitpointsStart, hitpoints));
          return 0.0f;
        }
        base.StartCoroutine(StartAnimationDelayed(hitpointsStart, hitpoints, itemEvent.delay));
      }
      return 0.0f;
    }

    private IEnumerator StartAnimationDelayed(int prevHitpoint, int curHitpoint, float delay)
    {
      yield return new WaitForSeconds(delay);
			base.StartCoroutine(SetTargetField(prevHitpoint, curHitpoint));
    }

    private IEnumerator SetTargetField(int prevHitpoint, int curHitpoint)
    {
      // A fixed 0.1 s wait comes before every update, on the unchanged path too.
      yield return new WaitForSeconds(0.1f);
      targetSpineAnimation.gameObject.SetActive(curHitpoint > 0);
      // The mask is shown only for a real change that starts from a positive count.
      targetMaskSpineAnimation.gameObject.SetActive(prevHitpoint != curHitpoint && prevHitpoint > 0);
      if (curHitpoint > 0) {
        GlobalGameFunction.PlaySpineAnimationSafe (targetSpineAnimation, "wait" + curHitpoint);
      }

      // Example: 3 to 2 plays wait2 and crash3-2; 3 to 1 plays wait1 and crash2-1, because the
      // crash name is built from the new count plus one.
      if (prevHitpoint >= curHitpoint + 1) {
        GlobalGameFunction.PlaySpineAnimationSafe (targetMaskSpineAnimation, "crash" + (curHitpoint + 1) + "-" + curHitpoint, false);
        // The handler removes itself when it runs, so each crash adds one subscription that fires
        // once.
        targetMaskSpineAnimation.AnimationState.Complete += OnSpineAnimationCrashCompletedCallBack;
        _currentHitPoint = curHitpoint;
      }
    }

    private void OnSpineAnimationCrashCompletedCallBack (Spine.TrackEntry trackEntry)
    {
      targetMaskSpineAnimation.AnimationState.Complete -= OnSpineAnimationCrashCompletedCallBack;

      // Zero or less hides both skeletons; otherwise the mask is hidden and the base skeleton
      // resumes its wait loop for the stored count.
      if (_currentHitPoint <= 0) {
        targetSpineAnimation.gameObject.SetActive (false);
        targetMaskSpineAnimation.gameObject.SetActive (false);
      } else {
        targetSpineAnimation.gameObject.SetActive (true);
        targetMaskSpineAnimation.gameObject.SetActive (false);
        GlobalGameFunction.PlaySpineAnimationSafe (targetSpineAnimation, "wait" + _currentHitPoint);
      }
    }
  }
}
