using System;
using System.Collections.Generic;
using UnityEngine;

namespace calmefen.Base
{
    /// <summary>
    /// One shared instance per type. Plain classes are created with new; components are each put
    /// on their own object that survives scene loads.
    /// </summary>
    public static class GameEntry
    {
        static Dictionary<Type, object> _mapInstances = new Dictionary<Type, object>();

        public static T GetInstance<T>() where T : new()
        {
            object instance;
            if (!_mapInstances.TryGetValue(typeof(T), out instance))
            {
                instance = new T();
                _mapInstances.Add(typeof(T), instance);
            }
            return (T)instance;
        }

        /// <summary>
        /// A destroyed component is replaced by a new one.
        /// </summary>
        public static T GetComponentInstance<T>() where T : Component
        {
            object instance;
            if (_mapInstances.TryGetValue(typeof(T), out instance) && (instance as Component) != null)
            {
                return (T)instance;
            }
            GameObject gameObject = new GameObject(typeof(T).Name);
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            T component = gameObject.AddComponent<T>();
            _mapInstances[typeof(T)] = component;
            return component;
        }

        public static void RemoveIntance<T>()
        {
            _mapInstances.Remove(typeof(T));
        }
    }
}
