/*
 * Fades the alpha of the first SpriteRenderer found on this object or its children from 1 toward
 * 0, then turns the component off; Reset restores full opacity and leaves the component disabled.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class NormalGermAlphaAnimation : MonoBehaviour
	{
		private SpriteRenderer sp;
		private Color c;
		private float alpha = 1f;
		private float alphaStep = 4f;
		
		public void Reset()
		{
			alpha = 1f;
			alphaStep = 4f;
			enabled = false;

			if (sp == null)
			{
				sp = GetComponentInChildren<SpriteRenderer> ();
				if (sp != null)
				{
					enabled = false;
				}
			}

			if(sp != null)
				sp.color = new Color(1f,1f,1f,1f);
			
		}
		
		void Update()
		{
			if (sp == null)
			{
				sp = GetComponentInChildren<SpriteRenderer> ();
				if (sp != null)
				{
					enabled = false;
				}
			}
			else
			{
				if ( alpha < 0.000001f )
				{
				    enabled = false;
				}
				
				// At 4 per second from 1, alpha reaches 0 after 0.25 s; Mathf.Max keeps it from
				// going negative, and the component is disabled on the frame after it is already
				// near zero.
				alpha = Mathf.Max (0f, alpha - alphaStep * Time.deltaTime);
				c = sp.color;
				c.a = alpha;
				sp.color = c;
			}
			
		}
		
	}
}
