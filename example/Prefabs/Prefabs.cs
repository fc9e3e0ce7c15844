using System;
using UnityEngine;

namespace Hex4Example
{
    /// <summary>
    /// The host's asset table: prefabs whose scripts matter and whose path does not name their
    /// script, or whose children carry scripts the views look up, as Unity's asset database would
    /// hold them.
    /// </summary>
    public static partial class Prefabs
    {
        public static void RegisterAll()
        {
            RegisterMap();
            RegisterGame();
            RegisterShop();
            RegisterMeta();
            RegisterSocial();
            RegisterTools();
            RegisterEnd();
            RegisterBoosts();
        }

        /// <summary>
        /// A child of the root, as a prefab would hold it.
        /// </summary>
        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            foreach (Type type in components)
            {
                child.AddComponent(type);
            }
            return child;
        }
    }
}
