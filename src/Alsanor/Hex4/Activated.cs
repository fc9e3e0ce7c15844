/*
 * Component recording where an activation came from and its color; the constructor defaults these
 * to -1 and ColorId.None, meaning unset.
 */
using Entitas;
using UnityEngine;
using Alsanor.Hex4;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class Activated : Hex4Component
    {
        public Activated()
        {
            fromIndex = -1;
            color = ColorId.None;
        }

        public int fromIndex { get; set; }

        public ColorId color { get; set; }
    }
}
