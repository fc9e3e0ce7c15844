/*
 * Plays the arrow Spine clip from its start once the skeleton is ready, then moves the effect to
 * the target plus the board offset. Until then the effect sits at (100, 100, 0), and types other
 * than Arrow stay there. Disabling hides the Spine child.
 */
using Alsanor.Hex4;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prineza
{
	public class ArrowEffectView : Alsanor.Hex4.EffectView
	{
		public Spine.Unity.SkeletonAnimation ani;
		
		
		void OnDisable()
		{
			this.ani.gameObject.SetActive(false);
		}

		public override void Init(IDictionary<string, object> options)
		{
			this.secondsUntilRemove = 1.2f;
			this.duration = 1.2f;
			// Both "type" and "targetPosition" are cast without checks, so both must be present
			// with those types.
			ProjectileType type = (ProjectileType)options["type"];
			Vector3 pos = (Vector3)options["targetPosition"] + GlobalConstants.BOARD_OFFSET;
			this.gameObject.transform.position = new Vector3(100, 100, 0);

			switch (type)
			{
			case ProjectileType.Arrow:
				StartCoroutine(this.PlayAnimation(pos));
				break;
			}
		}
		
		IEnumerator PlayAnimation(Vector3 pos)
		{
			this.ani.gameObject.SetActive(true);
			while(ani.state == null)
			{
				yield return null;
			}
			Spine.TrackEntry entry = GlobalGameFunction.PlaySpineAnimationSafe(this.ani, "animation", false);
			entry.AnimationStart = 0;
			this.gameObject.transform.position = pos;
		}
	}
}
