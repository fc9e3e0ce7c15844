/*
 * On UpdateColor, shows the sprite at the color's integer index; values outside the sprites array
 * leave the sprite unchanged, and the duration is always zero.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	class UpdateColorView : ComponentEventReceiverBase
	{
		public SpriteRenderer spriteRenderer;

		public Sprite[] sprites;


		public override float OnEvent (ItemEvents.Event itemEvent)
		{
			float duration = 0;

			switch (itemEvent.id)
			{
				case ItemEventId.UpdateColor:
					int color = (int) itemEvent.options["color"];
					if(color >= 0 && color < sprites.Length)
					{
						spriteRenderer.sprite = sprites[color];
					}
					break;
			}

			return duration;
		}
	}
}
