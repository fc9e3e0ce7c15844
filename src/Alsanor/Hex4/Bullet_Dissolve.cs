/*
 * Component storing a single direction integer for an item.
 */
using Entitas;
using Alsanor.Utils.Math;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class Bullet_Dissolve : Hex4Component
    {
        public int direction;
    }
}
