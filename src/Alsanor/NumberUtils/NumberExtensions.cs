/*
 * Formats numbers for display. One method writes an int with a chosen thousands separator; the
 * other shortens numeric text of a million or more to one decimal with an "M".
 */
using System.Globalization;

namespace Alsanor.NumberUtils
{
    public static class NumberExtensions
    {
        /// <summary>
        /// 1234567 with "," gives "1,234,567".
        /// </summary>
        public static string FormatWithThousandsSeparator(this int value, string separator)
        {
            // The invariant culture fixes the group mark to ',' before it is swapped, so -1234
            // with "." gives "-1.234".
            return value.ToString("#,0", CultureInfo.InvariantCulture).Replace(",", separator);
        }

        /// <summary>
        /// Millions are shortened for narrow labels: "12,345,678" gives "12.3M". Smaller numbers
        /// are kept as they are.
        /// </summary>
        public static string FormatToBetterNumber(this string number)
        {
            string digits = string.Empty;
            foreach (char c in number)
            {
                if (char.IsDigit(c))
                {
                    digits += c;
                }
            }
            long value;
            // Non-digits are dropped, decimal points included, so "1,234.5" parses as 12345. Text
            // with no digits fails the parse and comes back unchanged.
            if (!long.TryParse(digits, out value) || value < 1000000)
            {
                return number;
            }
            string sign = number.TrimStart().StartsWith("-") ? "-" : string.Empty;
            // 12345678 gives 12.345678, printed as "12.3M"; the sign comes from the original text
            // because the digit filter drops it.
            return sign + (value / 1000000.0).ToString("0.#", CultureInfo.InvariantCulture) + "M";
        }
    }
}
