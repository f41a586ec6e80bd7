// Stand-in for UnityEngine (not Unity's code): ParticleSystem keeping its play state and settings (no particles are simulated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        static readonly List<ParticleSystem> all = new List<ParticleSystem>();

        // playOnAwake: a system whose object becomes active starts at the next frame start; one whose object goes
        // inactive stops, as in Unity.
        static ParticleSystem()
        {
            FrameLoop.FrameStarted += () =>
            {
                all.RemoveAll(p => p.destroyed);
                foreach (ParticleSystem p in all.ToArray())
                {
                    bool active = p.gameObject != null && p.gameObject.activeInHierarchy;
                    if (active && !p.wasActive && p.playOnAwake && !p.playing) p.Play(false);
                    if (!active && p.wasActive) p.Stop(false);
                    p.wasActive = active;
                }
            };
        }
        public ParticleSystem() { all.Add(this); }

        [NonSerialized] bool wasActive, playing;
        [NonSerialized] float startTime;

        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;

        // A non-looping system plays for its duration plus the lifetime of its last particles.
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && Time.time - startTime >= duration + startLifetime) playing = false;
                return playing;
            }
        }

        IEnumerable<ParticleSystem> Targets(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Targets(withChildren))
            {
                if (!p.isPlaying) { p.playing = true; p.startTime = Time.time; }
                if (p.gameObject.activeInHierarchy) p.wasActive = true;
            }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) p.playing = false; }
    }
}
