namespace Alsanor.Utils
{
    public static class Utility
    {
        /// <summary>
        /// A number from min up to but not including max, from the game's seeded random, so
        /// Random(0, list.Count) is a list position.
        /// </summary>
        public static int Random(int min, int max)
        {
            return SeededRandom.NextInt(min, max);
        }
    }
}
