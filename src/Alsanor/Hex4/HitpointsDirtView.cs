/*
 * Shows a dirt item's remaining hitpoints as a sprite chosen by index. When hitpoints drop, it
 * plays a Spine clip after the event's delay instead. Unchanged or initial values set the sprite
 * at once and hide the Spine object. OnEvent always returns 0, so callers never wait.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Hitpoints dirt view.
	/// </summary>
	[RequireComponent(typeof(SpriteRenderer))]
	public class HitpointsDirtView : ComponentEventReceiverBase
	{
		public Spine.Unity.SkeletonAnimation dirtAnimation;

		private SpriteRenderer _spriteRenderer;

		public List<Sprite> sprites = new List<Sprite>();

		public HitpointsDirtView()
		{
		}

		private void Awake()
		{
			_spriteRenderer = GetComponent<SpriteRenderer>();
		}

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			if (itemEvent.id == ItemEventId.HitpointsChanged)
			{
				var hitpoints = (int) itemEvent.options["hitpoints"];
				var hitpointsStart = (int) itemEvent.options["hitpointsStart"];
				// Values outside the sprite list are ignored, so the list needs one entry for each
				// hitpoint value starting at 0.
				if (hitpoints >= 0 && hitpoints < sprites.Count)
				{
					if (hitpoints == hitpointsStart || hitpointsStart == 0) {
						_spriteRenderer.sprite = sprites[hitpoints];
						dirtAnimation.gameObject.SetActive(false);
					} else {
						StartCoroutine(SetSpriteDelayed(hitpoints, itemEvent.delay));
					}
				}
			}

			return 0;
		}

		private System.Collections.IEnumerator SetSpriteDelayed(int spriteIndex, float delay)
		{
			yield return new UnityEngine.WaitForSeconds(delay);
			// Index 5 shows its sprite directly. Any other index clears the sprite and plays a
			// clip; for example, hitpoints 2 plays "cake3-2".
			if (spriteIndex == 5) {
				_spriteRenderer.sprite = sprites[spriteIndex];
				dirtAnimation.gameObject.SetActive(false);
			} else {
				dirtAnimation.gameObject.SetActive(true);
				_spriteRenderer.sprite = null;

				GlobalGameFunction.PlaySpineAnimationSafe(dirtAnimation, "cake"+(spriteIndex + 1)+"-"+spriteIndex, false);
			}
		}
	}
}
