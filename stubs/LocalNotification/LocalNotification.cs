// Stand-in for Stan's Assets local notifications (UnionAssets.FLE.LocalNotification): scheduled notifications are kept in memory and logged; none is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE
{
    public static class LocalNotification
    {
        static readonly Dictionary<int, DateTime> s_Scheduled = new Dictionary<int, DateTime>();

        /// <summary>
        /// A notification with the same id replaces the one scheduled before.
        /// </summary>
        public static void SendNotification(int id, TimeSpan delay, string title, string message, Color color)
        {
            s_Scheduled[id] = DateTime.Now + delay;
            Debug.Log("LocalNotification " + id + ": '" + title + "' - '" + message + "' scheduled for " + s_Scheduled[id].ToString("yyyy-MM-dd HH:mm:ss") + ", not shown");
        }

        public static void CancelNotification(int id)
        {
            if (s_Scheduled.Remove(id))
            {
                Debug.Log("LocalNotification " + id + ": cancelled");
            }
        }
    }
}
