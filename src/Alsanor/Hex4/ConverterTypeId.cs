using System.Collections.Generic;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Option codes of converter covers (the "options" value of the cover in level data) and the
    /// prefab name suffix of each.
    /// </summary>
    public static class ConverterTypeId
    {
        public const string Gem = "0";
        public const string Bullet = "1";
        public const string Bomb = "2";
        public const string Cannon = "3";
        public const string Ice = "4";
        public const string Question = "5";
        public const string Rainbow = "6";
        public const string Ranbomb = "7";
        public const string RandomIce = "8";

        public static readonly IDictionary<string, string> ConvterMap = new Dictionary<string, string>()
        {
            { Gem, "Gem" },
            { Bullet, "Bullet" },
            { Bomb, "Bomb" },
            { Cannon, "Cannon" },
            { Ice, "Ice" },
            { Question, "Question" },
            { Rainbow, "Rainbow" },
            { Ranbomb, "Ranbomb" },
            { RandomIce, "RandomIce" },
        };
    }
}
