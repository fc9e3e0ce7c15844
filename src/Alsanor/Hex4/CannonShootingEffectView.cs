/*
 * Plays a cannon shot for each direction listed in the options. It uses the cannonShootingPrefab
 * object itself rather than a copy: each call resets its rotation, parents it here, triggers its
 * "Run" animation and turns it toward that direction.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class CannonShootingEffectView : EffectView
	{
		public GameObject cannonShootingPrefab;
		public float angleOffset = 4f;
		
		private readonly float _angle = 360 / BoardNeighbors.COUNT;
		private readonly float[] _angleOffsets = new float[] { 0, 1, -1, 0, 1, -1 };
		
		private void Awake ()
		{
			// Fixes the reported duration at 1 second for every instance, whatever value was set
			// in the inspector.
			duration = 1;
		}
		
		public override void Init (IDictionary<string, object> options)
		{
			if ( options.ContainsKey( "directions" ) )
			{
				// Unlike the single-direction effects, this one expects an int[] under
				// "directions".
				foreach ( int dir in (int[])options["directions"] )
				{
					ShootBullet( dir, cannonShootingPrefab );					
				}
			}
		}

		private void ShootBullet ( int dir, GameObject bullet )
		{
			// Resetting to identity first stops Rotate from adding onto an earlier call's angle.
			// With several directions, the last one sets the final rotation.
			bullet.transform.localRotation = Quaternion.identity;
			bullet.SetActive( true );
			bullet.transform.parent =  transform;

			Animator animator = bullet.GetComponent<Animator>();
			animator.SetTrigger( "Run" );
			
			float offset = angleOffset * _angleOffsets[dir];
			// convert angle so it fits primary rotation direction of board ( from south to east )
			float rotation = ( dir * -_angle ) - offset;
			
			bullet.transform.Rotate( new Vector3( 0, 0, rotation ) );
			bullet.transform.localPosition = Vector3.zero;
		}

	}
}
