/*
 * Fires two bullets from this effect, one toward north and one toward the opposite direction. Each
 * bullet is a new copy of a prefab, parented to this object and rotated to its direction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class BulletEffectView_Horizontal : EffectView
	{
		public GameObject bulletPrefab;
		public GameObject bullet3Prefab;
		public float angleOffset = 4f;
		
		private readonly float _angle = 360 / BoardNeighbors.COUNT; // = 60
		private readonly float[] _angleOffsets = new float[] { 0, 1, -1, 0, 1, -1 };
		
		public BulletEffectView_Horizontal ()
		{
		}
		
		public override void Init ( IDictionary<string, object> options )
		{
			// Only the presence of the "triple" key matters. Its value is never read.
			GameObject prefab = options.ContainsKey( "triple" ) 
				? bullet3Prefab
				: bulletPrefab;
			
			int dir = BoardNeighbors.NORTH;
			ShootBullet( dir, prefab );
			ShootBullet( BoardNeighbors.OPPOSITE_OF(dir), prefab );
		}
		
		private void ShootBullet( int dir, GameObject prefab )
		{
			GameObject bullet = Instantiate( prefab ) as GameObject;
			bullet.SetActive( true );
			// Setting parent this way keeps the world position, so localPosition is zeroed
			// afterwards to put the bullet at this effect's centre.
			bullet.transform.parent =  transform;
			
			// Example: dir 2 gives offset 4 * -1 = -4 and rotation 2 * -60 - (-4) = -116 degrees.
			float offset = angleOffset * _angleOffsets[dir];
			// convert angle so it fits primary rotation direction of board ( from south to east )
			float rotation = ( dir * -_angle ) - offset;
			
			bullet.transform.Rotate( new Vector3( 0, 0, rotation ) );
			bullet.transform.localPosition = Vector3.zero;
		}
	}
}
