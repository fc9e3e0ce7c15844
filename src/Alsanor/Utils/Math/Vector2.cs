/*
 * Mutable generic x/y holders. Vector2F adds component-wise +, - and scalar *, and each operator
 * returns a new instance without changing its operands.
 */
using System;

namespace Alsanor.Utils.Math
{
	public class Vector2<T>
	{
		public Vector2()
		{
		}

		public T x { get; set; }
		public T y { get; set; }
	}

	public class Vector2F : Vector2<float>
	{
		public Vector2F()
		{
		}

		public static Vector2F operator +( Vector2F v1, Vector2F v2 )
		{
			// Example: (1, 2) + (3, 4) gives (4, 6).
			return new Vector2F() {
                x = v1.x + v2.x,
                y = v1.y + v2.y
            };
		}
		
		public static Vector2F operator -( Vector2F v1, Vector2F v2 )
		{
			return new Vector2F() {
                x = v1.x - v2.x,
                y = v1.y - v2.y
            };
		}

		public static Vector2F operator *( Vector2F v, float p )
		{
			// Example: (1, 2) * 3 gives (3, 6).
			return new Vector2F() { 
                x = v.x * p,
                y = v.y * p
            };	
		}
	}
}
