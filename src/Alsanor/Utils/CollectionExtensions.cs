using System;
using System.Collections.Generic;

namespace Alsanor.Utils
{
    /// <summary>
    /// Random picks for board logic. They draw from SeededRandom, so a seeded round repeats.
    /// </summary>
    public static class CollectionExtensions
    {
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; --i)
            {
                int j = SeededRandom.NextInt(i + 1);
                T value = list[i];
                list[i] = list[j];
                list[j] = value;
            }
        }

        /// <summary>
        /// An empty list gives default(T).
        /// </summary>
        public static T Random<T>(this IList<T> list)
        {
            if (list.Count == 0)
            {
                return default(T);
            }
            return list[SeededRandom.NextInt(list.Count)];
        }

        public static TKey RandomKey<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
        {
            return new List<TKey>(dictionary.Keys).Random();
        }

        /// <summary>
        /// Adds key with defaultValue unless it is there already.
        /// </summary>
        public static void EnsureValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
        {
            if (!dictionary.ContainsKey(key))
            {
                dictionary[key] = defaultValue;
            }
        }

        /// <summary>
        /// Adds key with a new instance of valueType unless it is there already.
        /// </summary>
        public static void EnsureValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Type valueType)
        {
            if (!dictionary.ContainsKey(key))
            {
                dictionary[key] = (TValue)Activator.CreateInstance(valueType);
            }
        }
    }
}
