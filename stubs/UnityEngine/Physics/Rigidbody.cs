// Stand-in for UnityEngine (not Unity's code): Rigidbody integrated in the fixed step (gravity, forces, drag), and ForceMode.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        static Rigidbody() { Physics.EnsureStepping(); }

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }

        // Forces added since the last step, as velocity changes (Unity applies them in the next simulation step).
        Vector3 pendingLinear, pendingAngular;

        Vector3 Change(Vector3 force, ForceMode mode)
        {
            float m = mass > 0 ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: return force * (Time.fixedDeltaTime / m);
                case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
                case ForceMode.Impulse: return force / m;
                default: return force;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) pendingLinear += Change(force, mode);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            pendingLinear += Change(force, mode);
            // Torque about the centre of mass, with the inertia of a solid sphere as large as the body's colliders.
            float inertia = 0.4f * Radius() * Radius();
            pendingAngular += Change(Vector3.Cross(position - CenterOfMass(), force), mode) / inertia;
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            Vector3 com = CenterOfMass();
            float dist = (com - explosionPosition).magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            Vector3 dir = com - (explosionPosition - Vector3.up * upwardsModifier);
            if (dir.sqrMagnitude < 1e-12f) dir = Vector3.up;
            // Only linear velocity changes, with distance measured from the colliders' averaged
            // centre. Unity applies the force at the colliders' point nearest the explosion, which
            // can also add spin.
            pendingLinear += Change(dir.normalized * (explosionForce * falloff), mode);
        }

        Vector3 CenterOfMass()
        {
            var cols = GetComponents<Collider>();
            if (cols.Length == 0) return transform.position;
            Vector3 sum = Vector3.zero;
            foreach (var c in cols) sum += c.bounds.center;
            return sum / cols.Length;
        }

        float Radius()
        {
            float r = 0f;
            foreach (var c in GetComponents<Collider>()) { Vector3 e = c.bounds.extents; r = MathF.Max(r, MathF.Max(e.x, MathF.Max(e.y, e.z))); }
            return r > 1e-3f ? r : 0.5f;
        }

        internal void Integrate(float dt)
        {
            if (isKinematic) { pendingLinear = pendingAngular = Vector3.zero; return; }
            Vector3 v = velocity + pendingLinear, w = angularVelocity + pendingAngular;
            pendingLinear = pendingAngular = Vector3.zero;
            if (useGravity) v += Physics.gravity * dt;
            v *= 1f / (1f + drag * dt);
            w *= 1f / (1f + angularDrag * dt);
            velocity = v; angularVelocity = w;
            if (v != Vector3.zero) transform.position += v * dt;
            float speed = w.magnitude;
            // Angular speed is never limited here, whereas Unity clamps it to maxAngularVelocity.
            if (speed > 1e-6f) transform.rotation = Quaternion.AngleAxis(speed * dt * (180f / MathF.PI), w / speed) * transform.rotation;
        }
    }
}
