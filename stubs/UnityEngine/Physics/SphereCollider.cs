// Stand-in for UnityEngine (not Unity's code): SphereCollider (center, radius; scaled by the largest lossyScale axis).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override PhysicsShape WorldShape()
        {
            Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
            return PhysicsShape.Segment(c, c, radius * MaxAbs(MaxAbs(s.x, s.y), s.z));
        }
    }
}
