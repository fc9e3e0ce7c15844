/*
 * One shared static generator. SetSeed makes the sequence repeatable, and count records how many
 * numbers have been drawn since the last SetSeed.
 */
using System;

namespace Alsanor.Utils
{
	public class SeededRandom
	{
		public SeededRandom()
		{
		}
		
		public static int count { get; private set; }
		
		public static void SetSeed(int seed )
		{
			count = 0;
			_random = new System.Random( seed );
		}
		
		public static void SeedWithTimer()
		{
			// This does not reset count, so count keeps growing across the switch to time-based
			// seeding.
			_random = new System.Random();
		}

		public static int NextInt( int max )
		{
			return NextInt( 0, max );
		}
		
		public static int NextInt( int min, int max )
		{
			count ++;
			// max is exclusive: NextInt(5) returns a value from 0 to 4.
			return _random.Next( min, max );
		}

		public static float NextFloat()
		{
			count ++;
			return (float)_random.NextDouble();
		}
		
		static System.Random _random = new System.Random();
	}
}
