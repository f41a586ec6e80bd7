// Stand-in for UnityEngine (not Unity's code): Shader, found by name, and stable property ids.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        Shader() { }

        // Shaders are not loaded here: Find hands out one Shader object per name.
        public static Shader Find(string name)
        {
            Shader s;
            lock (shaders) if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                int id;
                if (!ids.TryGetValue(name, out id)) { id = ids.Count + 1; ids[name] = id; names[id] = name; }
                return id;
            }
        }
    }
}
