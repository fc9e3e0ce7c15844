/*
 * Component holding a single float delay; ItemEvents.Event.AddBaseDelay also reads it as the
 * item-events base delay.
 */
using Entitas;
using Alsanor.Utils.Math;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    /// <summary>
    /// 新组件 一般代表延迟的时间.
    /// </summary>
    public class Delay : Hex4Component
    {
        float _delay;

        public float delay{
            get{return _delay;}
            set{_delay = value;}
        }
    }
}
