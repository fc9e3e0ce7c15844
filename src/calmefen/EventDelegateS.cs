/*
 * Holds a target and a method name, and on Execute finds by reflection an instance method of that
 * name whose parameter count matches the stored parameters, caches it in the MethodInfoEx and
 * invokes it. Set must come first; SetParammater drops the cached method so the next Execute looks
 * it up again for the new count.
 */
using System.Reflection;
using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// A callback named by method: Execute calls target's method funcName (public or not) with the
    /// stored parameters. Nothing is called once the target has been destroyed.
    /// </summary>
    public class EventDelegateS
    {
        MethodInfoEx _callback;
        string _funcName;
        object[] _parameters;

        public void Set(MonoBehaviour target, string funcName)
        {
            _callback = new MethodInfoEx();
            _callback.target = target;
            _funcName = funcName;
        }

        public void SetParammater(params object[] parameters)
        {
            _parameters = parameters;
            if (_callback != null)
            {
                _callback.method = null;
            }
        }

        public void Execute()
        {
            if (_callback == null)
            {
                return;
            }
            MonoBehaviour target = _callback.target as MonoBehaviour;
            // The cast to MonoBehaviour makes this use Unity's equality, which counts a destroyed
            // object as null.
            if (target == null)
            {
                return;
            }
            if (_callback.method == null)
            {
                _callback.method = FindMethod(target, _funcName, _parameters == null ? 0 : _parameters.Length);
                if (_callback.method == null)
                {
                    Log.Error("EventDelegateS Execute error: not find method " + _funcName + " on " + target.GetType().Name);
                    return;
                }
            }
            // A method without parameters gets null arguments; otherwise the stored array is
            // passed, its length already matched by the lookup.
            _callback.method.Invoke(target, _callback.method.GetParameters().Length == 0 ? null : _parameters);
        }

        static MethodInfo FindMethod(object target, string name, int parameterCount)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // Walking base types with DeclaredOnly also reaches private methods of base classes;
            // the most derived match wins.
            for (System.Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && method.GetParameters().Length == parameterCount)
                    {
                        return method;
                    }
                }
            }
            return null;
        }
    }
}
