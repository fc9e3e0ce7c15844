/*
 * Shows a bullet striking a block. It spawns one copy of bulletBlockPrefab under this object,
 * pointing against the direction given in options, and does nothing when no direction is given.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class BulletHitBlockEffectView : EffectView
	{
		public GameObject bulletBlockPrefab;
		public float angleOffset = 4f;
		
		private readonly float _angle = 360 / BoardNeighbors.COUNT; // = 60
		private readonly float[] _angleOffsets = new float[] { 0, 1, -1, 0, 1, -1 };
		
		public BulletHitBlockEffectView ()
		{
		}
		
		public override void Init ( IDictionary<string, object> options )
		{
			GameObject prefab = bulletBlockPrefab;
			
			if ( options.ContainsKey( "directions" ) )
			{
				// The value has to be a single boxed int. The bullet is aimed at OPPOSITE_OF that
				// direction, back toward where it came from.
				int firstDirection = (int)options[ "directions" ];
				ShootBullet( BoardNeighbors.OPPOSITE_OF(firstDirection) , prefab );
			}
		}
		
		private void ShootBullet( int dir, GameObject prefab )
		{
			GameObject bullet = Instantiate( prefab ) as GameObject;
			bullet.SetActive( true );
			// Parenting keeps the world position, so localPosition is reset after the rotation to
			// centre the bullet on this effect.
			bullet.transform.parent =  transform;
			
			float offset = angleOffset * _angleOffsets[dir];
			// convert angle so it fits primary rotation direction of board ( from south to east )
			float rotation = ( dir * -_angle ) - offset;
			
			bullet.transform.Rotate( new Vector3( 0, 0, rotation ) );
			bullet.transform.localPosition = Vector3.zero;
		}
	}
}
