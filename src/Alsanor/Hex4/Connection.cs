/*
 * Component holding a string connection id for an entity.
 */
using Entitas;
using Alsanor.Utils.Math;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class Connection : Hex4Component
    {
        public string id;
    }
}
