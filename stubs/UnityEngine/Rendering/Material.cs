// Stand-in for UnityEngine (not Unity's code): Material keeping its shader properties (colours, floats, textures, offsets) by property id.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<int, Color> colors = new Dictionary<int, Color>();
        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();
        Dictionary<int, Vector2> scales = new Dictionary<int, Vector2>();
        internal Renderer owner;

        static int ColorId { get { return Shader.PropertyToID("_Color"); } }
        static int MainTexId { get { return Shader.PropertyToID("_MainTex"); } }

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            colors = new Dictionary<int, Color>(source.colors);
            floats = new Dictionary<int, float>(source.floats);
            vectors = new Dictionary<int, Vector4>(source.vectors);
            textures = new Dictionary<int, Texture>(source.textures);
            offsets = new Dictionary<int, Vector2>(source.offsets);
            scales = new Dictionary<int, Vector2>(source.scales);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Color color { get { return GetColor(ColorId); } set { SetColor(ColorId, value); } }
        public Texture mainTexture { get { return GetTexture(MainTexId); } set { SetTexture(MainTexId, value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset(MainTexId); } set { SetTextureOffset(MainTexId, value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale(MainTexId); } set { SetTextureScale(MainTexId, value); } }

        // A property exists once it has been given a value (there are no shader sources to declare them).
        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        public bool HasProperty(int nameID)
        {
            return colors.ContainsKey(nameID) || floats.ContainsKey(nameID) || vectors.ContainsKey(nameID)
                || textures.ContainsKey(nameID) || offsets.ContainsKey(nameID) || scales.ContainsKey(nameID);
        }

        public void SetColor(string name, Color value) { colors[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { colors[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { Color c; return colors.TryGetValue(nameID, out c) ? c : default(Color); }

        public void SetFloat(string name, float value) { floats[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { float f; return floats.TryGetValue(nameID, out f) ? f : 0f; }

        public void SetVector(string name, Vector4 value) { vectors[Shader.PropertyToID(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { vectors[nameID] = value; }
        public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID) { Vector4 v; return vectors.TryGetValue(nameID, out v) ? v : default(Vector4); }

        public void SetTexture(string name, Texture value) { textures[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { textures[nameID] = value; }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { Texture t; return textures.TryGetValue(nameID, out t) ? t : null; }

        public void SetTextureOffset(string name, Vector2 value) { offsets[Shader.PropertyToID(name)] = value; }
        public void SetTextureOffset(int nameID, Vector2 value) { offsets[nameID] = value; }
        public Vector2 GetTextureOffset(string name) { return GetTextureOffset(Shader.PropertyToID(name)); }
        public Vector2 GetTextureOffset(int nameID) { Vector2 v; return offsets.TryGetValue(nameID, out v) ? v : Vector2.zero; }

        public void SetTextureScale(string name, Vector2 value) { scales[Shader.PropertyToID(name)] = value; }
        public void SetTextureScale(int nameID, Vector2 value) { scales[nameID] = value; }
        public Vector2 GetTextureScale(string name) { return GetTextureScale(Shader.PropertyToID(name)); }
        public Vector2 GetTextureScale(int nameID) { Vector2 v; return scales.TryGetValue(nameID, out v) ? v : Vector2.one; }
    }
}
