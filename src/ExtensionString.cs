using System;
using System.Globalization;
using Alsanor.Utils;

/// <summary>
/// String conversions for config values and object names.
/// </summary>
public static class ExtensionString
{
    /// <summary>
    /// Text that is not a whole number gives 0. isLogError reports such text as an error, for
    /// values that must be numbers.
    /// </summary>
    public static int ToInt(this string value, int defaultValue = 0, bool isLogError = false)
    {
        int result = value.ToInteger(defaultValue);
        if (isLogError && result == 0 && !IsZeroText(value))
        {
            calmefen.Log.Error("ExtensionString ToInt error: not a number \"" + value + "\"");
        }
        return result;
    }

    /// <summary>
    /// Parsed with '.' as the decimal point whatever the device's language; other text gives 0.
    /// </summary>
    public static float ToFloat(this string value)
    {
        float result;
        if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
        {
            result = 0f;
        }
        return result;
    }

    /// <summary>
    /// "1" or "true" (any case) is true; anything else, empty text included, is false.
    /// </summary>
    public static bool ToBool(this string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return false;
        }
        string text = value.Trim();
        bool result;
        if (bool.TryParse(text, out result))
        {
            return result;
        }
        return text.ToInt() != 0;
    }

    public static string[] Split(this string value, string separator)
    {
        return value.Split(new string[] { separator }, StringSplitOptions.None);
    }

    /// <summary>
    /// The text with every occurrence of part taken out, e.g. "Page(Clone)" without "(Clone)".
    /// </summary>
    public static string Remove(this string value, string part)
    {
        return value.Replace(part, string.Empty);
    }

    static bool IsZeroText(string value)
    {
        if (value == null)
        {
            return false;
        }
        string text = value.Trim().TrimStart('+', '-');
        return text.Length > 0 && text.Trim('0').Length == 0;
    }
}
