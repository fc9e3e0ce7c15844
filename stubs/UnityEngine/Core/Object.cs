// Stand-in for UnityEngine (CoreModule): Object, the base of every engine object, with Unity's null semantics.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Base of engine objects, with Unity's null rules: a destroyed object compares equal to null
    /// and converts to false. Its static methods route destruction and instantiation to the engine.
    /// </summary>
    public class Object
    {
        static int s_NextInstanceID;

        int m_InstanceID;
        string m_Name = "";
        internal bool m_Destroyed;

        public Object()
        {
            m_InstanceID = ++s_NextInstanceID;
        }

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        internal virtual bool IsAlive
        {
            get { return !m_Destroyed; }
        }

        public override string ToString()
        {
            return IsAlive ? name + " (" + GetType().FullName + ")" : "null";
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || !x.IsAlive;
            bool yNull = ReferenceEquals(y, null) || !y.IsAlive;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null) && exists.IsAlive;
        }

        internal Object CloneAsset()
        {
            var clone = (Object)MemberwiseClone();
            clone.m_InstanceID = ++s_NextInstanceID;
            clone.m_Destroyed = false;
            return clone;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                Engine.DestroyLater(obj, t);
            }
        }

        [Obsolete("use Object.Destroy instead.")]
        public static void DestroyObject(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            // The flag is set on any GameObject here, while Unity applies DontDestroyOnLoad only
            // to root objects and warns for others.
            if (go != null)
            {
                go.m_DontDestroyOnLoad = true;
            }
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Cloner.Instantiate(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Engine.Cloner.Instantiate(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Engine.Cloner.Instantiate(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Cloner.Instantiate(original, null, true, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }
    }

    public class ScriptableObject : Object
    {
    }
}
