// Stand-in for UnityEngine (not Unity's code): Physics queries against the live colliders, and the fixed step that moves rigidbodies and sends trigger/collision messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // ---- queries ----

        internal static List<Collider> LiveColliders(int layerMask)
        {
            var list = new List<Collider>();
            foreach (var go in FrameLoop.AllObjects)
            {
                if (go == null || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in go.GetComponents<Collider>()) if (c != null && c.enabled) list.Add(c);
            }
            return list;
        }

        // Ray (radius 0) or sphere cast against one collider's shape; fills hit when it is nearer than hit.distance (or hit is unset).
        internal static bool CastOne(Collider c, PhysicsShape s, Vector3 origin, Vector3 dir, float maxDistance, float radius, ref RaycastHit hit)
        {
            if (dir == Vector3.zero) return false;
            float t; Vector3 n, p;
            if (radius > 0f) { if (!s.SphereCast(origin, dir, radius, maxDistance, out t, out p, out n)) return false; }
            else { if (!s.Raycast(origin, dir, maxDistance, out t, out n)) return false; p = origin + dir * t; }
            if (hit.collider != null && hit.distance <= t) return false;
            hit = new RaycastHit { point = p, normal = n, distance = t, collider = c };
            return true;
        }

        static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            foreach (var c in LiveColliders(layerMask)) CastOne(c, c.WorldShape(), origin, d, maxDistance, radius, ref hitInfo);
            return hitInfo.collider != null;
        }

        /// <summary>
        /// None of these overloads takes a QueryTriggerInteraction argument, so trigger colliders
        /// are always hit. That matches Unity's default, but unlike Unity,
        /// Physics.queriesHitTriggers cannot turn it off.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, layerMask);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return hits.ToArray();
            foreach (var c in LiveColliders(layerMask))
            {
                RaycastHit h = default;
                if (CastOne(c, c.WorldShape(), origin, d, maxDistance, 0f, ref h)) hits.Add(h);
            }
            return hits.ToArray();
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(ray.origin, ray.direction, radius, out hitInfo, maxDistance, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var sphere = PhysicsShape.Segment(position, position, radius);
            return LiveColliders(layerMask).Where(c => PhysicsShape.Overlap(sphere, c.WorldShape(), 0f)).ToArray();
        }

        // ---- ignore rules ----

        sealed class RefPairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) x, (Collider, Collider) y) => ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2);
            public int GetHashCode((Collider, Collider) p) => RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
        }
        static readonly RefPairComparer pairComparer = new RefPairComparer();

        static (Collider, Collider) Key(Collider a, Collider b) => a.GetInstanceID() <= b.GetInstanceID() ? (a, b) : (b, a);

        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>(pairComparer);
        static readonly int[] layerIgnore = new int[32];

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
        }

        // The project's layer collision matrix; the host sets it as the project settings would.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { layerIgnore[layer1] |= 1 << layer2; layerIgnore[layer2] |= 1 << layer1; }
            else { layerIgnore[layer1] &= ~(1 << layer2); layerIgnore[layer2] &= ~(1 << layer1); }
        }

        // ---- fixed step ----

        sealed class Contact { public Collider a, b; public Rigidbody ra, rb; public bool trigger; public Vector3 point, normal; }
        static Dictionary<(Collider, Collider), Contact> contacts = new Dictionary<(Collider, Collider), Contact>(pairComparer);

        static bool stepping;
        internal static void EnsureStepping()
        {
            if (stepping) return;
            stepping = true;
            FrameLoop.FixedStepped += Step;
        }

        struct Live { public Collider c; public PhysicsShape s; public Vector3 min, max; public Rigidbody rb; public int layer; }

        /// <summary>
        /// Each call integrates every rigidbody, then finds overlapping pairs, and then sends only
        /// Enter, Stay and Exit messages. Unlike Unity's solver, nothing pushes overlapping
        /// non-trigger bodies apart or changes their velocities, so they pass through each other.
        /// Bodies also never sleep.
        /// </summary>
        static void Step(float dt)
        {
            var objects = FrameLoop.AllObjects.Where(g => g != null && g.activeInHierarchy).ToList();
            foreach (var go in objects)
                foreach (var rb in go.GetComponents<Rigidbody>()) if (rb != null) rb.Integrate(dt);

            var live = new List<Live>();
            foreach (var go in objects)
                foreach (var c in go.GetComponents<Collider>())
                {
                    if (c == null || !c.enabled) continue;
                    var s = c.WorldShape(); s.GetAabb(out var min, out var max);
                    live.Add(new Live { c = c, s = s, min = min, max = max, rb = c.attachedRigidbody, layer = go.layer });
                }

            var now = new Dictionary<(Collider, Collider), Contact>(pairComparer);
            const float tol = 1e-4f;
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Live A = live[i], B = live[j];
                    if (A.rb == null && B.rb == null) continue;
                    if (A.rb != null && ReferenceEquals(A.rb, B.rb)) continue;
                    bool trigger = A.c.isTrigger || B.c.isTrigger;
                    if (!trigger && !Dynamic(A.rb) && !Dynamic(B.rb)) continue;
                    if ((layerIgnore[A.layer] & (1 << B.layer)) != 0) continue;
                    if (A.min.x > B.max.x + tol || B.min.x > A.max.x + tol || A.min.y > B.max.y + tol || B.min.y > A.max.y + tol || A.min.z > B.max.z + tol || B.min.z > A.max.z + tol) continue;
                    var key = Key(A.c, B.c);
                    if (ignored.Contains(key) || !PhysicsShape.Overlap(A.s, B.s, tol)) continue;
                    var ct = new Contact { a = A.c, b = B.c, ra = A.rb, rb = B.rb, trigger = trigger };
                    if (!trigger) PhysicsShape.Contact(A.s, B.s, out ct.point, out ct.normal);
                    now[key] = ct;
                }

            var messages = new List<(Contact ct, string phase)>();
            foreach (var kv in contacts)
                if (!now.TryGetValue(kv.Key, out var n) || n.trigger != kv.Value.trigger) messages.Add((kv.Value, "Exit"));
            foreach (var kv in now)
                messages.Add((kv.Value, contacts.TryGetValue(kv.Key, out var o) && o.trigger == kv.Value.trigger ? "Stay" : "Enter"));
            contacts = now;
            // An ignore rule lasts while both colliders stay enabled and active; it is dropped once either is not.
            var liveSet = new HashSet<Collider>(live.Select(l => l.c), ReferenceEqualityComparer.Instance);
            ignored.RemoveWhere(p => !liveSet.Contains(p.Item1) || !liveSet.Contains(p.Item2));

            foreach (var (ct, phase) in messages)
            {
                if (ct.trigger)
                {
                    Send(ct.a, ct.ra, "OnTrigger" + phase, ct.b);
                    Send(ct.b, ct.rb, "OnTrigger" + phase, ct.a);
                }
                else
                {
                    bool exit = phase == "Exit";
                    Send(ct.a, ct.ra, "OnCollision" + phase, MakeCollision(ct.b, ct.point, ct.normal, exit));
                    Send(ct.b, ct.rb, "OnCollision" + phase, MakeCollision(ct.a, ct.point, -ct.normal, exit));
                }
            }
        }

        static bool Dynamic(Rigidbody rb) => rb != null && !rb.isKinematic;

        /// <summary>
        /// A collision carries at most one contact point, where Unity can report several. Unlike
        /// Unity's Collision, it has no relativeVelocity or impulse.
        /// </summary>
        static Collision MakeCollision(Collider other, Vector3 point, Vector3 normal, bool exit)
        {
            return new Collision
            {
                collider = other,
                contacts = exit ? new ContactPoint[0] : new[] { new ContactPoint { point = point, normal = normal } },
            };
        }

        // The message goes to the collider's object and, when it differs, to its rigidbody's object; never to destroyed or inactive ones.
        static void Send(Collider self, Rigidbody rb, string method, object arg)
        {
            if (ReferenceEquals(self, null)) return;
            GameObject go = self.gameObject;
            if (go != null && go.activeInHierarchy) go.Dispatch(method, arg);
            if (rb != null && !ReferenceEquals(rb.gameObject, go) && rb.gameObject.activeInHierarchy) rb.gameObject.Dispatch(method, arg);
        }
    }
}
