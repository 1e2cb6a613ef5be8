// Stand-in for UnityEngine.Time (Unity engine): a fixed 1/60 s frame clock, so runs are repeatable.
namespace UnityEngine
{
    public static class Time
    {
        internal const double Frame = 1.0 / 60.0;
        internal static double timeD, fixedD;
        internal static bool inFixedStep;

        public static float fixedDeltaTime => (float)Frame;
        public static int frameCount { get; private set; }

        public static float deltaTime => frameCount == 0 ? 0f : (float)Frame;
        public static float time => inFixedStep ? (float)fixedD : (float)timeD;
        /// <summary>
        /// This follows the simulated frame clock here, whereas in Unity it is real time since
        /// startup.
        /// </summary>
        public static float realtimeSinceStartup => (float)timeD;

        internal static void BeginFrame()
        {
            frameCount++;
            timeD += Frame;
        }

        internal static bool NextFixedStep()
        {
            if (fixedD + Frame > timeD + 1e-6) return false;
            fixedD += Frame;
            return true;
        }

        internal static void Reset()
        {
            timeD = fixedD = 0;
            inFixedStep = false;
            frameCount = 0;
        }
    }
}
