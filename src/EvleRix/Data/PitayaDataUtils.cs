/*
 * Collects device and app details from Unity's SystemInfo, Screen and Application, putting
 * "unknow" or "1.0.0" in place of empty values. Memory size, country code and the fallback device
 * ID come from a Java Device class called through AndroidJavaClass. The country code and device ID
 * calls pass it the current Unity activity. Device IDs fall back from Unity's identifier to that
 * plugin and then to a GUID persisted in PlayerPrefs. It also makes short random check strings cut
 * from a GUID.
 */
using System;
using UnityEngine;
namespace EvleRix.Data
{
    public class PitayaDataUtils
    {
        /// <summary>
        /// Returns the first 1 to 10 characters of a new GUID string, with the length drawn at
        /// random. A GUID string has 36 characters, so the substring branch is always the one
        /// taken.
        /// </summary>
        public static string GenerateCheckCodeStr(int strLength)
        {
            var guid = Guid.NewGuid();
            System.Random ran = new System.Random();
            string checkCode = guid.ToString();
            int codeLength = ran.Next(1, 11);

            if (checkCode.Length > codeLength)
            {
                return checkCode.Substring(0, codeLength);
            }

            return checkCode;
        }

        /// <summary>
        /// Falls back in order: Unity's deviceUniqueIdentifier, then the plugin's combined ID, then
        /// an ID kept in PlayerPrefs under DeviceID, created as a new GUID the first time. Only a
        /// null plugin result reaches PlayerPrefs; an empty string is returned as is.
        /// </summary>
        public static string GetDeviceID()
        {           
            string deviceId = null;
            if (string.IsNullOrEmpty(SystemInfo.deviceUniqueIdentifier))
            {
                deviceId = GetCombineDeviceID();
                if(deviceId == null)
                {
                    deviceId = PlayerPrefs.GetString("DeviceID");
                    if(string.IsNullOrEmpty(deviceId))
                    {
                        deviceId = System.Guid.NewGuid().ToString();
                        PlayerPrefs.SetString("DeviceID", deviceId);
                    }
                    
                }
            }
            else
            {
                deviceId = SystemInfo.deviceUniqueIdentifier;
            }
            return deviceId;
        }

        public static string GetDeviceModel()
        {
            return string.IsNullOrEmpty(SystemInfo.deviceModel) ? "unknow" : SystemInfo.deviceModel;
        }

        public static string GetOpreatingSystem()
        {
            return string.IsNullOrEmpty(SystemInfo.operatingSystem) ? "unknow" : SystemInfo.operatingSystem;
        }

        public static string GetResolution()
        {
            // Example: a 1080 by 1920 screen gives 1080x1920.
            return string.Format("{0}x{1}", Screen.width, Screen.height);
        }

        public static string GetMemorySize()
        {
            return GetAndroidMemorySize();
        }

        public static string GetVersion()
        {
            return string.IsNullOrEmpty(Application.version) ? "1.0.0": Application.version;
        }

        public static string GetCpuName()
        {
            return string.IsNullOrEmpty(SystemInfo.processorType) ? "unknow" : SystemInfo.processorType;
        }

        public static string GetCountryCode()
        {
            string countryCode = "unknow";
        
                countryCode = GetAndroidCountryCode();

            
            return string.IsNullOrEmpty(countryCode) ? "unknow" : countryCode;
        }

        #region Windows Platform
        private static string GetPcCountryCode()
        {
            return "unknow";
        }

        private static string GetPCMemorySize()
        {
            // graphicsMemorySize is in megabytes and is divided by 100 in integer arithmetic; for
            // example, 4096 gives 40GB.
            return string.Format("{0}GB", SystemInfo.graphicsMemorySize / 100);
        }
        #endregion

        #region WEBGL Platform

        /// <summary>
        /// Joins the seconds since 1970 as text, fraction included, with a GUID prefix of random
        /// length. Example: a 17-character seconds string gives Next an exclusive upper bound of
        /// 47, and the prefix is capped at the GUID's 36 characters, so it is 0 to 36 long.
        /// </summary>
        private static string GenerateWebglDeviceID()
        {
            string deviceId = null;
            var uuid = System.Guid.NewGuid().ToString();
            TimeSpan ts = System.DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            string strSeconds = ts.TotalSeconds.ToString();
            System.Random ran = new System.Random();
            int DeviceIdlength = ran.Next(0, 64 - strSeconds.Length);
            int uuidLength = uuid.Length > DeviceIdlength ? DeviceIdlength : uuid.Length;

            if (strSeconds.Length >= 64)
            {
                deviceId = strSeconds;
            }
            else
            {
                deviceId = string.Format("{0}{1}", strSeconds, uuid.Substring(0, uuidLength));
            }

            return deviceId;
        }

        #endregion

        #region Android Platform

        private static string GetAndroidMemorySize()
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.evlerix.mxl.deviceinfo.Device");
            long memory = jc.CallStatic<long>("GetMemorySize");
            // Each division is on long values and truncates before CeilToInt sees the result.
            // Example: 6,000,000,000 becomes 5859375, then 5722, then 5, giving 5GB.
            return string.Format("{0}GB", Mathf.CeilToInt(memory / 1024 / 1024 / 1000));
        }

        /// <summary>
        /// Passes Unity's current activity to the plugin's static GetCountryCode and returns its
        /// string unchanged.
        /// </summary>
        private static string GetAndroidCountryCode()
        {
            AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                   .GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass jc = new AndroidJavaClass("com.evlerix.mxl.deviceinfo.Device");
            string countryCode = jc.CallStatic<string>("GetCountryCode", currentActivity);
            return countryCode;
        }

        private static string GetCombineDeviceID()
        {
            AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                   .GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass jc = new AndroidJavaClass("com.evlerix.mxl.deviceinfo.Device");
            string deviceId = jc.CallStatic<string>("GetCombineDeviceId", currentActivity);
            return deviceId;
        }


        #endregion
    }
}
