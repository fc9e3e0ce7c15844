// Stand-in for UnityEngine (CoreModule): UnityAction and UnityEvent, the persistent-callback event of uGUI.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        /// <summary>
        /// A call set in the editor: saved with the prefab and, on Instantiate, pointed at the
        /// copy's own component.
        /// </summary>
        [Serializable]
        class PersistentCall
        {
            public Object target;
            public string methodName;
        }

        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        readonly List<UnityAction> m_Calls = new List<UnityAction>();

        internal void AddPersistentCall(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_Calls.RemoveAll(c => c == call);
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        public void Invoke()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.target)
                {
                    call.target.GetType().GetMethod(call.methodName, Type.EmptyTypes).Invoke(call.target, null);
                }
            }
            foreach (UnityAction call in m_Calls.ToArray())
            {
                call();
            }
        }
    }
}
