// Stand-in for UnityEngine (not Unity's code): RaycastHit (result of Physics/Collider ray and sphere casts).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }
}
