// Stand-in for SocialWorker (SWorker): posts to LINE and Instagram report success; nothing is sent.
using System;
using UnityEngine;

namespace SWorker
{
    public static class SocialWorker
    {
        public static void PostLine(string message, string imagePath, Action<SocialWorkerResult> onResult)
        {
            Debug.Log("SocialWorker.PostLine: '" + message + "' with " + imagePath + " - nothing sent");
            if (onResult != null)
            {
                // Calls onResult before returning; the real plugin answers later, from native
                // code.
                onResult(SocialWorkerResult.Success);
            }
        }

        public static void PostInstagram(string imagePath, Action<SocialWorkerResult> onResult)
        {
            Debug.Log("SocialWorker.PostInstagram: " + imagePath + " - nothing sent");
            if (onResult != null)
            {
                onResult(SocialWorkerResult.Success);
            }
        }
    }
}
