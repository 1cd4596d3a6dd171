// Stand-in for UnityEngine.Collider and its Box/Sphere/Capsule/Mesh kinds (Unity engine, not available here): shapes placed by the transform, used for bounds, closest points, raycasts and overlap events.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;

        public Collider() { Physics.Register(this); }

        public Rigidbody attachedRigidbody => owner == null ? null : owner.GetComponentInParent<Rigidbody>();

        internal bool Live => !destroyed && enabled && owner != null && owner.activeInHierarchy;

        // Local box of the shape (before the transform); sphere and capsule override the maths that need their real shape.
        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalExtents => new Vector3(0.5f, 0.5f, 0.5f);

        internal void WorldBox(out Vector3 center, out Quaternion rot, out Vector3 ext)
        {
            var t = transform;
            Vector3 s = t.lossyScale;
            rot = t.rotation;
            center = t.position + rot * Vector3.Scale(s, LocalCenter);
            Vector3 e = Vector3.Scale(s, LocalExtents);
            ext = new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z));
        }

        /// <summary>
        /// Bounds are worked out here even for a disabled collider or one on an inactive object,
        /// whereas Unity gives an empty box in those cases.
        /// </summary>
        public virtual Bounds bounds
        {
            get
            {
                WorldBox(out var c, out var r, out var e);
                Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
                var we = new Vector3(
                    Math.Abs(ax.x) * e.x + Math.Abs(ay.x) * e.y + Math.Abs(az.x) * e.z,
                    Math.Abs(ax.y) * e.x + Math.Abs(ay.y) * e.y + Math.Abs(az.y) * e.z,
                    Math.Abs(ax.z) * e.x + Math.Abs(ay.z) * e.y + Math.Abs(az.z) * e.z);
                return new Bounds(c, we * 2f);
            }
        }

        // The point of the shape nearest p (p itself when inside).
        public virtual Vector3 ClosestPoint(Vector3 position)
        {
            WorldBox(out var c, out var r, out var e);
            Vector3 l = Quaternion.Inverse(r) * (position - c);
            l = new Vector3(Mathf.Clamp(l.x, -e.x, e.x), Mathf.Clamp(l.y, -e.y, e.y), Mathf.Clamp(l.z, -e.z, e.z));
            return c + r * l;
        }

        // Ray (unit direction) against the shape; rays starting inside do not hit, as in Unity.
        internal virtual bool RaycastShape(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            WorldBox(out var c, out var r, out var e);
            Quaternion inv = Quaternion.Inverse(r);
            bool hit = SlabTest(inv * (origin - c), inv * dir, e, maxDistance, out distance, out Vector3 n);
            normal = r * n;
            return hit;
        }

        internal static bool SlabTest(Vector3 o, Vector3 d, Vector3 e, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            if (Math.Abs(o.x) <= e.x && Math.Abs(o.y) <= e.y && Math.Abs(o.z) <= e.z) return false;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i], ei = e[i];
                if (Math.Abs(di) < 1e-12f)
                {
                    if (oi < -ei || oi > ei) return false;
                    continue;
                }
                float t1 = (-ei - oi) / di, t2 = (ei - oi) / di;
                float s = -1f;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f || tmin > maxDistance) return false;
            distance = tmin;
            Vector3 n = Vector3.zero;
            n[axis] = sign;
            normal = n;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalExtents => size * 0.5f;
    }

    public class MeshCollider : Collider
    {
        // The mesh's local bounds, set by the host (no meshes here); the collider acts as that box.
        public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

        internal override Vector3 LocalCenter => localBounds.center;
        internal override Vector3 LocalExtents => localBounds.extents;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalExtents => new Vector3(radius, radius, radius);

        internal void WorldSphere(out Vector3 c, out float r)
        {
            var t = transform;
            Vector3 s = t.lossyScale;
            c = t.position + t.rotation * Vector3.Scale(s, center);
            r = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }

        public override Bounds bounds
        {
            get { WorldSphere(out var c, out var r); return new Bounds(c, new Vector3(r, r, r) * 2f); }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            WorldSphere(out var c, out var r);
            Vector3 d = position - c;
            float m = d.magnitude;
            return m <= r ? position : c + d / m * r;
        }

        internal override bool RaycastShape(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            WorldSphere(out var c, out var r);
            distance = 0f;
            normal = Vector3.zero;
            Vector3 oc = origin - c;
            float cc = oc.sqrMagnitude - r * r;
            if (cc <= 0f) return false;
            float b = Vector3.Dot(oc, dir);
            float disc = b * b - cc;
            if (disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f || t > maxDistance) return false;
            distance = t;
            normal = (origin + dir * t - c).normalized;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalExtents
        {
            get
            {
                var e = new Vector3(radius, radius, radius);
                e[Mathf.Clamp(direction, 0, 2)] = Math.Max(height * 0.5f, radius);
                return e;
            }
        }

        internal void WorldSegment(out Vector3 a, out Vector3 b, out float r)
        {
            var t = transform;
            Vector3 s = t.lossyScale;
            int axis = Mathf.Clamp(direction, 0, 2);
            Quaternion rot = t.rotation;
            Vector3 c = t.position + rot * Vector3.Scale(s, center);
            float sa = Math.Abs(s[axis]);
            float so = Math.Max(Math.Abs(s[(axis + 1) % 3]), Math.Abs(s[(axis + 2) % 3]));
            r = Math.Abs(radius) * so;
            float half = Math.Max(0f, height * 0.5f * sa - r);
            Vector3 unit = Vector3.zero;
            unit[axis] = 1f;
            Vector3 d = rot * unit * half;
            a = c - d;
            b = c + d;
        }

        public override Bounds bounds
        {
            get
            {
                WorldSegment(out var a, out var b, out var r);
                var box = new Bounds(a, Vector3.zero);
                box.Encapsulate(b);
                box.Expand(r * 2f);
                return box;
            }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            WorldSegment(out var a, out var b, out var r);
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            float t = len2 > 0f ? Mathf.Clamp01(Vector3.Dot(position - a, ab) / len2) : 0f;
            Vector3 p = a + ab * t;
            Vector3 d = position - p;
            float m = d.magnitude;
            return m <= r ? position : p + d / m * r;
        }

        // Approximated by the capsule's world bounds.
        internal override bool RaycastShape(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            if (ClosestPoint(origin) == origin) return false;
            Bounds bb = bounds;
            return SlabTest(origin - bb.center, dir, bb.extents, maxDistance, out distance, out normal);
        }
    }
}
