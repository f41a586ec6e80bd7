// Stand-in for UnityEngine (not Unity's code): Time, advanced by FrameLoop.
namespace UnityEngine
{
    public static class Time
    {
        internal static float _time, _deltaTime, _unscaledTime, _unscaledDeltaTime, _fixedTime, _realtime;
        internal static bool inFixedStep;
        internal static int _frameCount;
        static float _timeScale = 1f;

        public static float time { get { return inFixedStep ? _fixedTime : _time; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : _deltaTime; } }
        public static float unscaledTime { get { return _unscaledTime; } }
        public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float realtimeSinceStartup { get { return _realtime; } }
        public static int frameCount { get { return _frameCount; } }
        /// <summary>
        /// Negative values silently become 0 and large ones pass; Unity reports an error outside 0
        /// to 100.
        /// </summary>
        public static float timeScale { get { return _timeScale; } set { _timeScale = Mathf.Max(0f, value); } }
    }
}
