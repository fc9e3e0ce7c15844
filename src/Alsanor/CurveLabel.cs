/*
 * Holds three unrelated UI helpers that share no state. A pressable button restarts its
 * "DefaultButton" clip on each press and snaps its x and y scale back to 1 whenever it is enabled
 * or disabled. A label helper turns an item index into a point and a rotation on a circle of the
 * given radius. A sorter adds its own depth to every child UIWidget once, on Awake.
 */
using UnityEngine;

namespace Alsanor
{
    namespace Hex4
    {
        public class WorldMapNodeButton : MonoBehaviour
        {
            public static IAudioService audioService;

            void OnPress(bool isDown)
            {
                if (!gameObject.activeInHierarchy)
                    return;

                if (isDown)
                {
                    // Setting speed to 1 and time to 0 before Play makes every press restart the
                    // clip from its first frame and play it once, even if it was still running.
                    GetComponent<Animation>()["DefaultButton"].speed = 1;
                    GetComponent<Animation>()["DefaultButton"].time = 0;
                    GetComponent<Animation>().wrapMode = WrapMode.Once;
                    GetComponent<Animation>().Play("DefaultButton");
                }
            }

            void OnEnable()
            {
                // The Animation indexer returns null when no clip of that name exists, so Stop is
                // only called for a clip that is really there.
                if (GetComponent<Animation>()["DefaultButton"] != null)
                {
                    GetComponent<Animation>().Stop("DefaultButton");
                }

                // The x and y scale go back to 1 and z is kept, so the button does not keep a
                // scale left over from a clip that stopped partway.
                Vector3 scale = transform.localScale;
                scale.x = 1f;
                scale.y = 1f;
                transform.localScale = scale;
            }

            void OnDisable()
            {
                if (GetComponent<Animation>()["DefaultButton"] != null)
                {
                    GetComponent<Animation>().Stop("DefaultButton");
                }

                Vector3 scale = transform.localScale;
                scale.x = 1f;
                scale.y = 1f;
                transform.localScale = scale;
            }
        }

        public class CurveLabel : MonoBehaviour
        {
            public int depth = 21;
            public float radius = 1400;
            public float degree_JP = 2.6f;
            public float degree_EN = 3f;
            string lang;

            /// <summary>
            /// Rotates the point (0, radius, 0) about Vector3.back by index * degree degrees, so
            /// every item stays at distance radius from the origin. For example, index 2 with
            /// degree 3 gives a 6-degree turn.
            /// </summary>
            Vector3 GetCurvePosition(float index, float degree)
            {
                var quaternion = Quaternion.AngleAxis(index * degree, Vector3.back);
                var offsetVector3 = new Vector3(0f, radius, 0);
                var pos = quaternion * offsetVector3;
                return pos;
            }

            /// <summary>
            /// Uses the same angle as GetCurvePosition, so an item's rotation matches its place on
            /// the arc.
            /// </summary>
            Quaternion GetCurveRotation(float index, float degree)
            {
                var quaternion = Quaternion.AngleAxis(index * degree, Vector3.back);
                return quaternion;
            }

            public void RecycleLabel()
            {
            }

            public void SetText(string txt)
            {
                RecycleLabel();
            }
        }

        public class DepthSorter : MonoBehaviour
        {
            public int depth;

            void Awake()
            {
                // This runs only once, in Awake, so each widget found then is raised by depth (a
                // widget at 3 with depth 10 becomes 13). Children added later are not shifted.
                var widgets = GetComponentsInChildren<UIWidget>();
                foreach (var w in widgets)
                {
                    w.depth += depth;
                }
            }
        }
    }
}
