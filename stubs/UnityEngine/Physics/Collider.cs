// Stand-in for UnityEngine (not Unity's code): Collider base (enabled, isTrigger, attachedRigidbody, bounds, Raycast).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        static Collider() { Physics.EnsureStepping(); }

        public bool enabled { get; set; } = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>
        /// Unity gives empty bounds for a disabled collider or an inactive object; this stub
        /// computes the shape's box regardless.
        /// </summary>
        public Bounds bounds => WorldShape().GetBounds();

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!IsLive) return false;
            return Physics.CastOne(this, WorldShape(), ray.origin, ray.direction.normalized, maxDistance, 0f, ref hitInfo);
        }

        internal bool IsLive => this != null && enabled && gameObject.activeInHierarchy;

        internal virtual PhysicsShape WorldShape() => PhysicsShape.Segment(transform.position, transform.position, 0f);

        internal static float MaxAbs(float a, float b) => MathF.Max(MathF.Abs(a), MathF.Abs(b));
    }
}
