/*
 * Plays a half-second show-then-hide sequence on an Animator when hitpoints change to zero or
 * more, or when the item dissolves. In those cases it reports the delay plus 0.5 seconds.
 */
namespace Alsanor.Hex4 {
	/// <summary>
	/// Dissolve/Show out of the view when the hitpoints change or the item dissolves.
	/// </summary>
	public class CreatorDissolve : ComponentEventReceiverBase {
		private UnityEngine.Animator _animator;

		public CreatorDissolve() {
		}

		private void Awake() {
			_animator = GetComponent<UnityEngine.Animator>();
		}

		public override float OnEvent(ItemEvents.Event itemEvent) {
			float animationDuration = 0;

			if (itemEvent.id == ItemEventId.HitpointsChanged) {
				var hitpoints = (int)itemEvent.options["hitpoints"];
				if (hitpoints >= 0) {
					StartCoroutine(Play());
					animationDuration = 0.5f;
				}
			} else if (itemEvent.id == ItemEventId.Dissolve) {
				StartCoroutine(Play());
				animationDuration = 0.5f;
			}

			return animationDuration + itemEvent.delay;
		}

		private System.Collections.IEnumerator Play() {
			// Clearing both triggers first discards any left pending from an earlier call, so only
			// show is pending when the wait starts.
			_animator.ResetTrigger("hide");
			_animator.ResetTrigger("show");
			_animator.SetTrigger("show");

			yield return new UnityEngine.WaitForSeconds(0.5f);

			// After half a second, hide is set.
			_animator.SetTrigger("hide");
		}
	}
}
