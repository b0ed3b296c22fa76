// Stand-in for UnityEngine's Time (engine not available): advances a fixed 1/60 s per frame so runs are deterministic.
namespace UnityEngine
{
    /// <summary>Frame and game time, advanced by EngineLoop.</summary>
    public static class Time
    {
        internal static double s_Time, s_Unscaled, s_FixedTime, s_LevelLoad;
        internal static bool s_InFixed;
        private static float s_Delta, s_UnscaledDelta, s_TimeScale = 1f, s_FixedDelta = 1f / 60f;
        private static int s_FrameCount;

        internal static void BeginFrame(float unscaledDelta)
        {
            s_FrameCount++;
            s_UnscaledDelta = unscaledDelta;
            s_Delta = unscaledDelta * s_TimeScale;
            s_Time += s_Delta;
            s_Unscaled += unscaledDelta;
        }

        internal static void Reset()
        {
            s_Time = s_Unscaled = s_FixedTime = s_LevelLoad = 0;
            s_Delta = s_UnscaledDelta = 0f;
            s_TimeScale = 1f;
            s_FixedDelta = 1f / 60f;
            s_FrameCount = 0;
            s_InFixed = false;
        }

        internal static void LevelLoaded() { s_LevelLoad = s_Time; }

        public static float deltaTime { get { return s_InFixed ? s_FixedDelta : s_Delta; } }
        public static float fixedDeltaTime { get { return s_FixedDelta; } set { s_FixedDelta = value > 0.0001f ? value : 0.0001f; } }
        public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }
        public static float unscaledTime { get { return (float)s_Unscaled; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
        /// <summary>
        /// Unity reads the real clock here, so the value also moves within a frame; this stub
        /// returns the same frame-summed unscaled time as unscaledTime, which only BeginFrame
        /// advances.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
        public static int frameCount { get { return s_FrameCount; } }
    }
}
