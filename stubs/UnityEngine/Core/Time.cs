// Stand-in for UnityEngine.Time (Unity engine): game time advanced by EngineLoop.Step, 1/30 s a frame
// scaled by timeScale.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 30f;
        static readonly Stopwatch s_clock = Stopwatch.StartNew();
        internal static double s_time;
        static double s_unscaledTime;

        public static float time => (float)s_time;
        public static float unscaledTime => (float)s_unscaledTime;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)s_clock.Elapsed.TotalSeconds;

        internal static void Advance()
        {
            // Each frame counts exactly 1/30 s, however much wall-clock time passed, unlike Unity,
            // which measures deltaTime from the real frame interval.
            unscaledDeltaTime = FrameSeconds;
            deltaTime = FrameSeconds * timeScale;
            s_time += deltaTime;
            s_unscaledTime += unscaledDeltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            s_time = 0;
            s_unscaledTime = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
