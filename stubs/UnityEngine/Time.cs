// Stand-in for the Unity engine's Time (UnityEngine): frame time advanced by the host's Host.Step.
namespace UnityEngine
{
    public static class Time
    {
        static float s_Time;
        static float s_DeltaTime;
        static float s_UnscaledDeltaTime;
        static float s_RealTime;
        static int s_FrameCount;
        static float s_TimeScale = 1.0f;
        internal static bool s_InFixedUpdate;

        /// <summary>Scaled seconds since the start (the sum of the frames' scaled delta times).</summary>
        public static float time { get { return s_Time; } }

        /// <summary>Scaled seconds of this frame (fixedDeltaTime inside FixedUpdate).</summary>
        public static float deltaTime { get { return s_InFixedUpdate ? fixedDeltaTime : s_DeltaTime; } }

        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }

        public static float fixedDeltaTime = 0.02f;

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0.0f ? 0.0f : value; }
        }

        /// <summary>Unscaled seconds since the start: the host's frames' delta times, timeScale aside.</summary>
        public static float realtimeSinceStartup { get { return s_RealTime; } }

        public static int frameCount { get { return s_FrameCount; } }

        internal static void BeginFrame(float unscaledDelta)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = unscaledDelta;
            s_DeltaTime = unscaledDelta * s_TimeScale;
            s_Time += s_DeltaTime;
            s_RealTime += unscaledDelta;
        }

        internal static void Reset()
        {
            s_Time = 0.0f;
            s_DeltaTime = 0.0f;
            s_UnscaledDeltaTime = 0.0f;
            s_RealTime = 0.0f;
            s_FrameCount = 0;
            s_TimeScale = 1.0f;
            fixedDeltaTime = 0.02f;
        }
    }
}
