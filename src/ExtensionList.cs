using System;
using System.Collections.Generic;
using System.Globalization;

public static class ExtensionList
{
    public static void SwapValue<T>(this List<T> list, int indexA, int indexB)
    {
        T value = list[indexA];
        list[indexA] = list[indexB];
        list[indexB] = value;
    }

    public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
    {
        return collection == null || collection.Count == 0;
    }

    public static List<T> ToArrayList<T>(this T[] array)
    {
        return new List<T>(array);
    }

    /// <summary>
    /// Converts each entry, e.g. the parts of "1,2,3" to ints. Empty entries, such as the one an
    /// empty column or a trailing comma leaves, are skipped.
    /// </summary>
    public static List<TTo> ToArrayListConvert<TFrom, TTo>(this TFrom[] array)
    {
        List<TTo> result = new List<TTo>(array.Length);
        foreach (TFrom item in array)
        {
            if (item == null || (item is string && ((string)(object)item).Trim().Length == 0))
            {
                continue;
            }
            result.Add((TTo)Convert.ChangeType(item, typeof(TTo), CultureInfo.InvariantCulture));
        }
        return result;
    }
}
