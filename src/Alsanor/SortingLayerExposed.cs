using UnityEngine;

namespace Alsanor
{
    namespace Hex4
    {
        /// <summary>
        /// Holds no logic; Start and Update are empty.
        /// </summary>
        public class SortingLayerExposed : MonoBehaviour {
            // Use this for initialization
            void Start () {
        
            }
     
            // Update is called once per frame
            void Update () {
        
            }
        }
    }
}
