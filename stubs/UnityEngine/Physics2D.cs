// Stand-in for the Unity engine: 2D colliders, trigger and collision messages, and circle casts. No solving, no blocking.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

        // The world shape, refreshed before each use: a circle or an axis-aligned box.
        internal bool circle;
        internal Vector2 center, half;
        internal float worldRadius;
        internal abstract void UpdateShape();

        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy && !gameObject.isAsset;
    }

    /// <summary>World radius = radius * max(|lossy scale x|, |lossy scale y|), centred on the transform.</summary>
    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }

        internal override void UpdateShape()
        {
            Vector3 s = transform.lossyScale;
            circle = true;
            // The circle is centred on the transform's position because this collider has no
            // offset; Unity's Collider2D adds its offset to the centre.
            center = transform.position;
            worldRadius = m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }
    }

    /// <summary>Axis aligned (rotation ignored): size * |lossy scale|, centred on the transform.</summary>
    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }

        internal override void UpdateShape()
        {
            Vector3 s = transform.lossyScale;
            // The box is centred on the transform's position because this collider has no offset;
            // Unity's Collider2D adds its offset to the centre.
            center = transform.position;
            half = new Vector2(m_Size.x * Math.Abs(s.x) / 2, m_Size.y * Math.Abs(s.y) / 2);
        }
    }

    /// <summary>What the other side of a collision is.</summary>
    public sealed class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider.transform;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        /// <summary>Null when nothing was hit.</summary>
        public Transform transform => collider == null ? null : collider.transform;
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        internal const int DefaultRaycastLayers = ~(1 << 2);
        static readonly bool[,] ignored = new bool[32, 32];
        /// <summary>Trigger pairs overlapping in the last frame, by the two colliders' ids.</summary>
        static readonly Dictionary<long, (Collider2D a, Collider2D b)> contacts = new Dictionary<long, (Collider2D, Collider2D)>();

        /// <summary>The project's layer collision matrix: pairs on ignored layers never meet.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        /// <summary>
        /// The nearest collider on the mask's layers that the circle meets moving from origin along direction
        /// within distance; one it starts in is hit at distance 0. A zero direction is an overlap test. Triggers count.
        /// </summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction,
            float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = Cast(origin, radius, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : default;
        }

        /// <summary>Every hit of the cast, nearest first.</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction,
            float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, radius, direction, distance, layerMask).ToArray();

        static List<RaycastHit2D> Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.sqrMagnitude > 0 ? direction.normalized : Vector2.zero;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in LiveColliders(layerMask))
            {
                float t = Sweep(c, origin, d, radius);
                if (t < 0 || t > distance) continue;
                Vector2 q = origin + d * t;
                hits.Add(new RaycastHit2D { collider = c, distance = t, point = ClosestPoint(c, q) });
            }
            return hits.OrderBy(h => h.distance).ToList(); // stable: ties keep creation order
        }

        static List<Collider2D> LiveColliders(int layerMask = -1)
        {
            var list = new List<Collider2D>();
            foreach (Collider2D c in World.colliders)
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Live) { c.UpdateShape(); list.Add(c); }
            return list;
        }

        static Vector2 ClosestPoint(Collider2D c, Vector2 p)
        {
            if (c.circle)
            {
                Vector2 v = p - c.center;
                return v.sqrMagnitude > 0 ? c.center + v.normalized * c.worldRadius : c.center;
            }
            return new Vector2(Math.Clamp(p.x, c.center.x - c.half.x, c.center.x + c.half.x),
                               Math.Clamp(p.y, c.center.y - c.half.y, c.center.y + c.half.y));
        }

        /// <summary>Distance along d (unit or zero) at which a circle of radius r from o first touches c; -1 for none.</summary>
        static float Sweep(Collider2D c, Vector2 o, Vector2 d, float r)
        {
            if (c.circle) return RayCircle(o, d, c.center, c.worldRadius + r);
            // Quick rejection with the box's bounding circle.
            Vector2 m = c.center - o;
            float reach = c.half.magnitude + r, along = Vector2.Dot(m, d);
            if (along < -reach || Math.Abs(m.x * d.y - m.y * d.x) > reach || (d.sqrMagnitude == 0 && m.magnitude > reach)) return -1;
            if ((ClosestPoint(c, o) - o).sqrMagnitude <= r * r) return 0;
            if (d.sqrMagnitude == 0) return -1;
            // The box grown by r is a rounded box: two slabs and four corner circles.
            float best = -1;
            void Take(float t) { if (t >= 0 && (best < 0 || t < best)) best = t; }
            Take(RayBox(o, d, c.center, new Vector2(c.half.x + r, c.half.y)));
            Take(RayBox(o, d, c.center, new Vector2(c.half.x, c.half.y + r)));
            for (int sx = -1; sx <= 1; sx += 2)
                for (int sy = -1; sy <= 1; sy += 2)
                    Take(RayCircle(o, d, c.center + new Vector2(sx * c.half.x, sy * c.half.y), r));
            return best;
        }

        static float RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            Vector2 m = o - c;
            float cc = m.sqrMagnitude - r * r;
            if (cc <= 0) return 0;
            float b = Vector2.Dot(m, d);
            if (d.sqrMagnitude == 0 || b > 0) return -1;
            float disc = b * b - cc;
            return disc < 0 ? -1 : Math.Max(0, -b - (float)Math.Sqrt(disc));
        }

        static float RayBox(Vector2 o, Vector2 d, Vector2 c, Vector2 h)
        {
            float tMin = 0, tMax = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, ci = i == 0 ? c.x : c.y, hi = i == 0 ? h.x : h.y;
                if (Math.Abs(di) < 1e-9f)
                {
                    if (Math.Abs(oi - ci) > hi) return -1;
                    continue;
                }
                float t1 = (ci - hi - oi) / di, t2 = (ci + hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return -1;
            }
            return tMin;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a.circle && b.circle)
            {
                float r = a.worldRadius + b.worldRadius;
                return (a.center - b.center).sqrMagnitude < r * r;
            }
            if (a.circle || b.circle)
            {
                Collider2D c = a.circle ? a : b, box = a.circle ? b : a;
                return (ClosestPoint(box, c.center) - c.center).sqrMagnitude < c.worldRadius * c.worldRadius;
            }
            return Math.Abs(a.center.x - b.center.x) < a.half.x + b.half.x && Math.Abs(a.center.y - b.center.y) < a.half.y + b.half.y;
        }

        static bool IsAncestor(Transform a, Transform b)
        {
            for (Transform t = b.m_Parent; t != null; t = t.m_Parent)
                if (t == a) return true;
            return false;
        }

        static bool HasCollisionReceiver(GameObject g)
        {
            foreach (Component c in g.components)
                if (c is MonoBehaviour b && b.msgs.OnCollisionStay2D != null) return true;
            return false;
        }

        /// <summary>
        /// The frame's physics step: trigger Enter/Stay/Exit for pairs with a trigger, and
        /// OnCollisionStay2D for overlapping solid pairs where one side has a receiver.
        /// </summary>
        internal static void Step()
        {
            List<Collider2D> cols = LiveColliders();
            var receiver = new bool[cols.Count];
            for (int i = 0; i < cols.Count; i++) receiver[i] = HasCollisionReceiver(cols[i].gameObject);
            var now = new HashSet<long>();
            for (int i = 0; i < cols.Count; i++)
            {
                Collider2D a = cols[i];
                if (!a.isTrigger && !receiver[i]) continue;
                for (int j = 0; j < cols.Count; j++)
                {
                    Collider2D b = cols[j];
                    if (j == i || ((b.isTrigger || receiver[j]) && j < i)) continue; // each pair once
                    GameObject ga = a.gameObject, gb = b.gameObject;
                    if (!Overlap(a, b) || ReferenceEquals(ga, gb) || ignored[ga.layer, gb.layer] ||
                        IsAncestor(a.transform, b.transform) || IsAncestor(b.transform, a.transform))
                        continue;
                    // Trigger messages go out for any overlapping pair with a trigger side, with
                    // no Rigidbody2D involved; Unity sends trigger messages only when at least one
                    // of the two colliders has a Rigidbody2D.
                    if (a.isTrigger || b.isTrigger)
                    {
                        long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                        now.Add(key);
                        bool stay = contacts.ContainsKey(key);
                        if (!stay) contacts[key] = (a, b);
                        Send(a, b, stay ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                        Send(b, a, stay ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                    }
                    else
                    {
                        // Only OnCollisionStay2D is ever sent, and Collision2D carries just the
                        // other collider; Unity also sends OnCollisionEnter2D and
                        // OnCollisionExit2D, needs a Rigidbody2D on one side, and gives contact
                        // points and relative velocity.
                        SendCollision(a, b);
                        SendCollision(b, a);
                    }
                }
            }
            foreach (var entry in new List<KeyValuePair<long, (Collider2D a, Collider2D b)>>(contacts))
            {
                if (now.Contains(entry.Key)) continue;
                contacts.Remove(entry.Key);
                var (a, b) = entry.Value;
                if (a.Live) Send(a, b, "OnTriggerExit2D");
                if (b.Live) Send(b, a, "OnTriggerExit2D");
            }
        }

        internal static void Clear() => contacts.Clear();

        static void Send(Collider2D self, Collider2D other, string message)
        {
            foreach (Component c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed)
                    b.Send(message == "OnTriggerEnter2D" ? b.msgs.OnTriggerEnter2D
                        : message == "OnTriggerStay2D" ? b.msgs.OnTriggerStay2D : b.msgs.OnTriggerExit2D, message, other);
        }

        static void SendCollision(Collider2D self, Collider2D other)
        {
            var collision = new Collision2D { collider = other };
            foreach (Component c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) b.Send(b.msgs.OnCollisionStay2D, "OnCollisionStay2D", collision);
        }
    }
}
