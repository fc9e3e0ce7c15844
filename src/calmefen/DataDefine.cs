/*
 * Shared constants and flags: nine normalized pivot points in the 0–1 range, plus static global
 * settings for debug logging and the application's running state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace calmefen
{
    public class Pivot
    {
        /// <summary>
        /// x runs from 0 (left) to 1 (right), y from 0 (bottom) to 1 (top), and z is zero.
        /// </summary>
        public static Vector3 LeftTop = new Vector3(0, 1);
        public static Vector3 MiddleTop = new Vector3(0.5f, 1);
        public static Vector3 RightTop = new Vector3(1, 1);
        public static Vector3 LeftMiddle = new Vector3(0, 0.5f);
        public static Vector3 Middle = new Vector3(0.5f, 0.5f);
        public static Vector3 RightMiddle = new Vector3(1, 0.5f);
        public static Vector3 LeftBottom = new Vector3(0, 0);
        public static Vector3 MiddleBottom = new Vector3(0.5f, 0);
        public static Vector3 RightBottom = new Vector3(1, 0);
    }
}

namespace calmefen.Base
{
    public class GlobalParams
    {
        /// <summary>
        /// Read-only outside this class, so only this class can change the debug flag.
        /// </summary>
        public static bool OpenDebugLog { get { return _openDebugLog; } }
        private static bool _openDebugLog = false;
        public static bool isApplicationRuning = false;
    }
}
