// Stand-in for UnityEngine (not Unity's code): Animator keeping parameters, layer weights and the current/next state of each layer.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Tracks a current state and an optional next state per layer, with no controller or clips, so
    /// any state hash can be played. Elapsed time is brought up to date on each call and at frame
    /// start. A cross-fade swaps in the next state once its duration has run out, with no blending
    /// between the two.
    /// </summary>
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();
        static readonly List<Animator> all = new List<Animator>();

        // Each frame start brings every animator's clock up to date, so time spent disabled or inactive is not counted.
        static Animator()
        {
            FrameLoop.FrameStarted += () =>
            {
                all.RemoveAll(a => a.destroyed);
                foreach (Animator a in all.ToArray()) a.Advance();
            };
        }
        public Animator() { all.Add(this); }

        // Every state lasts one second, so its elapsed time is its normalized time.
        class State { public int full, shortHash; public float elapsed; }
        class Layer { public string name; public float weight; public State current, next; public float transitionLeft; }

        // Runtime state: it starts afresh in a copy made by Instantiate, as in Unity.
        [System.NonSerialized] Dictionary<int, float> floats = new Dictionary<int, float>();
        [System.NonSerialized] List<Layer> layers = new List<Layer>();
        [System.NonSerialized] float lastTime = float.NaN;
        [System.NonSerialized] float _speed = 1f;

        /// <summary>
        /// This has no effect here: nothing moves the object, unlike Unity's root motion.
        /// </summary>
        public bool applyRootMotion;
        public float speed { get { Advance(); return _speed; } set { Advance(); _speed = value; } }

        // Unity hashes with its own function; any stable hash of the name serves here (FNV-1a).
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) { h ^= c; h *= 16777619; }
                int hash = (int)h;
                lock (hashNames) hashNames[hash] = name;
                return hash;
            }
        }

        Layer GetLayer(int index)
        {
            // A negative layer means layer 0 here, while Unity's -1 searches for the first layer
            // holding the state.
            if (index < 0) index = 0;
            while (layers.Count <= index)
                layers.Add(new Layer { name = layers.Count == 0 ? "Base" : "Layer " + layers.Count, weight = layers.Count == 0 ? 1f : 0f });
            return layers[index];
        }

        // Animator time advances with scaled time while the animator is active and enabled.
        void Advance()
        {
            float now = Time.time;
            float dt = float.IsNaN(lastTime) || !isActiveAndEnabled || now < lastTime ? 0f : (now - lastTime) * _speed;
            lastTime = now;
            if (dt == 0f) return;
            foreach (Layer l in layers)
            {
                if (l.current != null) l.current.elapsed += dt;
                if (l.next == null) continue;
                l.next.elapsed += dt;
                l.transitionLeft -= dt;
                if (l.transitionLeft <= 0f) { l.current = l.next; l.next = null; }
            }
        }

        State MakeState(Layer layer, int hash)
        {
            State s = new State { full = hash, shortHash = hash };
            string n;
            bool known;
            lock (hashNames) known = hashNames.TryGetValue(hash, out n);
            if (known)
            {
                int dot = n.LastIndexOf('.');
                if (dot >= 0) s.shortHash = StringToHash(n.Substring(dot + 1));
                else s.full = StringToHash(layer.name + "." + n);
            }
            return s;
        }

        static bool Same(State a, int hash) { return a != null && (a.full == hash || a.shortHash == hash); }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Advance();
            Layer l = GetLayer(layer);
            // Without a time given, playing the state already playing leaves it running.
            if (float.IsNegativeInfinity(normalizedTime) && l.next == null && Same(l.current, stateNameHash)) return;
            State s = MakeState(l, stateNameHash);
            s.elapsed = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            l.current = s; l.next = null; l.transitionLeft = 0f;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration) { CrossFade(StringToHash(stateName), normalizedTransitionDuration, -1, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { CrossFade(StringToHash(stateName), normalizedTransitionDuration, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { CrossFade(StringToHash(stateName), normalizedTransitionDuration, layer, normalizedTimeOffset); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration) { CrossFade(stateHashName, normalizedTransitionDuration, -1, float.NegativeInfinity); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            Advance();
            Layer l = GetLayer(layer);
            StartTransition(l, stateHashName, normalizedTransitionDuration, normalizedTimeOffset);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) { CrossFadeInFixedTime(StringToHash(stateName), fixedTransitionDuration, -1, 0f); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer) { CrossFadeInFixedTime(stateHashName, fixedTransitionDuration, layer, 0f); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer, float fixedTimeOffset)
        {
            Advance();
            StartTransition(GetLayer(layer), stateHashName, fixedTransitionDuration, fixedTimeOffset);
        }

        /// <summary>
        /// Normalized and fixed durations and offsets are treated alike here, since every state
        /// lasts one second.
        /// </summary>
        void StartTransition(Layer l, int hash, float duration, float offset)
        {
            State s = MakeState(l, hash);
            if (float.IsNegativeInfinity(offset)) offset = 0f;
            s.elapsed = offset;
            if (l.current == null || duration <= 0f) { l.current = s; l.next = null; l.transitionLeft = 0f; return; }
            l.next = s; l.transitionLeft = duration;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            return Info(GetLayer(layerIndex).current);
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            Advance();
            return Info(GetLayer(layerIndex).next);
        }
        public bool IsInTransition(int layerIndex)
        {
            Advance();
            return GetLayer(layerIndex).next != null;
        }
        AnimatorStateInfo Info(State s)
        {
            if (s == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo(s.full, s.shortHash, s.elapsed);
        }

        public float GetLayerWeight(int layerIndex) { return GetLayer(layerIndex).weight; }
        public void SetLayerWeight(int layerIndex, float weight) { if (layerIndex > 0) GetLayer(layerIndex).weight = weight; }

        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }
    }
}
