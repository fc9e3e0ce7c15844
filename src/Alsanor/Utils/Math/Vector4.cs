using System;

namespace Alsanor.Utils.Math
{
	/// <summary>
	/// A generic holder for four values named r, g, b and a, with no operations.
	/// </summary>
	public class Vector4<T>
	{
		public Vector4()
		{
		}

		public T r { get; set; }
		public T g { get; set; }
		public T b { get; set; }
		public T a { get; set; }
	}
}
