using System;
using System.Collections;
using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// Calls an action once after a delay in game seconds. The wait runs on the hidden action
    /// delegate object, so it outlives the scene. With a bindTarget the call is skipped when that
    /// object has been destroyed by then.
    /// </summary>
    public static class InvokeS
    {
        public static void Run(Action action, float delay, GameObject bindTarget = null)
        {
            ActionS.GetActionDelegate().StartCoroutine(RunLater(action, delay, bindTarget != null, bindTarget));
        }

        static IEnumerator RunLater(Action action, float delay, bool isBound, GameObject bindTarget)
        {
            yield return new WaitForSeconds(delay);
            if (isBound && bindTarget == null)
            {
                yield break;
            }
            action();
        }
    }
}
