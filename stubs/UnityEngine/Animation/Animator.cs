// Stand-in for UnityEngine (not Unity's code): Animator keeping parameters, layer weights and the current/next state of each layer.
using System.Collections.Generic;

namespace UnityEngine
{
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

        class State { public int full, shortHash; public float length = 1f, elapsed; public bool loop; }
        class Layer { public string name; public float weight; public State current, next; public float transitionLeft; }

        // Host configuration (copied by Instantiate); the runtime state below starts afresh in a copy, as in Unity.
        Dictionary<int, float> stateLengths = new Dictionary<int, float>();
        Dictionary<int, bool> stateLoops = new Dictionary<int, bool>();
        Dictionary<int, string> layerNames = new Dictionary<int, string>();
        [System.NonSerialized] Dictionary<int, float> floats = new Dictionary<int, float>();
        [System.NonSerialized] Dictionary<int, int> ints = new Dictionary<int, int>();
        [System.NonSerialized] Dictionary<int, bool> bools = new Dictionary<int, bool>();
        [System.NonSerialized] List<Layer> layers = new List<Layer>();
        [System.NonSerialized] float lastTime = float.NaN;
        [System.NonSerialized] float _speed = 1f;

        public bool applyRootMotion;
        public void Stop() { speed = 0f; }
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

        // Stand-in host API (not Unity's): state lengths in seconds (default 1) and loop flags, and layer names
        // (layer 0 is "Base", the name this game's controllers use in full paths like "Base.Idle").
        public void SetStateLength(string stateName, float length, bool loop = false)
        {
            int h = StringToHash(stateName);
            stateLengths[h] = length; stateLoops[h] = loop;
        }
        public void SetLayerName(int layer, string name) { layerNames[layer] = name; GetLayer(layer).name = name; }
        public string GetLayerName(int layer) { return GetLayer(layer).name; }

        Layer GetLayer(int index)
        {
            if (index < 0) index = 0;
            while (layers.Count <= index)
            {
                string n;
                if (!layerNames.TryGetValue(layers.Count, out n)) n = layers.Count == 0 ? "Base" : "Layer " + layers.Count;
                layers.Add(new Layer { name = n, weight = layers.Count == 0 ? 1f : 0f });
            }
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
            float len;
            if (stateLengths.TryGetValue(s.full, out len) || stateLengths.TryGetValue(s.shortHash, out len)) s.length = len;
            bool loop;
            if (stateLoops.TryGetValue(s.full, out loop) || stateLoops.TryGetValue(s.shortHash, out loop)) s.loop = loop;
            return s;
        }

        static bool Same(State a, int hash) { return a != null && (a.full == hash || a.shortHash == hash); }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Advance();
            Layer l = GetLayer(layer);
            // Without a time given, playing the state already playing leaves it running.
            if (float.IsNegativeInfinity(normalizedTime) && l.next == null && Same(l.current, stateNameHash)) return;
            State s = MakeState(l, stateNameHash);
            s.elapsed = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * s.length;
            l.current = s; l.next = null; l.transitionLeft = 0f;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration) { CrossFade(StringToHash(stateName), normalizedTransitionDuration, -1, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { CrossFade(StringToHash(stateName), normalizedTransitionDuration, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { CrossFade(StringToHash(stateName), normalizedTransitionDuration, layer, normalizedTimeOffset); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration) { CrossFade(stateHashName, normalizedTransitionDuration, -1, float.NegativeInfinity); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer) { CrossFade(stateHashName, normalizedTransitionDuration, layer, float.NegativeInfinity); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            Advance();
            Layer l = GetLayer(layer);
            float sourceLength = l.current != null ? l.current.length : 1f;
            StartTransition(l, stateHashName, normalizedTransitionDuration * sourceLength, normalizedTimeOffset, true);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) { CrossFadeInFixedTime(StringToHash(stateName), fixedTransitionDuration, -1, 0f); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer) { CrossFadeInFixedTime(StringToHash(stateName), fixedTransitionDuration, layer, 0f); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer, float fixedTimeOffset) { CrossFadeInFixedTime(StringToHash(stateName), fixedTransitionDuration, layer, fixedTimeOffset); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration) { CrossFadeInFixedTime(stateHashName, fixedTransitionDuration, -1, 0f); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer) { CrossFadeInFixedTime(stateHashName, fixedTransitionDuration, layer, 0f); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer, float fixedTimeOffset)
        {
            Advance();
            StartTransition(GetLayer(layer), stateHashName, fixedTransitionDuration, fixedTimeOffset, false);
        }

        void StartTransition(Layer l, int hash, float duration, float offset, bool normalizedOffset)
        {
            State s = MakeState(l, hash);
            if (float.IsNegativeInfinity(offset)) offset = 0f;
            s.elapsed = normalizedOffset ? offset * s.length : offset;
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
            return new AnimatorStateInfo(s.full, s.shortHash, s.elapsed / s.length, s.length, _speed, s.loop);
        }

        public float GetLayerWeight(int layerIndex) { return GetLayer(layerIndex).weight; }
        public void SetLayerWeight(int layerIndex, float weight) { if (layerIndex > 0) GetLayer(layerIndex).weight = weight; }

        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; return ints.TryGetValue(id, out v) ? v : 0; }
        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return bools.TryGetValue(id, out v) && v; }
        // Triggers are bools that stay set until reset; with no controller graph nothing consumes them.
        public void SetTrigger(string name) { bools[StringToHash(name)] = true; }
        public void SetTrigger(int id) { bools[id] = true; }
        public void ResetTrigger(string name) { bools[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { bools[id] = false; }
    }
}
