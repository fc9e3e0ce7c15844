/*
 * Turns child components to face a swap direction on a hex board. On Initial and Idle events,
 * RotateInShootDirection resets its transform and every RotateableComponent child to identity
 * rotation. A Swapping event with exactly one direction that is neither north nor south rotates
 * each child by that direction's angle. RotateableComponent turns one fifth of the angle per
 * frame, or resets instead if it is already rotated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RotateableComponent : MonoBehaviour
{
	public void Rotate(float rotation)
	{
		// A call while already rotated only snaps back to identity, so successive calls alternate
		// between rotating and resetting.
		if(gameObject.transform.localRotation != Quaternion.identity)
		{
			Init();
		}
		else
		{
			StartCoroutine(AnimateRotation(rotation));
		}		
	}
	
	public void Init()
	{
		transform.localRotation = Quaternion.identity;
	}
	
	IEnumerator AnimateRotation(float targetRotation)
	{
		float progress = 0;
		// Angles below -180 become the equivalent positive turn; for example, -240 becomes 120.
		if(targetRotation < -180f)
		{
			targetRotation = 360f + targetRotation;
		}
		while(progress < 1)
		{
			// Each frame turns by one fifth of the target while progress climbs by 0.2 toward 1.
			transform.Rotate (Vector3.forward, targetRotation/5f);
			progress += 0.2f;
			
			yield return new WaitForEndOfFrame ();
		}
	}
}

namespace Alsanor.Hex4
{
	public class RotateInShootDirection : ComponentEventReceiverBase
	{
		public float angleOffset = 4f;
		
		/// <summary>
		/// The divisor is an int, so the division is done on ints before it is stored as a float;
		/// for six directions, matching _angleOffsets, the result is 60.
		/// </summary>
		readonly float _angle = 360 / BoardNeighbors.COUNT;
		readonly float[] _angleOffsets = new float[6]{
			0f, +1f, -1f ,0f, +1f, -1f
		};
		
		
		public override float OnEvent (ItemEvents.Event itemEvent)
		{
			if( itemEvent.id == ItemEventId.Initial
			|| itemEvent.id == ItemEventId.Idle  )
			{
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.identity;
				transform.localScale = Vector3.one;
				
				RotateableComponent[] rotatableComponents = GetComponentsInChildren<RotateableComponent>();
				
				foreach(RotateableComponent comp in rotatableComponents)
				{
					comp.Init();
				}
			}
			if( itemEvent.id == ItemEventId.Swapping
			&& itemEvent.options.ContainsKey("directions") )
			{
				int[] directions = (int[])itemEvent.options["directions"];
				
				if(directions.Length == 1)
				{
					int direction = directions[0];
				
					if(direction != BoardNeighbors.NORTH
					   &&  direction != BoardNeighbors.SOUTH)
					{
						float tweakOffset = angleOffset * _angleOffsets[direction];
						// Example with six directions: direction 1 and angleOffset 4 give a tweak
						// of 4, so angle = 1 * -60 - 4 = -64 degrees.
						float angle = direction * -_angle - tweakOffset;
						
						RotateableComponent[] rotatableComponents = GetComponentsInChildren<RotateableComponent>();
						
						foreach(RotateableComponent comp in rotatableComponents)
						{
							comp.Rotate(angle);
						}
					}
				}
			}
			return 0.0f;
		}
	}
}
