/*
 * Turns this effect's own object to face one board direction taken from the options, adding a
 * small tilt that depends on the direction.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Alsanor.Hex4
{
	public class BulletEffectDissolveView : EffectView
	{
		public float angleOffset = 4f;
        
		private readonly float _angle = 360 / BoardNeighbors.COUNT; // = 60
		private readonly float[] _angleOffsets = new float[] { 0, 1, -1, 0, 1, -1 };
		
		public BulletEffectDissolveView ()
		{
		}
		
		public override void Init (IDictionary<string, object> options)
		{
			if ( options.ContainsKey( "directions" ) )
			{
				// The value has to be a boxed int here, because unboxing an int[] to int throws.
				int dir = (int)options[ "directions" ];
				ShootBullet( dir );
			}
		}
		
		private void ShootBullet ( int dir )
		{
			GameObject bullet = gameObject;
			bullet.SetActive( true );
			
			// Example: dir 1 gives offset 4 * 1 = 4 and rotation 1 * -60 - 4 = -64 degrees about
			// z.
			float offset = angleOffset * _angleOffsets[dir];
			// convert angle so it fits primary rotation direction of board ( from south to east )
			float rotation = ( dir * -_angle ) - offset;
			
			bullet.transform.Rotate( new Vector3( 0, 0, rotation ) );
		}
		

	}
}
