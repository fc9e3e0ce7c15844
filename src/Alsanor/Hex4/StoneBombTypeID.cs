/*
 * Maps seven stone bomb kinds to the digit strings 0 to 6; being static readonly rather than
 * const, they are read at run time.
 */
namespace Alsanor.Hex4
{
	public class StoneBombTypeID
	{
		public static readonly string Bullet="0";
		public static readonly string Bomb="1";
		public static readonly string TriBullet="2";
		public static readonly string DoubleBomb="3";
		public static readonly string Rainbow="4";
		public static readonly string DoubleRainbow="5";
		public static readonly string StarBullet="6";
	}
}
