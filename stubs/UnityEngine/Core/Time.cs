// Stand-in for Unity's UnityEngine.Time: the game clock advanced by EngineLoop.Step. time/deltaTime are scaled by
// timeScale; unscaled* and realtimeSinceStartup follow the frames' real lengths (the game's clock, not the PC's).
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_Realtime;
        private static float s_DeltaTime;
        private static float s_UnscaledDeltaTime;
        private static float s_TimeScale = 1f;
        private static int s_FrameCount;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float realtimeSinceStartup { get { return (float)s_Realtime; } }
        public static int frameCount { get { return s_FrameCount; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        /// <summary>Starts a new frame lasting dt seconds of real time.</summary>
        internal static void Advance(float dt)
        {
            if (dt < 0f)
            {
                dt = 0f;
            }
            s_FrameCount++;
            s_UnscaledDeltaTime = dt;
            s_DeltaTime = dt * s_TimeScale;
            s_Time += s_DeltaTime;
            s_UnscaledTime += dt;
            s_Realtime += dt;
        }
    }
}
