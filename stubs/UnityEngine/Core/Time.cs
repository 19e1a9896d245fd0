// Stand-in for Unity's UnityEngine.Time (engine stand-in; see README).
using UnityStandIn;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_UnscaledTime, s_FixedTime, s_LevelLoadTime;
        internal static float s_DeltaTime, s_UnscaledDeltaTime;
        internal static bool s_InFixedStep;
        static float s_TimeScale = 1f;
        static float s_FixedDeltaTime = 0.02f;

        public static float time => (float)(s_InFixedStep ? s_FixedTime : s_Time);
        public static float deltaTime => s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime;
        public static float unscaledTime => (float)s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float fixedTime => (float)s_FixedTime;
        /// <summary>
        /// Same value as unscaledTime, so it stays the same throughout a frame; Unity's reads the
        /// real clock and keeps advancing during a frame.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_UnscaledTime;
        public static float timeSinceLevelLoad => (float)(s_Time - s_LevelLoadTime);
        public static int frameCount => Engine.Frame;

        public static float fixedDeltaTime
        {
            get => s_FixedDeltaTime;
            set => s_FixedDeltaTime = Mathf.Max(value, 0.0001f);
        }

        public static float timeScale
        {
            get => s_TimeScale;
            set
            {
                if (value < 0f) Debug.LogError("Time.timeScale can't be negative");
                else s_TimeScale = value;
            }
        }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_FixedTime = s_LevelLoadTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_InFixedStep = false;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
        }
    }
}
