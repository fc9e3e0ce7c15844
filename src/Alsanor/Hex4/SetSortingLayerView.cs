/*
 * On SwapActive or SwapPassive events, moves every SpriteRenderer on this object and its children
 * to the sorting layer named after the LayerId value.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class SetSortingLayerView : ComponentEventReceiverBase
	{
		public override float OnEvent (ItemEvents.Event itemEvent)
		{
			if(itemEvent.id == ItemEventId.SwapActive
				|| itemEvent.id == ItemEventId.SwapPassive)
			{
				LayerId targetLayer = (LayerId)itemEvent.options["target_layer"];
				
				SetChildrensSortingLayer(targetLayer);
			}
			
			return 0f;
		}
		
		void SetChildrensSortingLayer(LayerId targetLayer)
		{
			var sprites = GetComponentsInChildren<SpriteRenderer>();
			
			foreach(var sprite in sprites)
			{
				// The enum member's name must match a sorting layer name exactly.
				sprite.sortingLayerName = targetLayer.ToString();
			}
		}
	}
	
}
