/*
 * Moves a spider piece on a Spider_Move event. The piece lerps its local position to the given
 * target over one second, then reparents itself under the target view so that later moves start
 * from that piece. Every event, handled or not, reports a one-second duration.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class SpiderView : ComponentEventReceiverBase
	{
		public override float OnEvent (ItemEvents.Event itemEvent)
		{
			//	SpiderView Do Not Change colorid.Because colortype isn't decided when create spider
			//	it Will been decided when spider move to other piece.And then It move to position you want
			float duration = 1f;
			if( itemEvent.id == ItemEventId.Spider_Move )
			{			
				// A missing key or a value of the wrong type throws here; the catch logs the
				// targetView option, and no move starts.
				try{
					Vector2 targetPosition = (Vector2)itemEvent.options ["targetPosition"];
					SpiderComponentView targetView = (SpiderComponentView)itemEvent.options ["targetView"];
					StartCoroutine(MoveToRoutine(targetPosition,duration,targetView));
				}
				catch(Exception)
				{
					Debug.Log(itemEvent.options ["targetView"].ToString());
				}
			}
			return duration;
		}

		IEnumerator MoveToRoutine(Vector2 targetPositon, float duration,SpiderComponentView targetView)
		{
			Vector3 from = transform.localPosition;
			Vector3 to = (Vector3)targetPositon;
			float t = 0;
			while(t < duration)
			{
				t += Time.deltaTime;
				transform.localPosition = Vector3.Lerp(from, to, t/duration);
				yield return new WaitForEndOfFrame ();
			}
			
            transform.localPosition = to; 
			
			if(targetView != null)
			{
				HandOverSpiderView(targetView);
			}
			
		}

		void HandOverSpiderView(SpiderComponentView targetView)
		{
			base.transform.SetParent(targetView.transform);
			// After reparenting, the local position is zeroed so the spider sits at the target
			// view's origin.
			base.transform.localPosition = Vector3.zero;
			targetView = null;
		}
	}
}
