using System;
using System.Collections;
using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// Polls a condition once per frame and calls the callback the first frame it holds (the same
    /// frame if it already holds). With a bindTarget the wait ends silently when that object is
    /// destroyed.
    /// </summary>
    public static class WaitFor
    {
        public delegate bool EndCallBackIn();

        public static void Run(EndCallBackIn condition, Action callback, GameObject bindTarget = null)
        {
            ActionS.GetActionDelegate().StartCoroutine(Wait(condition, callback, bindTarget != null, bindTarget));
        }

        static IEnumerator Wait(EndCallBackIn condition, Action callback, bool isBound, GameObject bindTarget)
        {
            while (!condition())
            {
                yield return null;
                if (isBound && bindTarget == null)
                {
                    yield break;
                }
            }
            callback();
        }
    }
}
