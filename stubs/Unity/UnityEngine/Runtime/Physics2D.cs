// Stand-in for Unity (UnityEngine): Collider2D, CircleCollider2D, BoxCollider2D, RaycastHit2D, Physics2D queries over the
// enabled 2D colliders of active objects (shapes placed through their transforms). Not the real engine.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] Vector2 m_Offset;
        [SerializeField] bool m_IsTrigger;
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public abstract bool OverlapPoint(Vector2 point);
        // Distance along the unit direction dir from origin to this shape (0 when origin is inside), or NaN.
        internal abstract float Intersect(Vector2 origin, Vector2 dir, float maxDistance);
        internal abstract Vector2 NormalAt(Vector2 point);
        public Bounds bounds { get { Vector2 h = HalfExtents(); return new Bounds(transform.TransformPoint(m_Offset), new Vector3(h.x * 2, h.y * 2, 0)); } }
        internal abstract Vector2 HalfExtents();
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }
        Vector2 Center => transform.TransformPoint(offset);
        float WorldRadius { get { Vector3 s = transform.lossyScale; return m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override Vector2 HalfExtents() => new Vector2(WorldRadius, WorldRadius);
        public override bool OverlapPoint(Vector2 p) => (p - Center).sqrMagnitude <= WorldRadius * WorldRadius;
        internal override Vector2 NormalAt(Vector2 p) => (p - Center).normalized;
        internal override float Intersect(Vector2 o, Vector2 d, float max)
        {
            Vector2 m = o - Center; float r = WorldRadius, c = Vector2.Dot(m, m) - r * r;
            if (c <= 0) return 0f;
            float b = Vector2.Dot(m, d), disc = b * b - c;
            if (b > 0 || disc < 0) return float.NaN;
            float t = -b - (float)Math.Sqrt(disc);
            return t <= max ? t : float.NaN;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }
        Vector2 Local(Vector2 p) => (Vector2)transform.InverseTransformPoint(p) - offset;
        internal override Vector2 HalfExtents() { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(m_Size.x * s.x) / 2, Math.Abs(m_Size.y * s.y) / 2); }
        public override bool OverlapPoint(Vector2 p) { Vector2 l = Local(p); return Math.Abs(l.x) <= m_Size.x / 2 && Math.Abs(l.y) <= m_Size.y / 2; }
        internal override Vector2 NormalAt(Vector2 p)
        {
            Vector2 l = Local(p); Vector2 n = Math.Abs(l.x) / Math.Max(1e-6f, m_Size.x) >= Math.Abs(l.y) / Math.Max(1e-6f, m_Size.y) ? new Vector2(Math.Sign(l.x), 0) : new Vector2(0, Math.Sign(l.y));
            return ((Vector2)(transform.rotation * n)).normalized;
        }
        internal override float Intersect(Vector2 o, Vector2 d, float max)
        {
            if (OverlapPoint(o)) return 0f;
            // In the box's local space the ray o + t*d stays affine in t, so t is the world distance.
            Vector2 lo = Local(o), ld = Local(o + d) - lo, h = m_Size / 2;
            float tmin = 0f, tmax = max;
            for (int i = 0; i < 2; i++)
            {
                float p = lo[i], v = ld[i];
                if (Math.Abs(v) < 1e-9f) { if (Math.Abs(p) > h[i]) return float.NaN; continue; }
                float t1 = (-h[i] - p) / v, t2 = (h[i] - p) / v;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return float.NaN;
            }
            return tmin;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public Vector2 centroid { get => point; set => point = value; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1;
        static bool InMask(Collider2D c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;
        static Collider2D[] All() => Array.FindAll(Object.FindObjectsOfType<Collider2D>(), c => c != null && c.isActiveAndEnabled);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D best = default; float bestT = float.PositiveInfinity;
            foreach (Collider2D c in All())
            {
                if (!InMask(c, layerMask)) continue;
                float t = d == Vector2.zero ? (c.OverlapPoint(origin) ? 0f : float.NaN) : c.Intersect(origin, d, distance);
                if (float.IsNaN(t) || t >= bestT) continue;
                bestT = t; Vector2 p = origin + d * t;
                best = new RaycastHit2D { collider = c, point = p, distance = t, fraction = float.IsInfinity(distance) || distance == 0 ? 0 : t / distance, normal = t == 0 ? -d : c.NormalAt(p) };
            }
            return best;
        }
        public static Collider2D OverlapPoint(Vector2 point) => OverlapPoint(point, DefaultRaycastLayers);
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            foreach (Collider2D c in All()) if (InMask(c, layerMask) && c.OverlapPoint(point)) return c;
            return null;
        }
        public static Collider2D[] OverlapPointAll(Vector2 point) => Array.FindAll(All(), c => c.OverlapPoint(point));
    }
}
