/*
 * Component holding a Unity Color value.
 */
using UnityEngine;

namespace Alsanor.Hex4 {
    [Game]
    public class ScoreColor : Hex4Component {
        public Color color;
    }
}
