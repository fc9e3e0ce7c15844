/*
 * Component carrying a buff value and whether it comes from a skill; these start at zero and
 * false.
 */
using Entitas;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class BuffArg : Hex4Component
    {
        public int buff;

        public bool isSkill;

        public BuffArg()
        {
            buff = 0;
            isSkill = false;
        }
    }
}
