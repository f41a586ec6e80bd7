// Stand-in for UnityEngine (not Unity's code): world-space collider shapes (rounded segment, oriented box) and their geometry.
using System;

namespace UnityEngine
{
    // A sphere is a rounded segment with a == b; a capsule is a rounded segment; a box is an oriented box.
    internal struct PhysicsShape
    {
        const float Eps = 1e-6f;
        public bool isBox;
        public Vector3 a, b; public float r;
        public Vector3 c; public Quaternion rot; public Vector3 ext;

        public static PhysicsShape Segment(Vector3 a, Vector3 b, float r) => new PhysicsShape { a = a, b = b, r = r, c = (a + b) * 0.5f, rot = Quaternion.identity };
        public static PhysicsShape Box(Vector3 c, Quaternion rot, Vector3 ext) => new PhysicsShape { isBox = true, c = c, rot = rot, ext = ext, a = c, b = c };

        public void GetAabb(out Vector3 min, out Vector3 max)
        {
            if (isBox)
            {
                Vector3 ax = rot * Vector3.right, ay = rot * Vector3.up, az = rot * Vector3.forward;
                var e = new Vector3(
                    MathF.Abs(ax.x) * ext.x + MathF.Abs(ay.x) * ext.y + MathF.Abs(az.x) * ext.z,
                    MathF.Abs(ax.y) * ext.x + MathF.Abs(ay.y) * ext.y + MathF.Abs(az.y) * ext.z,
                    MathF.Abs(ax.z) * ext.x + MathF.Abs(ay.z) * ext.y + MathF.Abs(az.z) * ext.z);
                min = c - e; max = c + e;
            }
            else
            {
                var rr = new Vector3(r, r, r);
                min = new Vector3(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z)) - rr;
                max = new Vector3(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z)) + rr;
            }
        }

        public Bounds GetBounds() { GetAabb(out var min, out var max); return new Bounds((min + max) * 0.5f, max - min); }

        static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a; float l = Vector3.Dot(ab, ab);
            if (l < Eps) return a;
            return a + ab * Math.Clamp(Vector3.Dot(p - a, ab) / l, 0f, 1f);
        }

        Vector3 BoxLocal(Vector3 p) => Quaternion.Inverse(rot) * (p - c);

        public Vector3 Closest(Vector3 p)
        {
            if (isBox)
            {
                Vector3 l = BoxLocal(p);
                return c + rot * new Vector3(Math.Clamp(l.x, -ext.x, ext.x), Math.Clamp(l.y, -ext.y, ext.y), Math.Clamp(l.z, -ext.z, ext.z));
            }
            Vector3 q = OnSegment(a, b, p), d = p - q; float m = d.magnitude;
            return m <= r ? p : q + d * (r / m);
        }

        public float Distance(Vector3 p) => (p - Closest(p)).magnitude;

        // Closest points of two segments (p1-q1, p2-q2).
        static void SegSeg(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, w = p1 - p2;
            float A = Vector3.Dot(d1, d1), E = Vector3.Dot(d2, d2), F = Vector3.Dot(d2, w), s, t;
            if (A <= Eps && E <= Eps) { s = 0; t = 0; }
            else if (A <= Eps) { s = 0; t = Math.Clamp(F / E, 0f, 1f); }
            else
            {
                float C = Vector3.Dot(d1, w);
                if (E <= Eps) { t = 0; s = Math.Clamp(-C / A, 0f, 1f); }
                else
                {
                    float B = Vector3.Dot(d1, d2), den = A * E - B * B;
                    s = den > Eps ? Math.Clamp((B * F - C * E) / den, 0f, 1f) : 0f;
                    t = (B * s + F) / E;
                    if (t < 0) { t = 0; s = Math.Clamp(-C / A, 0f, 1f); }
                    else if (t > 1) { t = 1; s = Math.Clamp((B - C) / A, 0f, 1f); }
                }
            }
            c1 = p1 + d1 * s; c2 = p2 + d2 * t;
        }

        // Point of segment a-b nearest to the box (distance to a convex set is convex along the segment).
        static Vector3 SegNearBox(Vector3 a, Vector3 b, in PhysicsShape box)
        {
            if ((b - a).sqrMagnitude < Eps) return a;
            float lo = 0, hi = 1;
            for (int i = 0; i < 60; i++)
            {
                float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                Vector3 p1 = a + (b - a) * m1, p2 = a + (b - a) * m2;
                if ((p1 - box.Closest(p1)).sqrMagnitude <= (p2 - box.Closest(p2)).sqrMagnitude) hi = m2; else lo = m1;
            }
            return a + (b - a) * ((lo + hi) * 0.5f);
        }

        static readonly Vector3[] Units = { Vector3.right, Vector3.up, Vector3.forward };
        static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        // Separating-axis test of two boxes; on overlap gives the axis of least penetration, pointing from B to A.
        static bool BoxBox(in PhysicsShape A, in PhysicsShape B, float tol, out Vector3 axis)
        {
            axis = Vector3.up;
            var ax = new Vector3[15];
            for (int i = 0; i < 3; i++) { ax[i] = A.rot * Units[i]; ax[3 + i] = B.rot * Units[i]; }
            for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) ax[6 + i * 3 + j] = Vector3.Cross(ax[i], ax[3 + j]);
            Vector3 d = A.c - B.c; float best = float.MaxValue;
            for (int k = 0; k < 15; k++)
            {
                Vector3 L = ax[k]; float m = L.magnitude;
                if (m < 1e-4f) continue;
                L = L / m;
                float pa = 0, pb = 0;
                for (int i = 0; i < 3; i++) { pa += MathF.Abs(Vector3.Dot(ax[i], L)) * Get(A.ext, i); pb += MathF.Abs(Vector3.Dot(ax[3 + i], L)) * Get(B.ext, i); }
                float dist = Vector3.Dot(d, L), pen = pa + pb - MathF.Abs(dist);
                if (pen < -tol) return false;
                if (pen < best) { best = pen; axis = dist >= 0 ? L : -L; }
            }
            return true;
        }

        public static bool Overlap(in PhysicsShape A, in PhysicsShape B, float tol = 1e-4f)
        {
            if (A.isBox && B.isBox) return BoxBox(A, B, tol, out _);
            if (A.isBox) return Overlap(B, A, tol);
            if (B.isBox) { Vector3 q = SegNearBox(A.a, A.b, B); return (q - B.Closest(q)).magnitude <= A.r + tol; }
            SegSeg(A.a, A.b, B.a, B.b, out var c1, out var c2);
            return (c1 - c2).magnitude <= A.r + B.r + tol;
        }

        // Contact of two overlapping shapes: a point between them and the normal pointing from B toward A.
        public static void Contact(in PhysicsShape A, in PhysicsShape B, out Vector3 point, out Vector3 normal)
        {
            if (A.isBox && B.isBox)
            {
                BoxBox(A, B, float.MaxValue, out normal);
                // This point is the midpoint between each box's point nearest the other's centre,
                // so it is only an estimate. Unity reports points on the actual contact patch.
                point = (B.Closest(A.c) + A.Closest(B.c)) * 0.5f;
                return;
            }
            if (A.isBox) { Contact(B, A, out point, out normal); normal = -normal; return; }
            if (B.isBox)
            {
                Vector3 q = SegNearBox(A.a, A.b, B), bp = B.Closest(q), d = q - bp;
                if (d.magnitude > Eps) { normal = d.normalized; point = bp; return; }
                Vector3 l = B.BoxLocal(q); int face = 0; float least = float.MaxValue;
                for (int i = 0; i < 3; i++) { float pen = Get(B.ext, i) - MathF.Abs(Get(l, i)); if (pen < least) { least = pen; face = i; } }
                float sign = Get(l, face) >= 0 ? 1f : -1f;
                normal = B.rot * (Units[face] * sign);
                point = q + normal * least;
                return;
            }
            SegSeg(A.a, A.b, B.a, B.b, out var c1, out var c2);
            Vector3 n = c1 - c2;
            if (n.magnitude <= Eps) n = A.c - B.c;
            normal = n.magnitude > Eps ? n.normalized : Vector3.up;
            point = c2 + normal * B.r;
        }

        static bool RaySphere(Vector3 o, Vector3 d, Vector3 center, float r, out float t)
        {
            t = 0; Vector3 m = o - center;
            float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
            if (cc > 0 && b > 0) return false;
            float disc = b * b - cc;
            if (disc < 0) return false;
            t = -b - MathF.Sqrt(disc);
            return t >= 0;
        }

        // Ray (d normalised) against the solid; a ray starting inside hits nothing, as in Unity.
        public bool Raycast(Vector3 o, Vector3 d, float max, out float t, out Vector3 normal)
        {
            t = 0; normal = Vector3.zero;
            if (isBox)
            {
                Vector3 lo = BoxLocal(o), ld = Quaternion.Inverse(rot) * d;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float sign = 0;
                for (int i = 0; i < 3; i++)
                {
                    float oi = Get(lo, i), di = Get(ld, i), e = Get(ext, i);
                    if (MathF.Abs(di) < Eps) { if (MathF.Abs(oi) > e) return false; continue; }
                    float t1 = (-e - oi) / di, t2 = (e - oi) / di;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tmin) { tmin = t1; axis = i; sign = di > 0 ? -1f : 1f; }
                    if (t2 < tmax) tmax = t2;
                }
                if (axis < 0 || tmin > tmax || tmin < 0 || tmin > max) return false;
                t = tmin; normal = rot * (Units[axis] * sign);
                return true;
            }
            if (Distance(o) <= Eps) return false;
            float best = float.MaxValue; Vector3 bn = Vector3.zero;
            if (RaySphere(o, d, a, r, out float ts)) { best = ts; bn = (o + d * ts - a) / r; }
            Vector3 ab = b - a; float len = ab.magnitude;
            if (len > Eps)
            {
                if (RaySphere(o, d, b, r, out ts) && ts < best) { best = ts; bn = (o + d * ts - b) / r; }
                Vector3 u = ab / len, m = o - a;
                Vector3 dp = d - u * Vector3.Dot(d, u), mp = m - u * Vector3.Dot(m, u);
                float A = Vector3.Dot(dp, dp), B = 2 * Vector3.Dot(mp, dp), C = Vector3.Dot(mp, mp) - r * r, disc = B * B - 4 * A * C;
                if (A > Eps && disc >= 0)
                {
                    float tc = (-B - MathF.Sqrt(disc)) / (2 * A);
                    Vector3 p = m + d * tc; float h = Vector3.Dot(p, u);
                    if (tc >= 0 && h >= 0 && h <= len && tc < best) { best = tc; bn = (p - u * h) / r; }
                }
            }
            if (best > max) return false;
            t = best; normal = bn;
            return true;
        }

        // Sphere of the given radius swept along the ray (conservative advancement); a sphere that starts overlapping hits nothing, as in Unity.
        public bool SphereCast(Vector3 o, Vector3 d, float radius, float max, out float t, out Vector3 point, out Vector3 normal)
        {
            t = 0; point = Vector3.zero; normal = Vector3.zero;
            float prev = float.MaxValue;
            // The distance comes from stepping forward by the remaining gap, which is not an exact
            // sweep. A grazing approach that needs more than 256 steps reports no hit, even where
            // Unity would report one.
            for (int i = 0; i < 256; i++)
            {
                Vector3 p = o + d * t, q = Closest(p); float dist = (p - q).magnitude;
                if (dist <= radius + 1e-4f)
                {
                    if (i == 0) return false;
                    point = q; normal = dist > Eps ? (p - q) / dist : -d;
                    return true;
                }
                if (dist > prev) return false;
                prev = dist;
                t += dist - radius;
                if (t > max) return false;
            }
            return false;
        }
    }
}
