// Stand-in for UnityEngine (CoreModule): MonoBehaviour, the base of scripts, with coroutines and Invoke by name.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Script base class whose coroutine and Invoke calls hand off to the engine's coroutine and
    /// invoke runners. A coroutine started by name looks for a method with one parameter when a
    /// value is given, otherwise none, and then tries the other count.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.CoroutineRunner.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Engine.Messages.Find(GetType(), methodName, value != null ? 1 : 0)
                ?? Engine.Messages.Find(GetType(), methodName, value != null ? 0 : 1);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = method.GetParameters().Length == 1 ? new[] { value } : null;
            var routine = Engine.Messages.Invoke(method, this, args) as IEnumerator;
            return routine == null ? null : Engine.CoroutineRunner.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
            {
                if (c.m_Routine == routine)
                {
                    Engine.CoroutineRunner.Stop(c);
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
            {
                Engine.CoroutineRunner.Stop(routine);
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
            {
                if (c.m_MethodName == methodName)
                {
                    Engine.CoroutineRunner.Stop(c);
                }
            }
        }

        public void StopAllCoroutines()
        {
            Engine.CoroutineRunner.StopAll(this);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.InvokeRunner.Add(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.InvokeRunner.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.InvokeRunner.Cancel(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.InvokeRunner.IsInvoking(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
