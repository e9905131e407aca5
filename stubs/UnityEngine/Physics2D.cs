// Stands in for Unity's engine: the 2D physics query the game makes. RaycastAll with direction zero (the game's only
// use) finds the enabled BoxCollider2Ds of active objects that hold the point. A box is its size around its offset,
// placed and scaled by its transform (rotation is not applied).
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        private Vector2 m_Offset;

        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        internal abstract bool OverlapPoint(Vector2 point);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        private Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override bool OverlapPoint(Vector2 point)
        {
            Vector3 center = transform.TransformPoint(offset);
            Vector3 scale = transform.lossyScale;
            return Mathf.Abs(point.x - center.x) <= Mathf.Abs(m_Size.x * scale.x) / 2f
                && Mathf.Abs(point.y - center.y) <= Mathf.Abs(m_Size.y * scale.y) / 2f;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Component c in Engine.components)
            {
                Collider2D collider = c as Collider2D;
                if (collider == null || !collider.enableCalled || !collider.OverlapPoint(origin)) continue;
                RaycastHit2D hit = new RaycastHit2D();
                hit.collider = collider;
                hits.Add(hit);
            }
            return hits.ToArray();
        }
    }
}
