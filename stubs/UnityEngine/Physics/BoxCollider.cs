// Stand-in for UnityEngine (not Unity's code): BoxCollider (center, size) as an oriented box in world space.
using System;

namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override PhysicsShape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            var ext = new Vector3(MathF.Abs(size.x * s.x), MathF.Abs(size.y * s.y), MathF.Abs(size.z * s.z)) * 0.5f;
            return PhysicsShape.Box(transform.TransformPoint(center), transform.rotation, ext);
        }
    }
}
