/*
 * Component that points to another entity as the target of a hand-over.
 */
using Entitas;
using UnityEngine;
using Alsanor.Hex4;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class HandOverSubView : Hex4Component
    {
        public Entity handOverTarget;
    }
}
