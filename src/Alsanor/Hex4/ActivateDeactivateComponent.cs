/*
 * Plays a configured Animation clip when an item event reports Initial or Activated. On
 * Deactivated it stops the Animation and switches off a set of child objects. Both happen after
 * the event's delay, and that delay is reported back as the event's duration.
 */
using System.Collections;
using UnityEngine;

namespace Alsanor.Hex4
{
  public class ActivateDeactivateComponent : ComponentEventReceiverBase
  {
    public GameObject[] childrenToDisable = new GameObject[0];
    public AnimationClip clipToPlayWhenActivated;

    public override float OnEvent(ItemEvents.Event itemEvent)
    {
      float duration = 0.0f;
      if ((itemEvent.id == ItemEventId.Initial) ||
          (itemEvent.id == ItemEventId.Activated))
      {
        base.StartCoroutine(PlayAnimationDelayed(itemEvent.delay, true));
      }
      else if (itemEvent.id == ItemEventId.Deactivated)
      {
        base.StartCoroutine(PlayAnimationDelayed(itemEvent.delay, false));
      }
      // Returns just the delay, e.g. 0.3 for a 0.3 s delay; ids other than the three start no
      // coroutine but still return their delay.
      return duration + itemEvent.delay;
    }

    private IEnumerator PlayAnimationDelayed(float delay, bool state)
    {
      yield return new WaitForSeconds(delay);
      if (state)
      {
        this.GetComponent<Animation>().Play(clipToPlayWhenActivated.name);
      }
      else
      {
        this.GetComponent<Animation>().Stop();
        foreach (GameObject toDisable in childrenToDisable)
          toDisable.gameObject.SetActive(false);
      }
    }
  }
}
