// Stand-in for the Unity engine's Time: simulated clocks advanced by the Host, one FrameStep per frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_Unscaled;
        static double s_FixedTime;
        static double s_FixedAccumulator;
        static float s_DeltaTime;
        static float s_UnscaledDeltaTime;
        static bool s_InFixedStep;

        public static float time
        {
            get { return s_InFixedStep ? (float)s_FixedTime : (float)s_Time; }
        }

        public static float deltaTime
        {
            get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; }
        }

        public static float unscaledTime
        {
            get { return (float)s_Unscaled; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDeltaTime; }
        }

        /// <summary>
        /// Advances only with simulated frames, unlike Unity, where it follows the real clock even
        /// while the game is paused.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)s_Unscaled; }
        }

        /// <summary>
        /// Reset only by Reset here, not when a scene loads, whereas Unity counts this from the
        /// last level load.
        /// </summary>
        public static float timeSinceLevelLoad
        {
            get { return (float)s_Time; }
        }

        public static float fixedTime
        {
            get { return (float)s_FixedTime; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        internal static void BeginFrame(float step)
        {
            frameCount++;
            s_UnscaledDeltaTime = step;
            s_DeltaTime = step * timeScale;
            s_Unscaled += step;
            s_Time += s_DeltaTime;
            s_FixedAccumulator += s_DeltaTime;
        }

        // True while another fixed step fits into the time this frame advanced.
        internal static bool TakeFixedStep()
        {
            if (s_FixedAccumulator < fixedDeltaTime - 1e-6)
            {
                return false;
            }
            s_FixedAccumulator -= fixedDeltaTime;
            s_FixedTime += fixedDeltaTime;
            s_InFixedStep = true;
            return true;
        }

        internal static void EndFixedSteps()
        {
            s_InFixedStep = false;
        }

        internal static void Reset()
        {
            s_Time = s_Unscaled = s_FixedTime = s_FixedAccumulator = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_InFixedStep = false;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
