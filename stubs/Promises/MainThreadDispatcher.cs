// Stand-in for the Promises library (Promises): the main-thread runner and the service that brings promise callbacks to it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Promises
{
    /// <summary>
    /// Runs what other threads hand it in its Update on the main thread.
    /// </summary>
    public class MainThreadDispatcher : MonoBehaviour
    {
        static readonly List<Action> s_Queue = new List<Action>();

        internal static MainThreadDispatcher instance { get; private set; }

        /// <summary>
        /// Call from the main thread before anything is dispatched; creates the runner object once.
        /// </summary>
        public static void Init()
        {
            if (instance == null)
            {
                var go = new GameObject("MainThreadDispatcher");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<MainThreadDispatcher>();
            }
        }

        internal static void Dispatch(Action action)
        {
            lock (s_Queue)
            {
                s_Queue.Add(action);
            }
        }

        void Update()
        {
            Action[] due;
            lock (s_Queue)
            {
                due = s_Queue.ToArray();
                s_Queue.Clear();
            }
            foreach (Action action in due)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public static class PromiseService
    {
        /// <summary>
        /// The given callbacks run on the main thread, in the dispatcher's next Update after the
        /// promise settles or progresses.
        /// </summary>
        public static void AddPromise<T>(Promise<T> promise, Promise<T>.Fulfilled onFulfilled, Promise<T>.Failed onFailed, Promise<T>.Progressed onProgressed)
        {
            MainThreadDispatcher.Init();
            if (onProgressed != null)
            {
                promise.OnProgressed += progress => MainThreadDispatcher.Dispatch(() => onProgressed(progress));
            }
            if (onFulfilled != null)
            {
                promise.OnFulfilled += result => MainThreadDispatcher.Dispatch(() => onFulfilled(result));
            }
            if (onFailed != null)
            {
                promise.OnFailed += error => MainThreadDispatcher.Dispatch(() => onFailed(error));
            }
        }
    }
}
