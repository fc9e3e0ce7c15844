// Stand-in for UnityEngine (CoreModule): coroutines, yield instructions, AsyncOperation, Invoke timers and the objects native plugins call back into.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal Engine.WaitKind m_Wait;
        internal int m_WaitFrame;
        internal double m_WaitTime;
        internal object m_WaitTarget;
        internal bool m_Finished;
        internal List<Coroutine> m_Waiters;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;

        public AsyncOperation()
        {
            allowSceneActivation = true;
        }

        public virtual bool isDone
        {
            get { return m_IsDone; }
        }

        public virtual float progress
        {
            get { return m_Progress; }
        }

        /// <summary>
        /// Only stored: nothing in this class reads it, whereas in Unity a scene load with it false
        /// holds at progress 0.9 and isDone stays false until it is set true.
        /// </summary>
        public bool allowSceneActivation { get; set; }

        internal void Complete()
        {
            m_Progress = 1f;
            m_IsDone = true;
        }
    }

    public static partial class Engine
    {
        internal enum WaitKind
        {
            None,
            NextFrame,
            Seconds,
            EndOfFrame,
            FixedUpdate,
            Coroutine,
            AsyncOperation
        }

        internal static class CoroutineRunner
        {
            internal static readonly List<Coroutine> s_Running = new List<Coroutine>();

            internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
            {
                if (routine == null)
                {
                    // Unity throws a NullReferenceException for a null routine; here it is only
                    // logged and null returned, so the caller carries on.
                    Debug.LogError("StartCoroutine: routine is null");
                    return null;
                }
                if (!owner.IsAlive || owner.m_GameObject.m_IsAsset || !owner.m_GameObject.activeInHierarchy)
                {
                    Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                    return null;
                }
                var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
                c.m_Stack.Push(routine);
                owner.m_Coroutines.Add(c);
                s_Running.Add(c);
                Advance(c);
                return c;
            }

            internal static void Advance(Coroutine c)
            {
                c.m_Wait = WaitKind.None;
                c.m_WaitTarget = null;
                while (!c.m_Finished)
                {
                    IEnumerator top = c.m_Stack.Peek();
                    bool more;
                    try
                    {
                        more = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        Finish(c, true);
                        return;
                    }
                    if (c.m_Finished)
                    {
                        return;
                    }
                    if (!more)
                    {
                        c.m_Stack.Pop();
                        if (c.m_Stack.Count == 0)
                        {
                            Finish(c, true);
                            return;
                        }
                        continue;
                    }
                    object yielded = top.Current;
                    var target = yielded as Coroutine;
                    if (target != null)
                    {
                        if (target.m_Finished)
                        {
                            continue;
                        }
                        if (target.m_Waiters == null)
                        {
                            target.m_Waiters = new List<Coroutine>();
                        }
                        target.m_Waiters.Add(c);
                        c.m_Wait = WaitKind.Coroutine;
                        return;
                    }
                    var operation = yielded as AsyncOperation;
                    if (operation != null)
                    {
                        if (operation.isDone)
                        {
                            continue;
                        }
                        c.m_Wait = WaitKind.AsyncOperation;
                        c.m_WaitTarget = operation;
                        return;
                    }
                    var nested = yielded as IEnumerator;
                    if (nested != null)
                    {
                        c.m_Stack.Push(nested);
                        continue;
                    }
                    c.m_WaitFrame = Time.s_FrameCount;
                    var seconds = yielded as WaitForSeconds;
                    if (seconds != null)
                    {
                        c.m_Wait = WaitKind.Seconds;
                        c.m_WaitTime = Time.s_Time + seconds.m_Seconds;
                    }
                    else if (yielded is WaitForEndOfFrame)
                    {
                        c.m_Wait = WaitKind.EndOfFrame;
                    }
                    else if (yielded is WaitForFixedUpdate)
                    {
                        c.m_Wait = WaitKind.FixedUpdate;
                    }
                    else
                    {
                        c.m_Wait = WaitKind.NextFrame;
                    }
                    return;
                }
            }

            static void Finish(Coroutine c, bool completed)
            {
                c.m_Finished = true;
                c.m_Stack.Clear();
                c.m_Owner.m_Coroutines.Remove(c);
                if (completed && c.m_Waiters != null)
                {
                    foreach (Coroutine waiter in c.m_Waiters.ToArray())
                    {
                        if (!waiter.m_Finished && waiter.m_Wait == WaitKind.Coroutine)
                        {
                            Advance(waiter);
                        }
                    }
                }
                c.m_Waiters = null;
            }

            internal static void Stop(Coroutine c)
            {
                if (!c.m_Finished)
                {
                    Finish(c, false);
                }
            }

            internal static void StopAll(MonoBehaviour owner)
            {
                foreach (Coroutine c in owner.m_Coroutines.ToArray())
                {
                    Stop(c);
                }
            }

            internal static void Resume(WaitKind kind)
            {
                if (s_Running.Count == 0)
                {
                    return;
                }
                foreach (Coroutine c in s_Running.ToArray())
                {
                    if (c.m_Finished || c.m_Wait == WaitKind.None)
                    {
                        continue;
                    }
                    bool ready;
                    switch (c.m_Wait)
                    {
                        case WaitKind.NextFrame:
                            ready = kind == WaitKind.NextFrame && c.m_WaitFrame < Time.s_FrameCount;
                            break;
                        case WaitKind.Seconds:
                            ready = kind == WaitKind.NextFrame && c.m_WaitFrame < Time.s_FrameCount && Time.s_Time >= c.m_WaitTime;
                            break;
                        case WaitKind.AsyncOperation:
                            ready = kind == WaitKind.NextFrame && ((AsyncOperation)c.m_WaitTarget).isDone;
                            break;
                        default:
                            ready = c.m_Wait == kind;
                            break;
                    }
                    if (ready)
                    {
                        Advance(c);
                    }
                }
                s_Running.RemoveAll(c => c.m_Finished);
            }
        }

        internal static class InvokeRunner
        {
            sealed class Entry
            {
                public MonoBehaviour owner;
                public string method;
                public double next;
                public float rate;
                public bool cancelled;
            }

            static readonly List<Entry> s_Entries = new List<Entry>();

            internal static void Add(MonoBehaviour owner, string method, float time, float rate)
            {
                s_Entries.Add(new Entry { owner = owner, method = method, next = Time.s_Time + time, rate = rate });
            }

            internal static void Cancel(MonoBehaviour owner, string method)
            {
                foreach (Entry e in s_Entries)
                {
                    if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method))
                    {
                        e.cancelled = true;
                    }
                }
            }

            internal static bool IsInvoking(MonoBehaviour owner, string method)
            {
                foreach (Entry e in s_Entries)
                {
                    if (!e.cancelled && ReferenceEquals(e.owner, owner) && e.method == method)
                    {
                        return true;
                    }
                }
                return false;
            }

            internal static void Run()
            {
                foreach (Entry e in s_Entries.ToArray())
                {
                    if (e.cancelled)
                    {
                        continue;
                    }
                    if (!e.owner.IsAlive)
                    {
                        e.cancelled = true;
                        continue;
                    }
                    if (Time.s_Time < e.next)
                    {
                        continue;
                    }
                    if (e.rate < 0f)
                    {
                        e.cancelled = true;
                    }
                    else
                    {
                        e.next = Math.Max(e.next + e.rate, Time.s_Time);
                    }
                    MethodInfo method = Messages.Find(e.owner.GetType(), e.method, 0);
                    if (method == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                        continue;
                    }
                    Messages.Invoke(method, e.owner, null);
                }
                s_Entries.RemoveAll(e => e.cancelled);
            }

            internal static void Clear()
            {
                s_Entries.Clear();
            }
        }
    }

    /// <summary>
    /// The object a native plugin calls back into, under the name the plugin gives it: what is
    /// posted runs in a later frame's Update; a callback that throws is logged and the others
    /// still run.
    /// </summary>
    internal sealed class PluginCallbacks : MonoBehaviour
    {
        static readonly Dictionary<string, PluginCallbacks> s_Objects = new Dictionary<string, PluginCallbacks>();

        readonly List<KeyValuePair<int, Action>> m_Queue = new List<KeyValuePair<int, Action>>();

        internal static void Post(string objectName, Action action)
        {
            PluginCallbacks target;
            if (!s_Objects.TryGetValue(objectName, out target) || target == null)
            {
                var go = new GameObject(objectName);
                DontDestroyOnLoad(go);
                s_Objects[objectName] = target = go.AddComponent<PluginCallbacks>();
            }
            target.m_Queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        void Update()
        {
            List<KeyValuePair<int, Action>> due = m_Queue.FindAll(a => a.Key < Time.frameCount);
            m_Queue.RemoveAll(a => a.Key < Time.frameCount);
            foreach (KeyValuePair<int, Action> a in due)
            {
                try
                {
                    a.Value();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
