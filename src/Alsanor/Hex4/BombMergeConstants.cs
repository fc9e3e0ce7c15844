/*
 * BombMergeConstants builds a lookup on its first init call: a map from one bomb type to a map
 * from its partner type to the merged item code. Each pair is stored under both orders, so lookups
 * can take the types either way round. Before InitMergeMap runs, no pair merges, while IsBomb uses
 * its own fixed set and works at any time.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Which two neighbouring bombs auto-merge and the item code (see InitItem) of the result.
    /// The order of the two types does not matter.
    /// </summary>
    public static class BombMergeConstants
    {
        private static Dictionary<ItemTypeId, Dictionary<ItemTypeId, string>> _mergeMap;

        private static readonly HashSet<ItemTypeId> _bombs = new HashSet<ItemTypeId>()
        {
            ItemTypeId.RoundBomb,
            ItemTypeId.LineBomb,
            ItemTypeId.RainbowBomb,
            ItemTypeId.ColorBomb,
            ItemTypeId.DoubleRoundBomb,
            ItemTypeId.TriRoundBomb,
            ItemTypeId.TriLineBomb,
            ItemTypeId.StarBomb,
            ItemTypeId.DoubleRainbow,
        };

        public static void InitMergeMap()
        {
            // A repeated call keeps the existing map and returns at once.
            if (_mergeMap != null)
            {
                return;
            }

            _mergeMap = new Dictionary<ItemTypeId, Dictionary<ItemTypeId, string>>();
            AddMerge(ItemTypeId.RoundBomb, ItemTypeId.RoundBomb, "B");
            AddMerge(ItemTypeId.RoundBomb, ItemTypeId.LineBomb, "Z");
            AddMerge(ItemTypeId.LineBomb, ItemTypeId.LineBomb, "S");
            AddMerge(ItemTypeId.RainbowBomb, ItemTypeId.RainbowBomb, "R");
            // Both DoubleRound pairings give the same code, so a DoubleRoundBomb next to either a
            // RoundBomb or another DoubleRoundBomb yields the same item.
            AddMerge(ItemTypeId.DoubleRoundBomb, ItemTypeId.RoundBomb, "h");
            AddMerge(ItemTypeId.DoubleRoundBomb, ItemTypeId.DoubleRoundBomb, "h");
        }

        /// <summary>
        /// Returns null when the two types do not merge.
        /// </summary>
        public static string GetMergedType(ItemTypeId typeA, ItemTypeId typeB)
        {
            Dictionary<ItemTypeId, string> merges;
            string result;
            // This returns null either before InitMergeMap runs or when a pair is not in the map.
            if (_mergeMap != null && _mergeMap.TryGetValue(typeA, out merges) && merges.TryGetValue(typeB, out result))
            {
                return result;
            }
            return null;
        }

        public static bool IsBomb(ItemTypeId type)
        {
            // Being in this set does not mean a type merges: ColorBomb and StarBomb, for instance,
            // are bombs with no merge entry.
            return _bombs.Contains(type);
        }

        private static void AddMerge(ItemTypeId typeA, ItemTypeId typeB, string mergedType)
        {
            AddOneWay(typeA, typeB, mergedType);
            // For a same-type pair both calls write the same key, which is harmless.
            AddOneWay(typeB, typeA, mergedType);
        }

        private static void AddOneWay(ItemTypeId from, ItemTypeId with, string mergedType)
        {
            Dictionary<ItemTypeId, string> merges;
            if (!_mergeMap.TryGetValue(from, out merges))
            {
                merges = new Dictionary<ItemTypeId, string>();
                _mergeMap[from] = merges;
            }
            // If a pair were added again, the later code would overwrite the earlier one.
            merges[with] = mergedType;
        }
    }
}
