// Stand-in for UnityEngine (not Unity's code): Collision and ContactPoint, as passed to OnCollisionEnter/Stay/Exit.
namespace UnityEngine
{
    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    // Seen from the receiving object: collider and gameObject are the other side's, normals point toward the receiver.
    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
    }
}
