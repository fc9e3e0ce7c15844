/*
 * Keeps one cleaner object visible per direction and plays its Animator trigger when the item is
 * activated, reporting 1 s for activation.
 */
using System.Collections;
using UnityEngine;

namespace Alsanor.Hex4
{
  public class CleanerView : ComponentEventReceiverBase
  {
    public GameObject[] cleaners;

    private GameObject curCleaner;

		void Awake ()
		{
		}

		public override float OnEvent (ItemEvents.Event itemEvent)
		{
			float duration = 0.0f;
			switch (itemEvent.id) {
				case ItemEventId.Rotate:
					int direction = (int)itemEvent.options ["direction"];
					curCleaner = cleaners [direction];
					// Only the cleaner at the direction index stays active; direction must be a
					// valid index into cleaners.
					for (int i = 0; i < cleaners.Length; ++i) {
						if (i == direction) {
							curCleaner = cleaners [i];
							curCleaner.SetActive (true);
						} else {
							cleaners [i].SetActive (false);
						}
					}
					break;
				case ItemEventId.Activated:
					duration = 1.0f;
					base.StartCoroutine (PlayAnimation ());
					break;
			}
			return duration;
		}

    IEnumerator PlayAnimation ()
    {
      // Waits two frames before triggering; ResetTrigger clears any pending Play so a single
      // trigger is set.
      yield return null;
      yield return null;

      if (curCleaner != null)
      {
        Animator animator = curCleaner.GetComponent<Animator> ();
        animator.ResetTrigger ("Play");
        animator.SetTrigger ("Play");
      }
    }
  }
}
