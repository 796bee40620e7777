// Stand-in for Unity's UnityEngine.Time: the clock of the player loop. UnityPlayer.Frame() advances it by a
// fixed frame delta (scaled by timeScale); inside FixedUpdate, time/deltaTime report the fixed step.
// realtimeSinceStartup is the loop's unscaled clock, so runs are reproducible.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_FixedTime;
        internal static double s_LevelLoadTime;
        internal static float s_DeltaTime = 1f / 60f;
        internal static float s_UnscaledDeltaTime = 1f / 60f;
        internal static float s_FixedDeltaTime = 0.02f;
        internal static float s_TimeScale = 1f;
        internal static float s_MaximumDeltaTime = 1f / 3f;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_FixedTime = s_LevelLoadTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = UnityPlayer.FrameDeltaTime;
            s_FixedDeltaTime = 0.02f;
            s_TimeScale = 1f;
            s_MaximumDeltaTime = 1f / 3f;
            s_FrameCount = 0;
            s_InFixedStep = false;
        }

        /// <summary>Starts a frame: unscaled delta given by the player, scaled and capped like Unity.</summary>
        internal static void Advance(float unscaledDelta)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = unscaledDelta;
            s_DeltaTime = System.Math.Min(unscaledDelta * s_TimeScale, s_MaximumDeltaTime);
            s_UnscaledTime += unscaledDelta;
            s_Time += s_DeltaTime;
        }

        /// <summary>Scaled time as a double, for waits and timers.</summary>
        internal static double Now => s_InFixedStep ? s_FixedTime : s_Time;

        public static float time => (float)Now;
        public static float deltaTime => s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime;
        public static float unscaledTime => (float)s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float smoothDeltaTime => s_DeltaTime;
        public static float fixedTime => (float)s_FixedTime;
        public static float fixedUnscaledTime => s_TimeScale > 0f ? (float)(s_FixedTime / s_TimeScale) : (float)s_FixedTime;

        public static float fixedDeltaTime
        {
            get => s_FixedDeltaTime;
            set => s_FixedDeltaTime = System.Math.Max(value, 0.0001f);
        }

        public static float maximumDeltaTime
        {
            get => s_MaximumDeltaTime;
            set => s_MaximumDeltaTime = value;
        }

        public static float timeScale
        {
            get => s_TimeScale;
            set => s_TimeScale = System.Math.Max(0f, value);
        }

        public static int frameCount => s_FrameCount;
        public static float realtimeSinceStartup => (float)s_UnscaledTime;
        public static float timeSinceLevelLoad => (float)(s_Time - s_LevelLoadTime);
    }
}
