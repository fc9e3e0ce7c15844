// Stand-in for UnityEditor (Events): UnityEventTools, with which a prefab's button is joined to a method of the prefab.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.AddPersistentCall((Object)call.Target, call.Method.Name);
        }
    }
}
