// Stand-in for UnityEngine (CoreModule): Application, Screen, SystemInfo and Input of a desktop player.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        internal static int s_TargetFrameRate = -1;

        public static string persistentDataPath
        {
            get
            {
                string path = Engine.persistentDataPath;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath
        {
            get { return Engine.dataPath; }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static int targetFrameRate
        {
            get { return s_TargetFrameRate; }
            set { s_TargetFrameRate = value; }
        }

        public static string version
        {
            get { return Engine.version; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return Engine.systemLanguage; }
        }

        public static NetworkReachability internetReachability
        {
            get { return Engine.internetReachability; }
        }

        public static void Quit()
        {
            Engine.quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Only logs the URL; Unity opens it with the system's handler.
            Debug.Log("Application.OpenURL: " + url);
        }

        [Obsolete("Application.CaptureScreenshot is obsolete. Use ScreenCapture.CaptureScreenshot instead.")]
        public static void CaptureScreenshot(string filename)
        {
            Debug.Log("Application.CaptureScreenshot: " + filename);
        }

        [Obsolete("Use SceneManager.LoadSceneAsync")]
        public static void LoadLevelAdditive(string name)
        {
            Engine.QueueSceneLoad(name, LoadSceneMode.Additive, null);
        }
    }

    public static class Screen
    {
        internal static ScreenOrientation s_Orientation = ScreenOrientation.Portrait;

        public static int width
        {
            // Fixed at 750 by 1334 whatever the window; Unity reports the real screen size.
            get { return 750; }
        }

        public static int height
        {
            get { return 1334; }
        }

        public static ScreenOrientation orientation
        {
            get { return s_Orientation; }
            set { s_Orientation = value; }
        }

        public static bool autorotateToPortrait { get; set; }

        public static bool autorotateToPortraitUpsideDown { get; set; }

        public static bool autorotateToLandscapeLeft { get; set; }

        public static bool autorotateToLandscapeRight { get; set; }
    }

    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        public static string deviceModel
        {
            get { return "PC"; }
        }

        public static DeviceType deviceType
        {
            get { return DeviceType.Desktop; }
        }

        public static string deviceUniqueIdentifier
        {
            get
            {
                // Derived from the machine name alone, so machines with the same name share the
                // id; Unity's desktop player derives it from the hardware.
                byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static string processorType
        {
            get { return RuntimeInformation.ProcessArchitecture.ToString(); }
        }

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        public static int processorFrequency
        {
            get { return 2400; }
        }

        public static int systemMemorySize
        {
            // The memory the .NET GC may use, which a container limit can set below the machine's
            // RAM; Unity reports the physical RAM.
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static int graphicsMemorySize
        {
            get { return 1024; }
        }

        public static float batteryLevel
        {
            get { return -1f; }
        }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        /// <summary>
        /// No device is read: every key and button query gives false and the mouse stays at zero,
        /// unlike Unity.
        /// </summary>
        public static bool GetKey(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }
    }
}
