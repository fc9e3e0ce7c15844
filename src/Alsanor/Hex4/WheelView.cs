/*
 * Routes wheel events to the matching light collection after the event delay. SetColorCount and
 * UpdateWheelRemainColors activate only the collection whose light count equals "color_count",
 * reset every collection and remember the active one. ActivateColor and Dissolve act on that
 * remembered collection, so one of the first two events must come first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class WheelView : ComponentEventReceiverBase
	{
		public WheelLightsCollectionView[] lightCollectionViews;

		WheelLightsCollectionView _activeLightCollectionView;

		float dissovleDuration = 1.33f;
		
		public override float OnEvent (ItemEvents.Event itemEvent)
		{
			StartCoroutine(ExecuteDelayed(itemEvent));
			
			// The reported time is the larger of the delay and 1.33 s, not their sum; for example,
			// a 0.5 s delay gives 1.33 and a 2 s delay gives 2.
			return Mathf.Max(itemEvent.delay, dissovleDuration);
		}
		
		IEnumerator ExecuteDelayed(ItemEvents.Event itemEvent)
		{
			yield return new WaitForSeconds(itemEvent.delay);
			
			switch(itemEvent.id)
			{
				case ItemEventId.SetColorCount:
				{
					var colorCount = (int)itemEvent.options["color_count"];

					for (int i = 0; i < lightCollectionViews.Length; i++)
					{
						WheelLightsCollectionView target = lightCollectionViews[i];

						if(target.colorCount == colorCount)
						{
							lightCollectionViews[i].gameObject.SetActive(true);
							_activeLightCollectionView = target;
						}
						else
						{
							lightCollectionViews[i].gameObject.SetActive(false);
						}

						// Reset runs on every collection, including ones just deactivated; their
						// background coroutine starts only if they are active.
						target.Reset();
					}
				}
				break;
				
				case ItemEventId.ActivateColor:
				{
					var colorId = (ColorId)itemEvent.options["color"];
					
					_activeLightCollectionView.ActivateColor(colorId);
				}
				break;
				
				case ItemEventId.Dissolve:
				{
					var playTime = _activeLightCollectionView.PlayDissolveAnimation();
					// This wait only delays the end of the coroutine, since nothing follows it.
					yield return new WaitForSeconds(playTime);
				}
				break;

				case ItemEventId.UpdateWheelRemainColors:
				{
					var remainColors = (List<ColorId>)itemEvent.options["wheel_remain_colors"];
					
					var colorCount = (int)itemEvent.options["color_count"];

					for (int i = 0; i < lightCollectionViews.Length; i++)
					{
						WheelLightsCollectionView target = lightCollectionViews[i];
						
						if(target.colorCount == colorCount)
						{
							lightCollectionViews[i].gameObject.SetActive(true);
							_activeLightCollectionView = target;
						}
						else
						{
							lightCollectionViews[i].gameObject.SetActive(false);
						}
						
						target.Reset();
					}

					// Applied after the resets so that the resets do not overwrite the lights set
					// here.
					_activeLightCollectionView.SetRemainingColors(remainColors);
				}
				break;
			}
		}
	}
}
