/*
 * Moves this effect through a list of target points in order, lerping from one point to the next;
 * each leg lasts timePerGem, and each leg starts where the last one ended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class RainbowRayEffectView : EffectView
	{
		Vector3 startPosition;
		Vector3 targetPosition;
		List<Vector3> targetPositions;
		
		static readonly float EFFECT_TIME = 1f;
		
		float timePerGem
		{
			get
			{
				// Mathf.Min caps each leg at 0.2 s. For example, 3 targets give min(0.333, 0.2) =
				// 0.2 s per leg, and 10 targets give min(0.1, 0.2) = 0.1 s.
				return Mathf.Min(EFFECT_TIME/targetPositions.Count, MIN_TIME);
			}
		}
		
		static readonly float MIN_TIME = 0.2f;
		
		public override void Init (IDictionary<string, object> options)
		{
			if(options.ContainsKey("coordinates")){
				targetPositions = options["coordinates"] as List<Vector3>;
				startPosition = transform.position;
				StartCoroutine(Process());
			}
		}
				
		IEnumerator Process()
		{
			int index = 0;
			while(index < targetPositions.Count)
			{				
				targetPosition = targetPositions[index]+GlobalConstants.BOARD_OFFSET;
				yield return StartCoroutine(Move());
				startPosition = targetPosition;
				index++;
			}
		}
		
		IEnumerator Move()
		{
			float time = 0;
			while (time < timePerGem)
			{
				time += Time.deltaTime;
				// Clamping keeps the last lerp fraction at exactly 1, so the effect lands on the
				// target.
				if (time > timePerGem)
					time = timePerGem;
				transform.position  = Vector3.Lerp (startPosition, targetPosition, time/timePerGem);
				yield return new WaitForEndOfFrame ();
			}
		}
	}
}
