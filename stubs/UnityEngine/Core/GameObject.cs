// Stand-in for UnityEngine (CoreModule): GameObject, its component list, activation, tags and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Models a GameObject as a list of components whose first entry is its Transform. Lookups walk
    /// that list and, for child and parent searches, the Transform tree, while activity is read up
    /// the parent chain.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_DontDestroyOnLoad;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform), Engine.s_AssetMode > 0)
        {
            if (!m_IsAsset)
            {
                Engine.Register(this);
            }
        }

        internal GameObject(string name, Type transformType, bool isAsset)
        {
            this.name = name;
            m_IsAsset = isAsset;
            m_Components.Add(CreateComponent(transformType));
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return (Transform)m_Components[0]; }
        }

        /// <summary>
        /// Any int is stored here, while Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return m_Tag; }
            // Any string is stored here, while Unity throws when the tag is not defined in the tag
            // manager.
            set { m_Tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            Engine.OnHierarchyActiveChanged(this, wasActive);
        }

        internal Component CreateComponent(Type type)
        {
            GameObject previous = Component.s_Constructing;
            Component.s_Constructing = this;
            try
            {
                var component = (Component)Activator.CreateInstance(type, true);
                component.m_GameObject = this;
                return component;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            finally
            {
                Component.s_Constructing = previous;
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return AddComponent(typeof(T)) as T;
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + componentType + "' is not a component type that can be added to '" + name + "'");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(transform))
                {
                    return transform;
                }
                return ReplaceTransform(componentType);
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            // A type marked DisallowMultipleComponent is added again here, while Unity refuses a
            // second copy and logs an error.
            Component component = CreateComponent(componentType);
            if (component == null)
            {
                return null;
            }
            m_Components.Add(component);
            Engine.OnComponentAdded(component);
            return component;
        }

        Transform ReplaceTransform(Type transformType)
        {
            Transform old = transform;
            var replacement = (Transform)CreateComponent(transformType);
            replacement.CopyPose(old);
            replacement.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                List<Transform> siblings = old.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = replacement;
            }
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = replacement;
                replacement.m_Children.Add(child);
            }
            old.m_Children.Clear();
            old.m_Parent = null;
            old.m_Destroyed = true;
            m_Components[0] = replacement;
            return replacement;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, includeInactive, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, includeInactive, false);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in transform.m_Children.ToArray())
            {
                child.m_GameObject.Collect(list, includeInactive, firstOnly);
                if (firstOnly && list.Count > 0)
                {
                    return;
                }
            }
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                GameObject go = t.m_GameObject;
                if (go.activeInHierarchy)
                {
                    Component c = go.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.s_Objects)
            {
                if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// An undefined tag gives an empty array here, while Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject go in Engine.s_Objects)
            {
                if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in m_Components.ToArray())
                {
                    if (c is MonoBehaviour && !c.m_Destroyed)
                    {
                        received |= Engine.Messages.Send(c, methodName, value);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
