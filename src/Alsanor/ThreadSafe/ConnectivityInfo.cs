/*
 * Value type pairing a connectivity flag with the time it was recorded; the constructor takes the
 * flag first, then the time.
 */
using System;
using UnityEngine;

namespace Alsanor.ThreadSafe
{
    public struct ConnectivityInfo {
        public DateTime CreationUtcDateTime;
        public bool HasConnectivity;

        public ConnectivityInfo (bool HasConnectivity, DateTime CreationUtcDateTime) {
            this.HasConnectivity = HasConnectivity;
            this.CreationUtcDateTime = CreationUtcDateTime;
        }
    }
}
