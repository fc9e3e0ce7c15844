// Stand-in for UnityEngine (CoreModule): finding and calling script messages (Awake, Update, SendMessage ...) by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>
        /// Looks up message methods by name and parameter count through reflection, caching each
        /// result per type, misses included. It calls them with any exceptions logged, and a method
        /// that returns IEnumerator on a MonoBehaviour runs as a coroutine.
        /// </summary>
        internal sealed class LifeCycle
        {
            internal MethodInfo awake;
            internal MethodInfo onEnable;
            internal MethodInfo start;
            internal MethodInfo update;
            internal MethodInfo lateUpdate;
            internal MethodInfo fixedUpdate;
            internal MethodInfo onDisable;
            internal MethodInfo onDestroy;

            internal bool ticks
            {
                get { return start != null || update != null || lateUpdate != null || fixedUpdate != null; }
            }
        }

        internal static class Messages
        {
            const BindingFlags k_Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
            static readonly Dictionary<Type, LifeCycle> s_LifeCycles = new Dictionary<Type, LifeCycle>();

            internal static MethodInfo Find(Type type, string name, int parameterCount)
            {
                Dictionary<string, MethodInfo> methods;
                if (!s_Methods.TryGetValue(type, out methods))
                {
                    methods = new Dictionary<string, MethodInfo>();
                    s_Methods[type] = methods;
                }
                string key = parameterCount == 0 ? name : name + "/" + parameterCount;
                MethodInfo found;
                if (methods.TryGetValue(key, out found))
                {
                    return found;
                }
                for (Type t = type; found == null && t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(k_Flags))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                methods[key] = found;
                return found;
            }

            static bool IsEngineBase(Type t)
            {
                return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
            }

            internal static LifeCycle Of(Type type)
            {
                LifeCycle life;
                if (!s_LifeCycles.TryGetValue(type, out life))
                {
                    life = new LifeCycle
                    {
                        awake = Find(type, "Awake", 0),
                        onEnable = Find(type, "OnEnable", 0),
                        start = Find(type, "Start", 0),
                        update = Find(type, "Update", 0),
                        lateUpdate = Find(type, "LateUpdate", 0),
                        fixedUpdate = Find(type, "FixedUpdate", 0),
                        onDisable = Find(type, "OnDisable", 0),
                        onDestroy = Find(type, "OnDestroy", 0)
                    };
                    s_LifeCycles[type] = life;
                }
                return life;
            }

            internal static object Invoke(MethodInfo method, object target, object[] args)
            {
                try
                {
                    return method.Invoke(target, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
                catch (ArgumentException e)
                {
                    Debug.LogException(e);
                }
                return null;
            }

            internal static void Call(Component target, MethodInfo method, object[] args = null)
            {
                if (method == null)
                {
                    return;
                }
                var routine = Invoke(method, target, args) as IEnumerator;
                var behaviour = target as MonoBehaviour;
                if (routine != null && behaviour != null)
                {
                    CoroutineRunner.Start(behaviour, routine, null);
                }
            }

            internal static bool Send(Component target, string name, object value)
            {
                Type type = target.GetType();
                MethodInfo withValue = Find(type, name, 1);
                MethodInfo withoutValue = Find(type, name, 0);
                if (withValue != null && value != null && withValue.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                {
                    Call(target, withValue, new[] { value });
                }
                else if (withoutValue != null)
                {
                    Call(target, withoutValue);
                }
                else if (withValue != null)
                {
                    Call(target, withValue, new[] { value });
                }
                else
                {
                    return false;
                }
                return true;
            }
        }
    }
}
