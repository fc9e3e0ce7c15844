/*
 * Holds a static verbose-logging switch for purchasing. Setting it pushes the new value into a
 * static flag of the Android native helper class, but only when the value actually changes.
 */
using UnityEngine;
using Alsanor.Services.InAppPurchase.Stores;

namespace Alsanor.Services.InAppPurchase
{
    /// <summary>
    /// Purchasing logging utility static class.
    /// </summary>
    public static class AlsanorPurchasingLoggingUtil
    {
        private static bool __verboseLogging = false;
        public static bool VerboseLogging {
            get
            {
                return __verboseLogging; 
            }
            set { 
                // This must run before the field is assigned, because SetVerboseLogging compares
                // the new value with the old one.
                SetVerboseLogging(value);
                __verboseLogging = value; 
            }
        }
        
        private static void SetVerboseLogging(bool verbose)
        {
            if (__verboseLogging != verbose) 
            {
                SetAndroidVerboseLogging(verbose);
            }
        }
        
        #region Android static bool
        /// <summary>
        /// Writes the static ForceInfoLog field of the native Java helper class through the Android
        /// JNI bridge.
        /// </summary>
        private static void SetAndroidVerboseLogging(bool value)
		{
            AndroidJavaClass iabPackageClass = new AndroidJavaClass("com.alsanor.androidstore.utils.IabHelper");
            
            iabPackageClass.SetStatic<bool>("ForceInfoLog", value);
		}
        #endregion
    }
}
