// Stand-in for UnityEngine (not Unity's code): AudioClip, a named sound of a given length (no sample data).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int _samples, _frequency;

        AudioClip() { }

        public float length { get { return _frequency > 0 ? (float)_samples / _frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, _samples = lengthSamples, _frequency = frequency };
        }
    }
}
