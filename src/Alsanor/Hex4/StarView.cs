/*
 * Drives a star's Animator with Play and Reset triggers whose hashes are computed once.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class StarView : MonoBehaviour
	{
		public Animator animator;

		private readonly int playId = Animator.StringToHash("Play");
		private readonly int resetId = Animator.StringToHash("Reset");

		public void Reset()
		{
			// Reset is skipped on inactive objects. Both triggers are cleared first so that a
			// pending one cannot fire after the new one.
			if (gameObject.activeInHierarchy) {
				animator.ResetTrigger (resetId);
				animator.ResetTrigger (playId);

				animator.SetTrigger (resetId);
			}

		}
		
		public void Activate()
		{
			animator.ResetTrigger (resetId);
			animator.ResetTrigger (playId);

			animator.SetTrigger(playId);
		}
	}
}
