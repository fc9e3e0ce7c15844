/*
 * Drives a boss Spine skeleton from item events. HitpointsChanged plays a hit or defeat animation
 * after the event delay and may leave the boss stunned. Each Idle event counts down the extra
 * stunned turns and queues the recovery animations once they run out. The stun flag and
 * stunnedTimes are static, so they are shared by every BossView and reset by each Start.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Alsanor.Hex4
{
  public class BossView : ComponentEventReceiverBase
  {
    public SkeletonAnimation bossAnimation;

    private bool _alive;

		public static bool stunned = false;
		public static int stunnedTimes = 0;
		/// <summary>
		/// Idle events still to pass before the stun ends; grows by STUNNED_NUM on each stunning
		/// hit.
		/// </summary>
		int _stunnedNum = 0;

    /// <summary>
    /// Set by Idle and cleared by a stunning hit, so stunnedTimes rises at most once between Idle
    /// events.
    /// </summary>
    private bool canCount = false;

    void Start ()
    {
        _alive = true;
      stunned = false;
      stunnedTimes = 0;
      GlobalGameFunction.PlaySpineAnimationSafe(bossAnimation, "Mouse_Idle");
    }

    public override float OnEvent(ItemEvents.Event itemEvent)
    {
      // After a killing hit every later event is ignored and reports 0.
      if (!_alive) {
        return 0;
      }
      float duration = 0;
      switch (itemEvent.id)
      {
        case ItemEventId.Idle:
				  if (stunned) {
            // Example: a count of 2 keeps the stun through two Idle events; the third queues
            // Mouse_Stunned_out, then the looping Mouse_Idle.
            if (_stunnedNum > 0) {
              --_stunnedNum;
						  stunned = true;
            } else {
						  bossAnimation.AnimationState.AddAnimation (0, "Mouse_Stunned_out", false, 0.0f);
						  bossAnimation.AnimationState.AddAnimation (0, "Mouse_Idle", true, 0.5f);
						  stunned = false;
            }
				  }
          canCount = true;
          break;
        case ItemEventId.HitpointsChanged:
          _alive = !IsKillingEvent(itemEvent);
          base.StartCoroutine(DelayEffect(itemEvent));
          // A killing hit adds 5 s to the returned duration, e.g. a 0.4 s delay gives 5.4.
          duration = itemEvent.delay + (_alive ? 0 : 5);
          break;
      }
      
      return duration;
    }

		private bool IsStunningEvent(ItemEvents.Event itemEvent)
		{
			return (bool)itemEvent.options["stunned"];
		}

    private int GetStunnedNum(ItemEvents.Event itemEvent)
    {
      if (itemEvent.options.ContainsKey("STUNNED_NUM"))
        return (int)itemEvent.options["STUNNED_NUM"] + _stunnedNum;
      else
        return _stunnedNum;
    }

    private bool IsKillingEvent(ItemEvents.Event itemEvent)
    {
      // Killing means crossing from a positive count to zero or below; a hit that starts at zero
      // or below is not killing.
      return ((int)itemEvent.options["hitpointsStart"] > 0)
      && ((int)itemEvent.options["hitpoints"] <= 0);
    }

    private IEnumerator DelayEffect(ItemEvents.Event itemEvent)
    {
      yield return new WaitForSeconds(itemEvent.delay);
      if (!_alive) {
        GlobalGameFunction.PlaySpineAnimationSafe(bossAnimation, "Mouse_hit_defeat", false);
      } else {
			GlobalGameFunction.PlaySpineAnimationSafe(bossAnimation, "Mouse_hitA", false);
			// The stun decision comes 0.6 s after the hit animation starts; a boss already stunned
			// stays stunned on further hits.
			yield return new WaitForSeconds(0.60f);
			if (stunned || IsStunningEvent(itemEvent))
			{
				bossAnimation.AnimationState.AddAnimation (0, "Mouse_Stunned_in", false, 0.0f);
				bossAnimation.AnimationState.AddAnimation (0, "Mouse_Stunned", true, 0.5f);
				stunned = true;
        if (canCount) {
          canCount = false;
				stunnedTimes++;
        }
        // Example: 1 pending turn plus STUNNED_NUM 2 gives 3; without the key the count is kept.
        _stunnedNum = GetStunnedNum (itemEvent);
			}
			else
			{
				bossAnimation.AnimationState.AddAnimation (0, "Mouse_Idle", true, 0.0f);
			}
      }
    }
  }
}
