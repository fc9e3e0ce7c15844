/*
 * Attaches a string id to a GameObject; it has no behaviour of its own.
 */
using UnityEngine;

namespace Alsanor
{
    namespace Hex4
    {
        public class SpriteIdTag : MonoBehaviour {
            public string id;
        }

    }
}
