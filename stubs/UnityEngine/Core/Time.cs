// Stand-in for UnityEngine (CoreModule): Time, simulated and advanced by the host's frame step.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_FixedTime;
        internal static float s_DeltaTime;
        internal static float s_TimeScale = 1f;
        internal static float s_FixedDeltaTime = 0.02f;
        internal static int s_FrameCount;

        public static float time
        {
            get { return (float)s_Time; }
        }

        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        public static float unscaledTime
        {
            get { return (float)s_UnscaledTime; }
        }

        /// <summary>
        /// This reads the unscaled time summed at each BeginFrame, so it stays the same within a
        /// frame, unlike Unity, which reads the real clock on every call.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)s_UnscaledTime; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        internal static void BeginFrame(float unscaledDeltaTime)
        {
            s_FrameCount++;
            s_DeltaTime = unscaledDeltaTime * s_TimeScale;
            s_Time += s_DeltaTime;
            s_UnscaledTime += unscaledDeltaTime;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_FixedTime = 0;
            s_DeltaTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_FrameCount = 0;
        }
    }
}
