/*
 * When told it reached its target, hides the rocket mesh and, if a prefab is set, spawns an
 * explosion as a child at the rocket's own position.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class RocketView : MonoBehaviour
    {
        public MeshRenderer rocketMesh;
        public GameObject explosionEffectPrefab;
        
        public void OnTargetReached()
        {
            rocketMesh.enabled = false;
            if (explosionEffectPrefab != null)
            {
                var obj = (GameObject)Instantiate(explosionEffectPrefab);
                obj.transform.parent = gameObject.transform;
                obj.transform.localPosition = Vector3.zero;
            }
        }
    }
}
