using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

namespace SmartBeat
{
    public class SmartBeatIOSBinding
    {
#if UNITY_IOS && !UNITY_EDITOR
        //ios
        [DllImport("__Internal")]
        private static extern IntPtr NativePrefix();

        public static IntPtr GetNativePrefix()
        {
            return NativePrefix();
        }

        // static
        [DllImport("__Internal")]
        private static extern void RegisterAttr (string key, string jsonString);

        public static void RegisterAttribute(string key, string jsonString)
        {
            RegisterAttr(key, jsonString);
        }

        [DllImport("__Internal")]
        private static extern void RegisterExtraAttr(string key, string value);

        public static void RegisterExtraAttribute(string key, string value)
        {
            RegisterExtraAttr(key, value);
        }

        // RecordEvent
        [DllImport("__Internal")]
        private static extern void RecordEventWithExtra(
            string name, 
            long duration, 
            int type, 
            bool jank, 
            long os, 
            bool oom, 
            bool reserve, 
            bool forground, 
            string extra_json);

        public static void RecordEvent(string name, long duration, int type, bool jank, long os, bool oom, bool reserve, bool forground, string extra_json)
        {
            RecordEventWithExtra(name, duration, type, jank, os, oom, reserve, forground, extra_json);
        }

        [DllImport("__Internal", EntryPoint = "RecordError")]
        private static extern void NativeRecordError(
            string error_id,
            string cat,
            string type,
            bool is_unity_3d,
            string stacktrace,
            string call_stack,
            string link,
            string message);

        public static void RecordError(string error_id, string cat, string type, bool is_unity_3d, string stacktrace, string call_stack, string link, string message)
        {
            NativeRecordError(error_id, cat, type, is_unity_3d, stacktrace, call_stack, link, message);
        }

        //初始化
        [DllImport("__Internal")]
        private static extern void Initialize();

        public static void SmartBeat_Initalize()
        {
            Initialize();
        }

        //Debug控制
        [DllImport("__Internal")]
        private static extern void EnableDebugLog(bool enableDebug);

        public static void SmartBeat_EnableDebugLog(bool debug)
        {
            EnableDebugLog(debug);
        }
#endif
    }
}
