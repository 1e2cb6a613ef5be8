// Stand-in for UnityEngine.Time (Unity engine): a fixed 1/60 s frame clock, so runs are repeatable.
namespace UnityEngine
{
    public static class Time
    {
        internal const double Frame = 1.0 / 60.0;
        internal static double timeD, unscaledD, fixedD, deltaD;
        internal static bool inFixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = (float)Frame;
        public static int frameCount { get; private set; }

        public static float deltaTime => inFixedStep ? fixedDeltaTime : (float)deltaD;
        public static float unscaledDeltaTime => frameCount == 0 ? 0f : (float)Frame;
        public static float time => inFixedStep ? (float)fixedD : (float)timeD;
        public static float realtimeSinceStartup => (float)unscaledD;

        internal static void BeginFrame()
        {
            frameCount++;
            deltaD = Frame * timeScale;
            timeD += deltaD;
            unscaledD += Frame;
        }

        internal static bool NextFixedStep()
        {
            double step = fixedDeltaTime == (float)Frame ? Frame : fixedDeltaTime;
            if (step <= 0 || fixedD + step > timeD + 1e-6) return false;
            fixedD += step;
            return true;
        }

        internal static void Reset()
        {
            timeD = unscaledD = fixedD = deltaD = 0;
            inFixedStep = false;
            timeScale = 1f;
            fixedDeltaTime = (float)Frame;
            frameCount = 0;
        }
    }
}
