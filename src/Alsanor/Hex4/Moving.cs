/*
 * Component describing a tweened move from a start x and y to a target cell index over a duration,
 * after an optional delay. elapsed tracks how far the move has run, and the easing equation
 * defaults to quadratic ease-in.
 */
using Entitas;
using UnityEngine;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Position.
    /// 绝对位置
    /// </summary>
    public class Moving : Hex4Component
    {
        public EquationDelegate equation = Equations.QuadEaseIn;

        public int startX {
            get;
            set;
        }

        public int startY {
            get;
            set;
        }

        public int targetIndex {
            get;
            set;
        }

        public float duration {
            get;
            set;
        }

        public float elapsed {
            get;
            set;
        }

        /// <summary>
        /// 运动延迟
        /// </summary>
        public float delay {
            get;
            set;
        }
    }
}
