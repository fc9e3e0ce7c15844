// Stand-in for UnityEngine (CoreModule): the asset database behind Resources - prefab templates, placeholder fill, blank assets.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static partial class Assets
        {
            const int k_PlaceholderDepth = 3;

            static readonly Dictionary<string, Action<GameObject>> s_Builders = new Dictionary<string, Action<GameObject>>(StringComparer.OrdinalIgnoreCase);
            static readonly Dictionary<string, GameObject> s_Templates = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
            static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
            static Dictionary<string, List<Type>> s_TypesByName;
            static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

            static string Normalize(string path)
            {
                return path.Replace('\\', '/').Trim().Trim('/');
            }

            internal static void Register(string path, Action<GameObject> build)
            {
                path = Normalize(path);
                s_Builders[path] = build;
                s_Templates.Remove(path);
            }

            internal static void Reset()
            {
                foreach (GameObject template in s_Templates.Values)
                {
                    Engine.MarkDestroyed(template);
                }
                foreach (Object asset in s_Cache.Values)
                {
                    asset.m_Destroyed = true;
                }
                s_Templates.Clear();
                s_Cache.Clear();
                s_TypesByName = null;
            }

            internal static Object Load(string path, Type type)
            {
                if (path == null)
                {
                    return null;
                }
                path = Normalize(path);
                string key = type.FullName + ":" + path;
                Object asset;
                // Each load of a TextAsset here reads the file again and gives a new object, while
                // Unity hands back the asset it has already loaded.
                if (s_Cache.TryGetValue(key, out asset) && asset && !(asset is TextAsset))
                {
                    return asset;
                }
                asset = LoadUncached(path, type);
                if (asset)
                {
                    s_Cache[key] = asset;
                }
                return asset;
            }

            /// <summary>
            /// A path with no asset still gives an object here: a GameObject built on the spot
            /// (with a RectTransform and, when one is named like the last path segment, that
            /// MonoBehaviour), the asked component from it if it has one, or a blank instance of
            /// the asked type, where Unity returns null when nothing is at the path.
            /// </summary>
            static Object LoadUncached(string path, Type type)
            {
                if (type == typeof(GameObject))
                {
                    return Prefab(path);
                }
                if (typeof(Component).IsAssignableFrom(type))
                {
                    return Prefab(path).GetComponent(type);
                }
                if (type == typeof(TextAsset))
                {
                    return LoadText(path);
                }
                if (type == typeof(Object))
                {
                    if (s_Builders.ContainsKey(path) || FindTextFile(path) == null)
                    {
                        return Prefab(path);
                    }
                    Type named = FindType(LastSegment(path), typeof(ScriptableObject));
                    return named != null ? FromJson(path, named) : LoadText(path);
                }
                if (typeof(ScriptableObject).IsAssignableFrom(type) && (type.IsAbstract || type == typeof(ScriptableObject)))
                {
                    type = FindType(LastSegment(path), type);
                    if (type == null)
                    {
                        return null;
                    }
                }
                // A ScriptableObject is read from a JSON text file under the same path, its fields
                // set by name, and an abstract or base type is first swapped for a concrete type
                // named like the last path segment; Unity loads the serialized asset itself.
                if (typeof(ScriptableObject).IsAssignableFrom(type) && FindTextFile(path) != null)
                {
                    return FromJson(path, type);
                }
                return Blank(type, LastSegment(path));
            }

            internal static void Unload(Object asset)
            {
                if (ReferenceEquals(asset, null))
                {
                    return;
                }
                if (asset is GameObject || asset is Component)
                {
                    Debug.LogError("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components");
                    return;
                }
                var keys = new List<string>();
                foreach (KeyValuePair<string, Object> entry in s_Cache)
                {
                    if (ReferenceEquals(entry.Value, asset))
                    {
                        keys.Add(entry.Key);
                    }
                }
                foreach (string key in keys)
                {
                    s_Cache.Remove(key);
                }
            }

            static Object Blank(Type type, string name)
            {
                if (type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition)
                {
                    return null;
                }
                try
                {
                    var asset = (Object)Activator.CreateInstance(type, true);
                    asset.name = name;
                    return asset;
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Resources: can not make a blank " + type.Name + " '" + name + "': " + e.Message);
                    return null;
                }
            }

            static Object FromJson(string path, Type type)
            {
                Object asset = Blank(type, LastSegment(path));
                if (asset == null)
                {
                    return null;
                }
                try
                {
                    using (JsonDocument document = JsonDocument.Parse(LoadText(path).text))
                    {
                        if (document.RootElement.ValueKind == JsonValueKind.Object)
                        {
                            foreach (FieldInfo f in Serialization.Fields(type))
                            {
                                JsonElement value;
                                if (document.RootElement.TryGetProperty(f.Name, out value))
                                {
                                    f.SetValue(asset, JsonSerializer.Deserialize(value.GetRawText(), f.FieldType, s_JsonOptions));
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                return asset;
            }

            static Type FindType(string name, Type baseType)
            {
                if (s_TypesByName == null)
                {
                    s_TypesByName = new Dictionary<string, List<Type>>();
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (assembly.IsDynamic)
                        {
                            continue;
                        }
                        Type[] types;
                        try
                        {
                            types = assembly.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            types = e.Types;
                        }
                        foreach (Type t in types)
                        {
                            if (t == null || t.IsAbstract || t.IsGenericTypeDefinition || !typeof(Object).IsAssignableFrom(t))
                            {
                                continue;
                            }
                            List<Type> list;
                            if (!s_TypesByName.TryGetValue(t.Name, out list))
                            {
                                s_TypesByName[t.Name] = list = new List<Type>();
                            }
                            list.Add(t);
                        }
                    }
                    foreach (List<Type> list in s_TypesByName.Values)
                    {
                        list.Sort((a, b) =>
                        {
                            int engine = (a.Namespace == "UnityEngine").CompareTo(b.Namespace == "UnityEngine");
                            return engine != 0 ? engine : string.CompareOrdinal(a.FullName, b.FullName);
                        });
                    }
                }
                List<Type> candidates;
                if (s_TypesByName.TryGetValue(name, out candidates))
                {
                    foreach (Type t in candidates)
                    {
                        if (baseType.IsAssignableFrom(t))
                        {
                            return t;
                        }
                    }
                }
                return null;
            }

            static GameObject Prefab(string path)
            {
                GameObject template;
                if (s_Templates.TryGetValue(path, out template) && template)
                {
                    return template;
                }
                Action<GameObject> build;
                s_Builders.TryGetValue(path, out build);
                Type script = build == null ? FindType(LastSegment(path), typeof(MonoBehaviour)) : null;
                Engine.s_AssetMode++;
                try
                {
                    template = new GameObject(LastSegment(path));
                    if (build != null)
                    {
                        try
                        {
                            build(template);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                    else
                    {
                        template.AddComponent<RectTransform>();
                        if (script != null)
                        {
                            template.AddComponent(script);
                        }
                    }
                    if (build != null || script != null)
                    {
                        var components = new List<Component>();
                        CollectComponents(template, components);
                        foreach (Component c in components)
                        {
                            if (!(c is Transform))
                            {
                                Fill(c, c.GetType(), c.m_GameObject, 0);
                            }
                        }
                    }
                }
                finally
                {
                    Engine.s_AssetMode--;
                }
                s_Templates[path] = template;
                return template;
            }

            static void CollectComponents(GameObject go, List<Component> list)
            {
                list.AddRange(go.m_Components);
                foreach (Transform child in go.transform.m_Children)
                {
                    CollectComponents(child.m_GameObject, list);
                }
            }

            /// <summary>
            /// Unassigned GameObject, component and asset fields of a built template are filled
            /// with new child objects or blank assets, down to three levels, where Unity leaves
            /// such fields null.
            /// </summary>
            static void Fill(object target, Type type, GameObject owner, int depth)
            {
                foreach (FieldInfo f in Serialization.Fields(type))
                {
                    if (f.FieldType.IsValueType || f.FieldType == typeof(string) || !ReferenceEquals(f.GetValue(target), null))
                    {
                        continue;
                    }
                    object value = Placeholder(f.FieldType, f.Name, owner, depth);
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
            }

            static object Placeholder(Type type, string name, GameObject owner, int depth)
            {
                if (type == typeof(GameObject))
                {
                    return depth < k_PlaceholderDepth ? NewChild(owner, name) : null;
                }
                if (typeof(Component).IsAssignableFrom(type))
                {
                    if (depth >= k_PlaceholderDepth || type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
                    {
                        return null;
                    }
                    GameObject child = NewChild(owner, name);
                    Component component = child.AddComponent(type);
                    foreach (Component c in child.m_Components.ToArray())
                    {
                        if (!(c is Transform))
                        {
                            Fill(c, c.GetType(), child, depth + 1);
                        }
                    }
                    return component;
                }
                if (typeof(Object).IsAssignableFrom(type))
                {
                    return type == typeof(Object) ? null : Blank(type, name);
                }
                if (type.IsArray)
                {
                    return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;
                }
                if (Serialization.IsList(type))
                {
                    return Activator.CreateInstance(type);
                }
                if (Serialization.IsSerializableClass(type) && depth < k_PlaceholderDepth)
                {
                    object instance;
                    try
                    {
                        instance = Activator.CreateInstance(type, true);
                    }
                    catch (MissingMethodException)
                    {
                        return null;
                    }
                    Fill(instance, type, owner, depth + 1);
                    return instance;
                }
                return null;
            }

            static GameObject NewChild(GameObject owner, string name)
            {
                var child = new GameObject(name);
                child.AddComponent<RectTransform>();
                child.transform.SetParent(owner.transform, false);
                return child;
            }
        }
    }
}
