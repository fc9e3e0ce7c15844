/*
 * A mutable integer 3D point with component-wise set, move, compare, copy and length. z defaults
 * to 0, so it also serves as a 2D point.
 */
using UnityEngine;

namespace Alsanor.Utils
{
	public class Point
	{
		public Point( int x = 0, int y = 0, int z = 0)
		{
			Set( x, y, z );
		}

		public int x { get; set; }

		public int y { get; set; }

		public int z { get; set; }

		public float length 
		{
			get { 
				// The sum of squares is computed in int before the square root. Example: (3, 4, 0)
				// gives sqrt(25) = 5.
				int result = x * x  + y * y + z * z;
				return Mathf.Sqrt( result );
			}
		}

		public void Set( int x, int y, int z = 0)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public void Move ( int x, int y, int z = 0)
		{
			this.x += x;
			this.y += y;
			this.z += z;
		}

		public void Set ( Point point )
		{
			Set( point.x, point.y, point.z );
		}

		public bool Equals( Point point )
		{
			// This overloads rather than overrides object.Equals, so code that calls
			// Equals(object), such as dictionaries, still compares references.
			return ( x == point.x ) && ( y == point.y ) && ( z == point.z );
		}

		public Point clone()
		{
			return new Point( x, y , z );
		}

		public override string ToString ()
		{
			return string.Format ("[Point: x={0}, y={1}, z={2}]", x, y, z);
		}
	}
}
