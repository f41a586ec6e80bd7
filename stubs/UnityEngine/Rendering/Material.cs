// Stand-in for UnityEngine (not Unity's code): Material keeping its shader properties (colours, floats, texture offsets) by property id.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<int, Color> colors = new Dictionary<int, Color>();
        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();
        internal Renderer owner;

        static int ColorId { get { return Shader.PropertyToID("_Color"); } }

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            colors = new Dictionary<int, Color>(source.colors);
            floats = new Dictionary<int, float>(source.floats);
            offsets = new Dictionary<int, Vector2>(source.offsets);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Color color { get { return GetColor(ColorId); } set { SetColor(ColorId, value); } }

        // A property exists once it has been given a value (there are no shader sources to declare them).
        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        public bool HasProperty(int nameID)
        {
            return colors.ContainsKey(nameID) || floats.ContainsKey(nameID) || offsets.ContainsKey(nameID);
        }

        public void SetColor(string name, Color value) { colors[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { colors[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { Color c; return colors.TryGetValue(nameID, out c) ? c : default(Color); }

        public void SetFloat(string name, float value) { floats[Shader.PropertyToID(name)] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { float f; return floats.TryGetValue(nameID, out f) ? f : 0f; }

        public void SetTextureOffset(string name, Vector2 value) { offsets[Shader.PropertyToID(name)] = value; }
        public Vector2 GetTextureOffset(string name) { return GetTextureOffset(Shader.PropertyToID(name)); }
        public Vector2 GetTextureOffset(int nameID) { Vector2 v; return offsets.TryGetValue(nameID, out v) ? v : Vector2.zero; }
    }
}
