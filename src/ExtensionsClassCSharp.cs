using System;

public static class ExtensionsClassCSharp
{
    public static float Round(float value, int digits)
    {
        return (float)Math.Round(value, digits);
    }

    /// <summary>
    /// The name the UI uses as a view's key, e.g. "VictoryView_UGUI".
    /// </summary>
    public static string ToTypeString(this Type type)
    {
        return type.Name;
    }
}
