// Stand-in for the Unity engine (UnityEngine): Time, the simulated clock of the frame loop (each frame is
// 0.02 s of unscaled time). Not Unity's code.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameLength = 0.02f;

        // Kept as doubles so that long runs do not drift.
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_FixedAccumulator;
        internal static float s_DeltaTime;

        private static float s_TimeScale = 1f;

        public static float deltaTime
        {
            get { return s_DeltaTime; }
            internal set { s_DeltaTime = value; }
        }

        public static float unscaledDeltaTime { get; private set; }

        public static float time
        {
            get { return (float)s_Time; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = FrameLength;
            s_DeltaTime = FrameLength * s_TimeScale;
            s_UnscaledTime += FrameLength;
            s_Time += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_FixedAccumulator = 0;
            s_DeltaTime = 0f;
            s_TimeScale = 1f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
