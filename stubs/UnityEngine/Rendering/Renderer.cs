// Stand-in for UnityEngine (not Unity's code): Renderer with its shared materials and per-renderer material instances.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { Material[] m = (Material[])shared.Clone(); if (m.Length == 0) m = new Material[1]; m[0] = value; shared = m; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // Reading material(s) gives this renderer its own copies the first time, as in Unity.
        public Material material
        {
            get
            {
                if (shared.Length == 0) sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
                return Instance(0);
            }
            set { sharedMaterial = value; if (value != null) value.owner = this; }
        }
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++) Instance(i);
                return (Material[])shared.Clone();
            }
            set
            {
                sharedMaterials = value;
                foreach (Material m in shared) if (m != null) m.owner = this;
            }
        }

        Material Instance(int i)
        {
            Material m = shared[i];
            if (m == null || ReferenceEquals(m.owner, this)) return m;
            Material copy = new Material(m) { name = m.name + " (Instance)", owner = this };
            Material[] arr = (Material[])shared.Clone();
            arr[i] = copy;
            shared = arr;
            return copy;
        }
    }
}
