/*
 * Component storing a single connection integer for a boss item.
 */
using Entitas;
using Alsanor.Utils.Math;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class BossComponent : Hex4Component
    {
        public int connection;
    }
}
