/*
 * Component describing a converter item: its id, hitpoints, a delay and a screen position used
 * when it changes.
 */
using Entitas;
using UnityEngine;
using Alsanor.Hex4;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class ConverterType : Hex4Component
    {
        public string id;

        public int hitpoints;

        public float delay;

        public Vector2 changeScreenPos;
    }
}
