/*
 * On an Update event with a "value" option, fades the alpha of every child SpriteRenderer toward
 * that value over the "duration" option, stepping once per fixed update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class UpdateAlphaEffectView : ComponentEventReceiverBase
	{
		public override float OnEvent (ItemEvents.Event itemEvent)
		{
			if(itemEvent.id == ItemEventId.Update
			   && itemEvent.options.ContainsKey("value") )
			{
                object alphaObj = 0;
                object tweenTimeObj = 0;
                
                // Both options must hold boxed floats for the casts below; the defaults are boxed
                // ints.
                itemEvent.options.TryGetValue("value", out alphaObj);
                itemEvent.options.TryGetValue("duration", out tweenTimeObj);
                
                StartCoroutine(TweenAlpha((float)alphaObj, (float)tweenTimeObj));
			}
			return 0f;
		}

		IEnumerator TweenAlpha(float alpha, float tweenTime){
			SpriteRenderer[] spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer> ();
			float time = 0;
			while (time <= tweenTime) {
				time += Time.deltaTime;
				
				foreach(var sprite in spriteRenderers)
				{
                    Color col = sprite.color;
				    // The lerp starts from the current alpha, not the starting one, so each step
				    // closes part of the remaining gap; for example, at time/tweenTime 0.5, half
				    // the remaining difference is removed.
				    col.a = Mathf.Lerp (col.a, alpha, time/tweenTime);
					sprite.color = col;
				}
				yield return new WaitForFixedUpdate ();
			}
		}
	}
}
