using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Inherits Run from BombExplodingEffectView, so no Animator triggers are fired.
	/// </summary>
	public class LineExplodingEffectView : BombExplodingEffectView
	{
		public float angleOffset = 4f;
		
		private readonly float _angle = 360 / BoardNeighbors.COUNT; // = 60
		private readonly float[] _angleOffsets = new float[] { 0, 1, -1, 0, 1, -1 };
		
		public LineExplodingEffectView()
		{
		}

		public override void Init (IDictionary<string, object> options)
		{
			if ( options.ContainsKey( "directions" ) )
			{
				// An empty array throws at dirs[0].
				int[] dirs = (int[])options[ "directions" ];
				// because sRotation of prefab only i sneeded to Rotate in One DIrection
				ShootBullet( dirs[0] );
			}
		}
		
		private void ShootBullet( int dir )
		{
			GameObject bullet = gameObject;
			bullet.SetActive( true );
			
			float offset = angleOffset * _angleOffsets[dir];
			// convert angle so it fits primary rotation direction of board ( from south to east )
			float rotation = ( dir * -_angle ) - offset;
			
			bullet.transform.Rotate( new Vector3( 0, 0, rotation ) );
		}
	}
}
