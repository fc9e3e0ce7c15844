/*
 * Component giving a target alpha and the time to tween to it; the UpdateOpacity marker is added
 * alongside it to fade items.
 */
using Entitas;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Opacity.
    /// 透明度
    /// </summary>
    public class Opacity : Hex4Component
    {
        public Opacity()
        {
        }

        public float alpha
        {
            get;
            set;
        }

        public float tweenTime {
            get;
            set;
        }

    }
}
