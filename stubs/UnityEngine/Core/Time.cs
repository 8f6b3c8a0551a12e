// Stand-in for UnityEngine.Time: a virtual clock moved only by the frame loop (StandIn.Engine.Step), never the wall clock.
// The clock is kept in double (d_*) so that many small frames add up exactly; the float s_* fields are its views.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime, s_Realtime, s_SmoothDeltaTime, s_FixedTime;
        internal static double d_Time, d_UnscaledTime, d_FixedTime;
        internal static float s_TimeScale = 1f;
        internal static float s_FixedDeltaTime = 0.02f;
        internal static int s_FrameCount;
        internal static bool s_InFixedTimeStep;

        public static float time => s_InFixedTimeStep ? s_FixedTime : s_Time;
        public static float deltaTime => s_InFixedTimeStep ? s_FixedDeltaTime : s_DeltaTime;
        public static float unscaledTime => s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        /// <summary>
        /// This only returns a stored field and reads no clock, unlike Unity, where
        /// realtimeSinceStartup follows real elapsed time even while timeScale is zero.
        /// </summary>
        public static float realtimeSinceStartup => s_Realtime;
        public static float smoothDeltaTime => s_SmoothDeltaTime;
        public static float fixedTime => s_FixedTime;
        public static float fixedUnscaledDeltaTime => s_TimeScale > 0f ? s_FixedDeltaTime / s_TimeScale : 0f;
        public static float fixedDeltaTime { get => s_FixedDeltaTime; set => s_FixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
        public static int frameCount => s_FrameCount;
        public static bool inFixedTimeStep => s_InFixedTimeStep;
        public static float timeScale
        {
            get => s_TimeScale;
            set
            {
                if (value < 0f) { Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); return; }
                s_TimeScale = value;
            }
        }

        internal static void ResetClock()
        {
            s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = s_Realtime = s_SmoothDeltaTime = s_FixedTime = 0f;
            d_Time = d_UnscaledTime = d_FixedTime = 0.0;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_FrameCount = 0;
            s_InFixedTimeStep = false;
        }
    }
}
