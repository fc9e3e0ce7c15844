/*
 * On the Initial event, resets the local transform. When exactly one direction other than north or
 * south is given, it rotates every RotateableComponent beneath it by an angle derived from that
 * direction, two frames later. OnEvent always returns 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Init shoot direction.
	/// </summary>
	public class InitShootDirection : ComponentEventReceiverBase
	{
		public float angleOffset = 4.0f;

		private readonly float _angle = 360 / BoardNeighbors.COUNT;
		/// <summary>
		/// Indexed by direction: directions 1 and 4 add angleOffset and 2 and 5 subtract it. If
		/// _angle is 60, direction 1 gives -60 - 4 = -64 degrees.
		/// </summary>
		private readonly float[] _angleOffsets = {0.0f, 1.0f, -1.0f, 0.0f, 1.0f, -1.0f};

		public InitShootDirection()
		{
		}

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			if (itemEvent.id == ItemEventId.Initial)
			{
				transform.localPosition = Vector3.zero;
				transform.localScale = Vector3.one;
				
				if (itemEvent.options.ContainsKey("directions"))
				{
					var directions = (int[]) itemEvent.options["directions"];
					if (directions.Length == 1)
					{
						var direction = directions[0];
						if (direction != BoardNeighbors.NORTH && direction != BoardNeighbors.SOUTH)
						{
							var ao = angleOffset * _angleOffsets[direction];
							var r = direction * -_angle - ao;

							StartCoroutine(DelayRotate(r));
						}
					}
				}
			}

			return 0;
		}

		private System.Collections.IEnumerator DelayRotate(float rotation)
		{
			yield return null; // needed because we are in a nested child
			yield return null;

			// Collects the RotateableComponents once the delay has passed and rotates each by the
			// same angle.
			var subviews = GetComponentsInChildren<RotateableComponent>();
			foreach (var component in subviews)
			{
				component.Rotate(rotation);
			}
		}
	}
}
