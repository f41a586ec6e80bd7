// Stand-in for UnityEngine.Audio (not Unity's code): AudioMixer keeping its exposed float parameters by name.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> exposed = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { exposed[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return exposed.TryGetValue(name, out value); }
    }
}
