// Stand-in for UnityEngine (not Unity's code): CapsuleCollider (center, radius, height, direction 0=X 1=Y 2=Z).
using System;

namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override PhysicsShape WorldShape()
        {
            Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float along = MathF.Abs(direction == 0 ? s.x : direction == 2 ? s.z : s.y);
            float across = direction == 0 ? MaxAbs(s.y, s.z) : direction == 2 ? MaxAbs(s.x, s.y) : MaxAbs(s.x, s.z);
            float r = radius * across, half = MathF.Max(0f, height * along * 0.5f - r);
            Vector3 h = (transform.rotation * axis) * half;
            return PhysicsShape.Segment(c - h, c + h, r);
        }
    }
}
