using System.Collections;
using UnityEngine;

namespace calmefen
{
    public static class UnityHelper
    {
        public delegate void CALL_FUNC_ANIMATION();

        /// <summary>
        /// Moves child under parent keeping its local position, rotation and scale.
        /// </summary>
        public static void ChangeParentLocalPosition(this GameObject child, GameObject parent)
        {
            child.transform.SetParent(parent.transform, false);
        }

        /// <summary>
        /// Moves child under parent keeping its world position.
        /// </summary>
        public static void ChangeParent(GameObject child, GameObject parent)
        {
            child.transform.SetParent(parent.transform, true);
        }

        /// <summary>
        /// The children are detached at once and destroyed at the end of the frame, so children
        /// added right after are the only ones left.
        /// </summary>
        public static void RemoveChildren(this GameObject parent)
        {
            Transform transform = parent.transform;
            for (int i = transform.childCount - 1; i >= 0; --i)
            {
                Transform child = transform.GetChild(i);
                child.SetParent(null, false);
                Object.Destroy(child.gameObject);
            }
        }

        public static void SafeDestroy(GameObject target)
        {
            if (target != null)
            {
                Object.Destroy(target);
            }
        }

        public static void SetLayerRecursively(GameObject target, int layer)
        {
            target.layer = layer;
            Transform transform = target.transform;
            for (int i = 0; i < transform.childCount; ++i)
            {
                SetLayerRecursively(transform.GetChild(i).gameObject, layer);
            }
        }

        /// <summary>
        /// Points the renderers' materials at the shaders of the same names in this player, as
        /// objects loaded from asset bundles carry shaders built for another platform.
        /// </summary>
        public static void ResetShader(this GameObject target)
        {
            foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>(true))
            {
                Material material = renderer.sharedMaterial;
                if (material != null && material.shader != null)
                {
                    material.shader = Shader.Find(material.shader.name);
                }
            }
        }

        /// <summary>
        /// The topmost object, from target up to the root, that carries a T.
        /// </summary>
        public static T GetRootWithComponent<T>(this GameObject target) where T : Component
        {
            T result = null;
            for (Transform current = target.transform; current != null; current = current.parent)
            {
                T component = current.GetComponent<T>();
                if (component != null)
                {
                    result = component;
                }
            }
            return result;
        }

        /// <summary>
        /// The world position of the point of target's rect given by pivot (0,0 bottom left, 1,1
        /// top right). Objects without a RectTransform answer their position.
        /// </summary>
        public static Vector3 GetWorldPositionByPivot(GameObject target, Vector3 pivot)
        {
            RectTransform rectTransform = target.transform as RectTransform;
            if (rectTransform == null)
            {
                return target.transform.position;
            }
            Rect rect = rectTransform.rect;
            Vector3 local = new Vector3(rect.xMin + rect.width * pivot.x, rect.yMin + rect.height * pivot.y, 0f);
            return rectTransform.TransformPoint(local);
        }

        /// <summary>
        /// Moves target so that the point of its rect given by pivot lands on worldPosition.
        /// </summary>
        public static void SetWorldPositionByPivot(GameObject target, Vector3 worldPosition, Vector3 pivot)
        {
            Vector3 current = GetWorldPositionByPivot(target, pivot);
            target.transform.position += worldPosition - current;
        }

        /// <summary>
        /// Calls callback when the legacy animation has stopped playing. Call it after Play.
        /// Nothing is called if the component is destroyed first.
        /// </summary>
        public static void CallOnAnimationEnd(Animation animation, CALL_FUNC_ANIMATION callback)
        {
            ActionS.GetActionDelegate().StartCoroutine(WaitAnimationEnd(animation, callback));
        }

        /// <summary>
        /// Calls callback when the Animator's current state has run through once. Call it after
        /// Play or after setting the trigger.
        /// </summary>
        public static void CallOnAnimationEnd(Animator animator, CALL_FUNC_ANIMATION callback)
        {
            ActionS.GetActionDelegate().StartCoroutine(WaitAnimatorEnd(animator, callback));
        }

        static IEnumerator WaitAnimationEnd(Animation animation, CALL_FUNC_ANIMATION callback)
        {
            while (animation != null && animation.isPlaying)
            {
                yield return null;
            }
            if (animation != null && callback != null)
            {
                callback();
            }
        }

        static IEnumerator WaitAnimatorEnd(Animator animator, CALL_FUNC_ANIMATION callback)
        {
            // The state asked for becomes current on the next frame.
            yield return null;
            float waited = 0f;
            while (animator != null)
            {
                AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
                if (state.normalizedTime >= 1f || waited >= state.length)
                {
                    break;
                }
                yield return null;
                waited += Time.deltaTime;
            }
            if (animator != null && callback != null)
            {
                callback();
            }
        }
    }
}
