// Stand-in for UnityEngine (Unity is not rebuilt): Time, moved by PlayerLoopHost's frames.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch s_realtime = Stopwatch.StartNew();
        private static float s_timeScale = 1f;

        // Kept in double so that many small steps add up exactly enough for WaitForSeconds/Invoke.
        internal static double s_time;
        internal static double s_unscaledTime;

        public static float time => (float)s_time;
        public static float deltaTime { get; private set; }
        public static float unscaledTime => (float)s_unscaledTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime => deltaTime;
        public static float timeSinceLevelLoad => (float)s_time;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        /// <summary>Real (wall-clock) seconds since the process started, as in Unity.</summary>
        public static float realtimeSinceStartup => (float)s_realtime.Elapsed.TotalSeconds;

        public static float timeScale
        {
            get => s_timeScale;
            set => s_timeScale = value < 0f ? 0f : value;
        }

        internal static void BeginFrame(float unscaledDelta)
        {
            unscaledDeltaTime = unscaledDelta;
            s_unscaledTime += unscaledDelta;
            deltaTime = unscaledDelta * s_timeScale;
            s_time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            s_time = 0;
            s_unscaledTime = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            s_timeScale = 1f;
        }
    }
}
