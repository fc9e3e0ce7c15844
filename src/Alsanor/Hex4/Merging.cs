/*
 * Component storing the board cell index that an item is merging into.
 */
using Alsanor.Utils.Math;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Merging.
    /// 合并到对应位置的Component
    /// </summary>
    public class Merging : Hex4Component
    {
        public Merging ()
        {
        }

        public int index { get; set; }
    }
}
