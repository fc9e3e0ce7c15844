/*
 * Raises onFrameUpdate once per Unity frame with Time.deltaTime, and skips the call when no
 * handler is subscribed.
 */
using System;
using Hex4AI;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class TickService : MonoBehaviour, ITickService
    {
        public event Action<float> onFrameUpdate;

        void Update()
        {
            if (onFrameUpdate != null)
            {
                for (int i = 1; i > 0; --i)
                {
                    onFrameUpdate(Time.deltaTime);
                    if(!AIManager.isSpeedUp)
                    {
                        break;
                    }
                }
            }
        }
    }
}
