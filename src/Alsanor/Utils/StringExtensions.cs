/*
 * Small helpers for generic enum parsing and listing, plus string extensions for changing the case
 * of the first letter and for integer parsing with a fallback.
 */
using System;

namespace Alsanor.Utils
{
    public static class EnumUtils
    {
        public static T ParseEnum<T>(string value)
        {
            // Parsing ignores case and throws on an unknown name, while IsDefined below is
            // case-sensitive, so "red" can parse yet not count as defined for an enum member named
            // Red.
            return (T)Enum.Parse(typeof(T), value, true);
        }
        public static bool IsDefined<T>(string value)
        {
            return Enum.IsDefined(typeof(T), value);
        }
        public static System.Collections.Generic.List<string> EnumToStringList<T>()
        {
            return new System.Collections.Generic.List<string>(Enum.GetNames(typeof(T)));
        }
        public static T[] GetValues<T>()
        {
            return (T[])Enum.GetValues(typeof(T));
        }

    }

    public static class StringExtensions
    {
        public static string UppercaseFirst(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                // Null input also returns empty rather than null.
                return string.Empty;
            }
            return char.ToUpper(value[0]) + value.Substring(1);
        }
        public static string LowercaseFirst(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            return Char.ToLower(value[0]) + value.Substring(1);
        }

        public static int ToInteger(this string value, int defaultValue = 0)
        {
            int tmp = defaultValue;
            if (!int.TryParse(value, out tmp))
            {
                // A failed TryParse sets tmp to 0, so the default has to be restored; "12x" with
                // default 7 gives 7.
                tmp = defaultValue;
            }
            return tmp;
        }
    }
}
