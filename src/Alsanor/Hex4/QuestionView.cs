/*
 * Reacts to item events for a colored question piece. On a color update it shows only the
 * animation object at the color's index and loops that color's "wait" Spine animation. On dissolve
 * it plays that color's "crush" animation once. Only Pipe_Out reports a nonzero duration (1 s);
 * every other case returns 0.
 */
using UnityEngine;
using System.Collections;
using Spine;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class QuestionView : ComponentEventReceiverBase
	{

		public GameObject[] question_animation;
		private Spine.Unity.SkeletonAnimation spineAnimation;
		
		private string colorStr = string.Empty;
		/// <summary>
		/// Maps each color to its animation-name prefix; for example, Color2 with "wait" gives
		/// "yellow_wait".
		/// </summary>
		private IDictionary<ColorId,string> _color_spine_map = new Dictionary<ColorId, string>
		{
			{ ColorId.Color0, "purple_" },
			{ ColorId.Color1, "pink_" },
			{ ColorId.Color2, "yellow_" },
			{ ColorId.Color3, "orange_" },
			{ ColorId.Color4, "white_" },
			{ ColorId.Color5, "green_" }
		};
		
		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			float duration = 0;
			
			switch (itemEvent.id)
			{
			case ItemEventId.UpdateColor:
				{
					object colorObj = itemEvent.options ["color"];
					
					ColorId color = (ColorId)colorObj;
					// The same boxed value is read both as a ColorId and as an int index into
					// question_animation, so the array order must follow the enum values;
					// out-of-range values leave every object unchanged.
					int colorValue = (int)colorObj;
					
					if ( colorValue >=0 && colorValue < question_animation.Length )
					{
						for ( int i = 0; i < question_animation.Length; i++ )
						{
							if ( i == colorValue )
							{
								question_animation[i].SetActive(true);
								spineAnimation = question_animation[i].GetComponent<Spine.Unity.SkeletonAnimation>();
								colorStr = _color_spine_map[color];
								GlobalGameFunction.PlaySpineAnimationSafe (spineAnimation,colorStr+"wait",true);
							}
							else
							{
								question_animation[i].SetActive(false);
							}
							
						}
					}
				}
				break;
			case ItemEventId.Dissolve:
			case ItemEventId.Bullet_Dissolve:
				{	
					// Nothing plays until a color update has set spineAnimation.
					if( spineAnimation != null ){
						GlobalGameFunction.PlaySpineAnimationSafe (spineAnimation,colorStr+"crush",false);	
					}
				}
				break;
			
			case ItemEventId.Pipe_Out:
				{
					duration = 1.0f;
				}
				break;
			case ItemEventId.Idle:
			case ItemEventId.Pipe_In:
			case ItemEventId.Switch_in:
				{
				}
				break;
			case ItemEventId.Hint:
				break;
			}
			
			return duration;
		}
		
	}
}
