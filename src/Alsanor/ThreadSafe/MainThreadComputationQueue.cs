using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.ThreadSafe
{
    public class MainThreadComputationQueue : MonoBehaviour
    {
        public static MainThreadComputationQueue Shared;

        /// <summary>
        /// Static, so any thread can queue work before an instance exists.
        /// </summary>
        private static readonly Queue<Action> Inbox = new Queue<Action>();

        public static void Enqueue(Action a)
        {
            lock (Inbox) // not sure if a queue is threadsafe, lets play it save
            {
                Inbox.Enqueue(a);
            }
        }

        public void Start()
        {
            Shared = this;
        }

        public void Update()
        {

            Action[] actions = null;
            lock (Inbox) // not sure if a queue is threadsafe, lets play it save
            {
                if(Inbox.Count > 0)
                {
                    // Draining under the lock and invoking outside it lets actions enqueue more
                    // work, which runs on a later Update.
                    actions = Inbox.ToArray(); // clone the list so we can clear and allow enqueues during a call
                    Inbox.Clear();
                }
            }

            if (actions != null)
            {
                foreach (Action action in actions)
                {
                    // If an action throws, the rest of this batch is lost because the inbox was
                    // already cleared.
                    action.Invoke();
                }
            }
        }
    }
}
