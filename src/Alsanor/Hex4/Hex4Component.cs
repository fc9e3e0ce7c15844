/*
 * Empty base class that makes its subclasses Entitas components.
 */
using Entitas;
using Alsanor.Utils.Math;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class Hex4Component : IComponent
    {
    }
}
