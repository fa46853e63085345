// Stand-in for the Unity engine's Time (UnityEngine): the game clock, advanced by the frame loop by a
// fixed step of 0.02 s per frame (scaled by timeScale); realtimeSinceStartup follows the real clock,
// unless RunAhead moves it on as a speed hack would.
namespace UnityEngine
{
    public static class Time
    {
        internal const double Step = 0.02;
        // Waits compare with this much slack, so that 0.1 s is five 0.02 s frames despite rounding.
        internal const double Slack = 1e-5;
        internal static double now;
        private static readonly System.Diagnostics.Stopwatch _realClock = System.Diagnostics.Stopwatch.StartNew();
        private static int _frameCount;
        private static double _ahead;

        public static float time
        {
            get { return (float)now; }
        }

        public static float deltaTime { get; private set; } = (float)Step;

        public static float timeScale { get; set; } = 1f;

        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        public static float realtimeSinceStartup
        {
            get { return (float)(_realClock.Elapsed.TotalSeconds + _ahead); }
        }

        public static int frameCount
        {
            get { return _frameCount; }
        }

        public static void RunAhead(double seconds)
        {
            _ahead += seconds;
        }

        internal static void Advance()
        {
            _frameCount++;
            deltaTime = (float)(Step * timeScale);
            now += Step * timeScale;
        }

        internal static void Reset()
        {
            now = 0;
            _realClock.Restart();
            _ahead = 0;
            _frameCount = 0;
            timeScale = 1f;
            deltaTime = (float)Step;
        }
    }
}
