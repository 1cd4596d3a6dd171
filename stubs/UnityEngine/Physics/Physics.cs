// Stand-in for UnityEngine.Physics, RaycastHit and Collision (Unity engine, not available here): queries against collider shapes, and a per-step pass that moves the dynamic bodies (gravity, forces, resting on solids below) and then sends trigger and collision messages when bounds start, keep or stop overlapping.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;

        public Collider collider => m_Collider;
        public Vector3 point { get => m_Point; set => m_Point = value; }
        public Vector3 normal { get => m_Normal; set => m_Normal = value; }
        public float distance { get => m_Distance; set => m_Distance = value; }
        public Transform transform => m_Collider == null ? null : m_Collider.transform;
        public Rigidbody rigidbody => m_Collider == null ? null : m_Collider.attachedRigidbody;
    }

    /// <summary>
    /// This Collision carries only the other collider, its rigidbody and the relative velocity;
    /// Unity's Collision also reports contact points and the impulse.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public GameObject gameObject => collider == null ? null : collider.gameObject;
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers = true;

        // Collision (non-trigger) pairs count as touching when their bounds come this close.
        const float ContactSkin = 0.01f;

        static readonly List<Collider> colliders = new List<Collider>();
        static List<Pair> touching = new List<Pair>();
        static List<Pair> nextTouching = new List<Pair>();
        static HashSet<Pair> touchingSet = new HashSet<Pair>(new PairComparer());
        static HashSet<Pair> nextSet = new HashSet<Pair>(new PairComparer());
        static readonly List<Entry> live = new List<Entry>();

        struct Entry
        {
            public Collider collider;
            public Bounds bounds;
            public Rigidbody rb;
            public bool trigger;
            public bool dynamic;
        }

        struct Pair
        {
            public Collider a, b;
            public bool trigger;
        }

        sealed class PairComparer : IEqualityComparer<Pair>
        {
            public bool Equals(Pair x, Pair y) =>
                (ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b)) || (ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a));
            public int GetHashCode(Pair p) => RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b);
        }

        internal static void Register(Collider c) { colliders.Add(c); }

        static void Purge() { colliders.RemoveAll(c => c.destroyed); }

        static bool Accept(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if (!c.Live) return false;
            if ((layerMask & (1 << (c.owner.layer & 31))) == 0) return false;
            if (c.isTrigger)
            {
                bool hitTriggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
                if (!hitTriggers) return false;
            }
            return true;
        }

        // ---------- queries ----------
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            float len = direction.magnitude;
            if (len < 1e-9f) return false;
            Vector3 dir = direction / len;
            Purge();
            bool found = false;
            float best = float.PositiveInfinity;
            foreach (var c in colliders)
            {
                if (!Accept(c, layerMask, queryTriggerInteraction)) continue;
                // Cheap reject on the world bounds first.
                Bounds bb = c.bounds;
                if (!Collider.SlabTest(origin - bb.center, dir, bb.extents, maxDistance, out _, out _) && !bb.Contains(origin)) continue;
                if (c.RaycastShape(origin, dir, maxDistance, out float d, out Vector3 n) && d < best)
                {
                    best = d;
                    found = true;
                    hitInfo = new RaycastHit { m_Collider = c, m_Distance = d, m_Point = origin + dir * d, m_Normal = n };
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Purge();
            var result = new List<Collider>();
            float r2 = radius * radius;
            foreach (var c in colliders)
            {
                if (!Accept(c, layerMask, queryTriggerInteraction)) continue;
                if (c.bounds.SqrDistance(position) > r2) continue;
                if ((c.ClosestPoint(position) - position).sqrMagnitude <= r2) result.Add(c);
            }
            return result.ToArray();
        }

        // The query box is taken as its world bounds (an oriented box is widened to its enclosing axis-aligned box).
        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layermask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            if (Quaternion.Dot(orientation, orientation) < 1e-6f) orientation = Quaternion.identity;
            Vector3 e = new Vector3(Math.Abs(halfExtents.x), Math.Abs(halfExtents.y), Math.Abs(halfExtents.z));
            Vector3 ax = orientation * Vector3.right, ay = orientation * Vector3.up, az = orientation * Vector3.forward;
            var we = new Vector3(
                Math.Abs(ax.x) * e.x + Math.Abs(ay.x) * e.y + Math.Abs(az.x) * e.z,
                Math.Abs(ax.y) * e.x + Math.Abs(ay.y) * e.y + Math.Abs(az.y) * e.z,
                Math.Abs(ax.z) * e.x + Math.Abs(ay.z) * e.y + Math.Abs(az.z) * e.z);
            var query = new Bounds(center, we * 2f);
            Purge();
            foreach (var c in colliders)
            {
                if (!Accept(c, layermask, queryTriggerInteraction)) continue;
                if (query.Intersects(c.bounds)) return true;
            }
            return false;
        }

        // ---------- the physics step (called by the engine once per fixed step) ----------
        public static void Step()
        {
            Purge();
            live.Clear();
            foreach (var c in colliders)
            {
                if (!c.Live) continue;
                var rb = c.attachedRigidbody;
                live.Add(new Entry { collider = c, bounds = c.bounds, rb = rb, trigger = c.isTrigger, dynamic = rb != null && !rb.isKinematic });
            }
            Simulate();
            live.Sort((p, q) => p.bounds.min.x.CompareTo(q.bounds.min.x));

            nextTouching.Clear();
            nextSet.Clear();
            for (int i = 0; i < live.Count; i++)
            {
                Entry a = live[i];
                float reach = a.bounds.max.x + ContactSkin;
                for (int j = i + 1; j < live.Count; j++)
                {
                    Entry b = live[j];
                    if (b.bounds.min.x > reach) break;
                    if (a.collider.owner == b.collider.owner) continue;
                    if (a.rb != null && ReferenceEquals(a.rb, b.rb)) continue;
                    bool trigger = a.trigger || b.trigger;
                    bool overlap;
                    if (trigger)
                    {
                        // As in Unity, trigger messages need a rigidbody (kinematic or not) on one side.
                        if (a.rb == null && b.rb == null) continue;
                        overlap = a.bounds.Intersects(b.bounds);
                    }
                    else
                    {
                        if (!a.dynamic && !b.dynamic) continue;
                        Bounds ab = a.bounds;
                        ab.Expand(ContactSkin * 2f);
                        overlap = ab.Intersects(b.bounds);
                    }
                    if (!overlap) continue;
                    var pair = new Pair { a = a.collider, b = b.collider, trigger = trigger };
                    if (nextSet.Add(pair)) nextTouching.Add(pair);
                }
            }

            var events = new List<(Pair pair, string message)>();
            foreach (var p in touching)
                if (!nextSet.Contains(p)) events.Add((p, p.trigger ? "OnTriggerExit" : "OnCollisionExit"));
            foreach (var p in nextTouching)
            {
                if (!touchingSet.TryGetValue(p, out var old)) events.Add((p, p.trigger ? "OnTriggerEnter" : "OnCollisionEnter"));
                else if (old.trigger != p.trigger)
                {
                    events.Add((old, old.trigger ? "OnTriggerExit" : "OnCollisionExit"));
                    events.Add((p, p.trigger ? "OnTriggerEnter" : "OnCollisionEnter"));
                }
                else if (!p.trigger) events.Add((p, "OnCollisionStay"));
            }

            (touching, nextTouching) = (nextTouching, touching);
            (touchingSet, nextSet) = (nextSet, touchingSet);

            foreach (var (pair, message) in events)
            {
                Dispatch(pair.a, pair.b, message, pair.trigger);
                Dispatch(pair.b, pair.a, message, pair.trigger);
            }
        }

        // Bodies move before contacts are reported: each dynamic body integrates what was asked of it, and one that
        // comes down into a solid (non-trigger) collider rests on its top.
        static void Simulate()
        {
            var bodies = new List<Rigidbody>();
            foreach (var e in live)
                if (e.dynamic && !bodies.Contains(e.rb)) bodies.Add(e.rb);
            foreach (var rb in bodies)
            {
                Bounds? shape = null;
                foreach (var e in live)
                {
                    if (e.trigger || !ReferenceEquals(e.rb, rb)) continue;
                    Bounds s = shape ?? e.bounds;
                    s.Encapsulate(e.bounds);
                    shape = s;
                }
                Vector3 step = rb.Integrate(Time.fixedDeltaTime);
                if (shape == null) continue;
                Bounds before = shape.Value, after = new Bounds(before.center + step, before.size);
                float lift = 0f;
                // Only a body coming down onto the top of a solid is stopped; motion into a
                // solid's sides or underside passes straight through, whereas Unity pushes bodies
                // out of solids in every direction.
                foreach (var o in live)
                {
                    if (o.trigger || ReferenceEquals(o.rb, rb)) continue;
                    float top = o.bounds.max.y;
                    if (before.min.y < top - ContactSkin || after.min.y >= top) continue;
                    if (after.max.x <= o.bounds.min.x || after.min.x >= o.bounds.max.x || after.max.z <= o.bounds.min.z || after.min.z >= o.bounds.max.z) continue;
                    lift = Math.Max(lift, top - after.min.y);
                }
                if (lift > 0f) rb.Land(lift);
            }
            for (int i = 0; i < live.Count; i++)
            {
                Entry e = live[i];
                if (e.rb == null) continue;
                e.bounds = e.collider.bounds;
                live[i] = e;
            }
        }

        // Sends the message to the scripts on self's object, and on its rigidbody's object when that is another one.
        static void Dispatch(Collider self, Collider other, string message, bool trigger)
        {
            GameObject go = self.owner;
            if (go == null || go.destroyed) return;
            Rigidbody rb = self.attachedRigidbody;
            object arg = other;
            if (!trigger)
            {
                Rigidbody orb = other.attachedRigidbody;
                Vector3 v = rb != null ? rb.velocity : Vector3.zero;
                Vector3 ov = orb != null ? orb.velocity : Vector3.zero;
                arg = new Collision { collider = other, rigidbody = orb, relativeVelocity = v - ov };
            }
            Send(go, message, arg);
            if (rb != null && rb.owner != null && rb.owner != go) Send(rb.owner, message, arg);
        }

        static void Send(GameObject go, string message, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb.destroyed) continue;
                Engine.SendMessageTo(mb, message, arg);
            }
        }

        // Called by the engine on a world reset: forgets every contact and destroyed collider.
        public static void ResetState()
        {
            Purge();
            touching.Clear();
            nextTouching.Clear();
            touchingSet.Clear();
            nextSet.Clear();
            live.Clear();
        }
    }
}
