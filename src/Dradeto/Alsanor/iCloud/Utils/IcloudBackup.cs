/*
 * Exclude accepts a full path and, as written, performs no action.
 */
using UnityEngine;

namespace Dradeto.Alsanor.iCloud.Utils
{
    public static class IcloudBackup
    {
        public static void Exclude(string fullPath)
        {
        }
    }
}
