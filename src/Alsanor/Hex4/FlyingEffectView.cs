using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Spine;

namespace Alsanor.Hex4
{
	public class FlyingEffectView : EffectView {

        // normaly this would not be here it is just for songkran demo
        public Material _nonMasked;

		public FlyingEffectView(){
		}
		
		public override void Init (IDictionary<string, object> options){
		    // The SpriteRenderer may sit on the parent itself or on any of its children. If none
		    // is found, Init throws.
		    SpriteRenderer sprRenderer = transform.parent.GetComponentInChildren<SpriteRenderer>();
		    Debug.Log(">>>>>> FlyingEffectView " + sprRenderer.sprite.name);
            // Draws the sprite in front of sprites with a lower sorting order on the same layer.
            sprRenderer.sortingOrder = 1000;
            sprRenderer.material = _nonMasked;
		}

	}
}
