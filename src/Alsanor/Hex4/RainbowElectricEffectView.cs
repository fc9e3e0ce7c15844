/*
 * Spawns lightning bolts from this effect toward a list of target points. Awake hides the "Start"
 * child to serve as a template. Init starts a coroutine that clones it once with no target, then
 * once for each target, aiming each bolt and waiting one fixed update between targets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class RainbowElectricEffectView : EffectView
	{
		Vector3 targetPosition;
		List<Vector3> targetPositions;
		Color targetColor = Color.magenta;
		
		List<Transform> _list = new List<Transform>();
		
		GameObject start;
		void Awake ()
		{
			start = transform.Find("Start").gameObject;
			start.SetActive(false);
		}
		
		public override void Init (IDictionary<string, object> options)
		{
			// Without a "coordinates" entry nothing starts and the template stays hidden.
			if(options.ContainsKey("coordinates")){
				targetPositions = options["coordinates"] as List<Vector3>;
				StartCoroutine(Process());
			}
		}
		
		IEnumerator Process()
		{
			var _start = (GameObject)Instantiate (start);
			_start.transform.SetParent (transform);
			_start.transform.localPosition = Vector3.zero;
			_start.SetActive(true);
			var index = 0;
			while(index < targetPositions.Count)
			{
				targetPosition = targetPositions[index]+GlobalConstants.BOARD_OFFSET;
				
				var _start1 = (GameObject)Instantiate (start);
				_start1.transform.SetParent (transform);
				_start1.transform.localPosition = Vector3.zero;
				
				// dir is a unit vector from this object to the coordinate as given in options,
				// without BOARD_OFFSET.
				Vector3 dir = (targetPositions[index]-gameObject.transform.position).normalized;
				
				_start1.GetComponent<LightningBolt>().SetTargetPos(dir,targetPositions[index]);
				_start1.SetActive(true);
				yield return new WaitForFixedUpdate();
				index++;
			}
		}
	}
}
