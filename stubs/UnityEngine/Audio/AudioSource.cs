// Stand-in for UnityEngine (not Unity's code): AudioSource keeping its clip, settings and play state on the audio clock (AudioSettings.dspTime).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> all = new List<AudioSource>();

        // playOnAwake: a source that becomes active and enabled starts playing at the next frame start; one that
        // becomes inactive or disabled stops, as in Unity.
        static AudioSource()
        {
            FrameLoop.FrameStarted += () =>
            {
                all.RemoveAll(s => s.destroyed);
                foreach (AudioSource s in all.ToArray())
                {
                    bool active = s.isActiveAndEnabled;
                    if (active && !s.wasActive && s.playOnAwake && !s.playing) s.Play();
                    if (!active && s.wasActive) s.Stop();
                    s.wasActive = active;
                }
            };
        }
        public AudioSource() { all.Add(this); }

        [NonSerialized] bool wasActive, playing;
        [NonSerialized] double startDsp, endDsp;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        // Playing from Play (or the scheduled start) until Stop, the scheduled end, or the end of a non-looping clip.
        public bool isPlaying
        {
            get
            {
                if (playing)
                {
                    double now = AudioSettings.dspTime;
                    float len = clip != null ? clip.length : 0f;
                    if (now >= endDsp || (!loop && len > 0f && now - startDsp >= len)) playing = false;
                }
                return playing && isActiveAndEnabled;
            }
        }

        public void Play() { PlayScheduled(AudioSettings.dspTime); }
        public void PlayScheduled(double time)
        {
            // Without a clip nothing plays.
            if (clip == null) { playing = false; return; }
            playing = true;
            startDsp = time; endDsp = double.PositiveInfinity;
            if (isActiveAndEnabled) wasActive = true;
        }
        public void SetScheduledEndTime(double time) { if (playing) endDsp = time; }
        public void Stop() { playing = false; }
    }
}
