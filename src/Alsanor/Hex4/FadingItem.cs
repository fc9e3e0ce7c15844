/*
 * Component that drives a fade from one value to another over a duration, tracking elapsed time.
 * The easing equation defaults to linear.
 */
using Entitas;
using Alsanor.Utils.Math;
using UnityEngine;
using Alsanor.Hex4;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class FadingItem : Hex4Component
    {
        public EquationDelegate equation = Equations.Linear;

        public float from {
            get;
            set;
        }

        public float to {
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
    }
}
