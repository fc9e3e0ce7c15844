/*
 * Component marking damage on an item with a count and a destroy flag.
 */
using Entitas;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class Damage : Hex4Component
    {
        public bool destroy;
        public int damageCount;
    }
}
