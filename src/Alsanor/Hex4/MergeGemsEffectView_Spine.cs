using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Once the Spine state exists, starts the skeleton's configured clip, then moves the effect
	/// toward the target without adding the board offset. Interpolation stops at 0.5, so the effect
	/// ends halfway between start and target after about 0.2 seconds of deltaTime.
	/// </summary>
	public class MergeGemsEffectView_Spine : EffectView
	{
		Vector3 startPosition;
		Vector3 targetPosition;
		public Spine.Unity.SkeletonAnimation anim;

		public MergeGemsEffectView_Spine()
		{
		}

		public override void Init(IDictionary<string, object> options)
		{
			if (options.ContainsKey("targetPosition"))
			{
				var targetPosition = (Vector2) options["targetPosition"];
				
				startPosition = transform.position;
				this.targetPosition = targetPosition;
				
				StartCoroutine(Move());
			}
		}

		private IEnumerator Move()
		{
			var time = 0.0f;

			// Waits until the skeleton's state has been created before playing its clip.
			while (this.anim.state == null) {
					yield return null;
				}
			GlobalGameFunction.PlaySpineAnimationSafe(anim, anim.AnimationName, false);
			yield return new WaitForEndOfFrame();
			
			while (time < 0.5)
			{
				time += Time.deltaTime*2.5f;
				if (time > 0.5f) {
					time = 0.5f;
				}
				
				transform.position = Vector3.Lerp(startPosition, targetPosition, time);
				yield return new WaitForFixedUpdate();
			}
		}
	}
}
