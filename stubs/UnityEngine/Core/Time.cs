// Stand-in for Unity's Time: simulated frames of 0.02 s of real time, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 0.02f;
        internal static double _time;
        internal static double _fixedTime;
        internal static double _realtime;
        internal static float _deltaTime;
        internal static bool _inFixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        public static float time { get { return (float)(_inFixedStep ? _fixedTime : _time); } }
        public static float unscaledTime { get { return (float)_realtime; } }
        /// <summary>
        /// This is the simulated real time, the same value as unscaledTime; Unity reads it from a
        /// clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)_realtime; } }
        public static float deltaTime { get { return _inFixedStep ? fixedDeltaTime : _deltaTime; } }

        internal static void Reset()
        {
            _time = _fixedTime = _realtime = 0;
            _deltaTime = 0f;
            _inFixedStep = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
