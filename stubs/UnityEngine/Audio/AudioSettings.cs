// Stand-in for UnityEngine (not Unity's code): AudioSettings.dspTime, the audio clock (follows unscaled frame time).
namespace UnityEngine
{
    public static class AudioSettings
    {
        public static double dspTime { get { return Time.unscaledTime; } }
    }
}
