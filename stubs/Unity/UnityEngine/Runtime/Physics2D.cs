// Stand-in for Unity (UnityEngine): Collider2D, CircleCollider2D, RaycastHit2D, Physics2D queries over the
// enabled 2D colliders of active objects (shapes placed through their transforms). Not the real engine.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] Vector2 m_Offset;
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public abstract bool OverlapPoint(Vector2 point);
        // Distance along the unit direction dir from origin to this shape (0 when origin is inside), or NaN.
        internal abstract float Intersect(Vector2 origin, Vector2 dir, float maxDistance);
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }
        Vector2 Center => transform.TransformPoint(offset);
        float WorldRadius { get { Vector3 s = transform.lossyScale; return m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        public override bool OverlapPoint(Vector2 p) => (p - Center).sqrMagnitude <= WorldRadius * WorldRadius;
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

    /// <summary>
    /// Unlike Unity's RaycastHit2D, this one has no normal, fraction or transform and no implicit
    /// conversion to bool, so a miss shows only as a null collider and zero distance.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }
    }

    public static class Physics2D
    {
        const int DefaultRaycastLayers = -5;
        static bool InMask(Collider2D c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;
        static Collider2D[] All() => Array.FindAll(Object.FindObjectsOfType<Collider2D>(), c => c != null && c.isActiveAndEnabled);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D best = default; float bestT = float.PositiveInfinity;
            foreach (Collider2D c in All())
            {
                if (!InMask(c, layerMask)) continue;
                float t = d == Vector2.zero ? (c.OverlapPoint(origin) ? 0f : float.NaN) : c.Intersect(origin, d, distance);
                if (float.IsNaN(t) || t >= bestT) continue;
                bestT = t;
                best = new RaycastHit2D { collider = c, point = origin + d * t, distance = t };
            }
            return best;
        }
    }
}
