/*
 * Component carrying an amount of damage for a boss item.
 */
using Entitas;
using Alsanor.Utils.Math;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class BossDamage : Hex4Component
    {
        public int amount;
    }
}
