// Stands in for Unity's engine: Transform and RectTransform, the scene hierarchy with positions, rotations and scales.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0
    }

    public class Transform : Component
    {
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        /// <summary>
        /// Here this is the plain product of local scales up the parent chain, which ignores
        /// rotation; Unity's value comes from the world matrix and differs under rotated parents
        /// with non-uniform scale.
        /// </summary>
        internal Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

        internal Vector3 TransformPoint(Vector3 point)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
                point = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, point) + t.m_LocalPosition;
            return point;
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            if (m_Parent != null) point = m_Parent.InverseTransformPoint(point);
            Vector3 p = Quaternion.Inverse(m_LocalRotation) * (point - m_LocalPosition);
            return new Vector3(Divide(p.x, m_LocalScale.x), Divide(p.y, m_LocalScale.y), Divide(p.z, m_LocalScale.z));
        }

        private static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

        public void Translate(float x, float y, float z, Space relativeTo)
        {
            position += new Vector3(x, y, z);
        }

        public Transform parent { get { return m_Parent; } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent) return;
            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (t == this)
                {
                    Debug.LogError("Can't set a transform's parent to itself or to one of its children.");
                    return;
                }
            }
            SetParentRaw(parent, worldPositionStays);
            Engine.Refresh(m_GameObject);
        }

        internal void SetParentRaw(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = parent;
            if (parent != null) parent.m_Children.Add(this);
            if (!worldPositionStays) return;
            position = worldPosition;
            rotation = worldRotation;
            Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
            m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        // A child by name, or a path of names "a/b/c"; inactive children included.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.m_Children.Find(child => child.m_GameObject.objectName == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetAsFirstSibling()
        {
            // A Transform with no parent is left where it is here, while Unity also reorders root
            // objects among the scene's roots.
            if (m_Parent == null) return;
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            if (m_Parent == null) return;
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Add(this);
        }
    }

    // A UI Transform. Its rectangle is sizeDelta around its centre, and anchoredPosition is the local position's
    // x and y (anchors and pivot stay at the centre).
    public sealed class RectTransform : Transform
    {
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

        internal RectTransform() { }

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Rect rect { get { return new Rect(-m_SizeDelta.x / 2f, -m_SizeDelta.y / 2f, m_SizeDelta.x, m_SizeDelta.y); } }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
