// Stand-in for UnityEngine (CoreModule): Object.Instantiate's deep copy and the serialized-field rules it shares with prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>
        /// Deep-copies a GameObject tree for Object.Instantiate. CloneTree builds the new objects
        /// and maps each original to its clone. Serialization then copies each component's
        /// serialized fields, so references to originals inside the tree point to their clones.
        /// </summary>
        internal static class Cloner
        {
            internal static Object Instantiate(Object original, Transform parent, bool worldSpace, bool setPose, Vector3 position, Quaternion rotation)
            {
                if (!original)
                {
                    throw new ArgumentException("The Object you want to instantiate is null.");
                }
                if (ReferenceEquals(parent, null) || !parent)
                {
                    parent = null;
                }
                var sourceComponent = original as Component;
                GameObject source = sourceComponent != null ? sourceComponent.m_GameObject : original as GameObject;
                if (source == null)
                {
                    // An object that is not part of a GameObject gets a shallow MemberwiseClone,
                    // so its lists, arrays and class fields stay shared with the original and
                    // non-serialized fields are copied too; Unity copies only serialized data into
                    // a fresh instance.
                    Object copy = original.CloneAsset();
                    copy.name = original.name + "(Clone)";
                    return copy;
                }
                bool asAsset = Engine.s_AssetMode > 0 || (parent != null && parent.m_GameObject.m_IsAsset);
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                var pairs = new List<KeyValuePair<Component, Component>>();
                GameObject root = CloneTree(source, map, pairs, asAsset);
                foreach (KeyValuePair<Component, Component> pair in pairs)
                {
                    Serialization.CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
                    var behaviour = pair.Key as Behaviour;
                    if (behaviour != null)
                    {
                        ((Behaviour)pair.Value).m_Enabled = behaviour.m_Enabled;
                    }
                }
                root.name = source.name + "(Clone)";
                Transform t = root.transform;
                Transform st = source.transform;
                if (parent != null)
                {
                    t.m_Parent = parent;
                    parent.m_Children.Add(t);
                }
                if (setPose)
                {
                    t.position = position;
                    t.rotation = rotation;
                }
                else if (parent == null || worldSpace)
                {
                    t.position = st.position;
                    t.rotation = st.rotation;
                }
                if (!asAsset)
                {
                    RegisterTree(root);
                    if (root.activeInHierarchy)
                    {
                        Engine.Activate(root);
                    }
                }
                Object result;
                map.TryGetValue(original, out result);
                return result;
            }

            static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs, bool asAsset)
            {
                var go = new GameObject(source.name, source.transform.GetType(), asAsset);
                go.m_ActiveSelf = source.m_ActiveSelf;
                go.layer = source.layer;
                go.tag = source.tag;
                go.transform.CopyPose(source.transform);
                map[source] = go;
                map[source.transform] = go.transform;
                foreach (Component c in source.m_Components)
                {
                    if (c is Transform || c.m_Destroyed)
                    {
                        continue;
                    }
                    Component clone = go.CreateComponent(c.GetType());
                    if (clone != null)
                    {
                        go.m_Components.Add(clone);
                        map[c] = clone;
                        pairs.Add(new KeyValuePair<Component, Component>(c, clone));
                    }
                }
                foreach (Transform child in source.transform.m_Children)
                {
                    if (child.m_GameObject.m_Destroyed)
                    {
                        continue;
                    }
                    Transform childClone = CloneTree(child.m_GameObject, map, pairs, asAsset).transform;
                    childClone.m_Parent = go.transform;
                    go.transform.m_Children.Add(childClone);
                }
                return go;
            }

            static void RegisterTree(GameObject go)
            {
                Engine.Register(go);
                foreach (Transform child in go.transform.m_Children)
                {
                    RegisterTree(child.m_GameObject);
                }
            }
        }

        internal static class Serialization
        {
            static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

            internal static FieldInfo[] Fields(Type type)
            {
                FieldInfo[] fields;
                if (s_Fields.TryGetValue(type, out fields))
                {
                    return fields;
                }
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                    && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        {
                            continue;
                        }
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = list.ToArray();
                s_Fields[type] = fields;
                return fields;
            }

            internal static bool IsSerializableClass(Type t)
            {
                return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                    && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                    && t.Assembly != typeof(object).Assembly && (t.Namespace == null || !t.Namespace.StartsWith("System"));
            }

            internal static bool IsList(Type t)
            {
                return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
            }

            internal static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, int depth)
            {
                foreach (FieldInfo f in Fields(type))
                {
                    object copy;
                    if (TryCopy(f.GetValue(source), f.FieldType, map, depth, out copy))
                    {
                        f.SetValue(target, copy);
                    }
                }
            }

            static bool TryCopy(object value, Type declared, Dictionary<Object, Object> map, int depth, out object copy)
            {
                copy = null;
                if (typeof(Object).IsAssignableFrom(declared))
                {
                    var obj = value as Object;
                    Object mapped;
                    copy = obj != null && map.TryGetValue(obj, out mapped) ? mapped : value;
                    return true;
                }
                if (declared.IsValueType || declared == typeof(string))
                {
                    copy = value;
                    return true;
                }
                if (depth > 10)
                {
                    return false;
                }
                if (declared.IsArray && declared.GetArrayRank() == 1)
                {
                    // A null array stays null in the copy, while Unity's serializer turns it into
                    // an empty array.
                    if (value == null)
                    {
                        return true;
                    }
                    var source = (Array)value;
                    Type element = declared.GetElementType();
                    Array array = Array.CreateInstance(element, source.Length);
                    for (int i = 0; i < source.Length; i++)
                    {
                        object item;
                        if (!TryCopy(source.GetValue(i), element, map, depth + 1, out item))
                        {
                            return false;
                        }
                        array.SetValue(item, i);
                    }
                    copy = array;
                    return true;
                }
                if (IsList(declared))
                {
                    // A null list stays null here, where Unity gives an empty list.
                    if (value == null)
                    {
                        return true;
                    }
                    Type element = declared.GetGenericArguments()[0];
                    var list = (IList)Activator.CreateInstance(declared);
                    foreach (object entry in (IList)value)
                    {
                        object item;
                        if (!TryCopy(entry, element, map, depth + 1, out item))
                        {
                            return false;
                        }
                        list.Add(item);
                    }
                    copy = list;
                    return true;
                }
                if (IsSerializableClass(declared))
                {
                    // A null field of a Serializable class stays null here, while Unity's
                    // serializer fills it with a new default instance.
                    if (value != null)
                    {
                        try
                        {
                            copy = Activator.CreateInstance(declared, true);
                        }
                        catch (MissingMethodException)
                        {
                            return false;
                        }
                        CopyFields(value, copy, declared, map, depth + 1);
                    }
                    return true;
                }
                return false;
            }
        }
    }
}
