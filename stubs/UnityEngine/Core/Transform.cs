// Stand-in for Unity's UnityEngine.Transform (with the Space enum and UnityException): the hierarchy (parent, SetParent, children
// sibling order, Find, foreach over children) and the pose: local position/rotation/scale and the world values
// derived through the parents (position, rotation, lossyScale, up/right/forward, TransformPoint, ...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1,
    }

    public class Transform : Component, IEnumerable
    {
        /// <summary>Root transforms in scene order.</summary>
        internal static readonly List<Transform> s_Roots = new List<Transform>();

        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        protected Transform()
        {
        }

        // ---- hierarchy ----

        internal List<Transform> SiblingList
        {
            get
            {
                if (m_Parent != null)
                {
                    return m_Parent.m_Children;
                }
                return Refs.IndexOf(s_Roots, this) >= 0 ? s_Roots : null;
            }
        }

        internal void LinkAsRoot()
        {
            m_Parent = null;
            s_Roots.Add(this);
        }

        internal void LinkTo(Transform parent)
        {
            if (parent == null)
            {
                LinkAsRoot();
                return;
            }
            m_Parent = parent;
            parent.m_Children.Add(this);
        }

        internal void Unlink()
        {
            if (!ReferenceEquals(m_Parent, null))
            {
                Refs.Remove(m_Parent.m_Children, this);
            }
            else
            {
                Refs.Remove(s_Roots, this);
            }
            m_Parent = null;
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (!ReferenceEquals(parent, null) && !Alive(parent))
            {
                parent = null;
            }
            if (ReferenceEquals(parent, m_Parent))
            {
                return;
            }
            if (parent != null && (ReferenceEquals(parent, this) || parent.IsChildOf(this)))
            {
                Debug.LogError("SetParent: '" + name + "' can't be parented to itself or one of its children.");
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            Unlink();
            LinkTo(parent);
            if (worldPositionStays)
            {
                rotation = worldRotation;
                position = worldPosition;
                m_LocalScale = parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
            }
            if (m_GameObject != null && !m_GameObject.m_Dying)
            {
                m_GameObject.UpdateActivation();
            }
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }
            return false;
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return m_Children[index];
        }

        /// <summary>The descendant at a path of child names separated by '/' (inactive ones too).</summary>
        public Transform Find(string n)
        {
            if (n == null)
            {
                throw new ArgumentNullException("n");
            }
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public int GetSiblingIndex()
        {
            List<Transform> siblings = SiblingList;
            return siblings == null ? 0 : Refs.IndexOf(siblings, this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = SiblingList;
            if (siblings == null)
            {
                return;
            }
            Refs.Remove(siblings, this);
            if (index < 0)
            {
                index = 0;
            }
            if (index > siblings.Count)
            {
                index = siblings.Count;
            }
            siblings.Insert(index, this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            return new ChildEnumerator(this);
        }

        // Walks the children by index, as Unity does (a child removed during the walk shifts the rest).
        private sealed class ChildEnumerator : IEnumerator
        {
            private readonly Transform m_Outer;
            private int m_Index = -1;

            public ChildEnumerator(Transform outer)
            {
                m_Outer = outer;
            }

            public object Current
            {
                get { return m_Outer.GetChild(m_Index); }
            }

            public bool MoveNext()
            {
                m_Index++;
                return m_Index < m_Outer.childCount;
            }

            public void Reset()
            {
                m_Index = -1;
            }
        }

        // ---- pose ----

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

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

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        /// <summary>World scale, ignoring the skew a rotated parent with uneven scale would give.</summary>
        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        /// <summary>
        /// This stub gives forward a getter only; in Unity it can also be set, which turns the
        /// transform so that its forward axis points along the given direction.
        /// </summary>
        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        /// <summary>Local point to world point, through every parent (translation, rotation, scale).</summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.World ? translation : TransformDirection(translation));
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers, Space.Self);
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion turn = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                m_LocalRotation = m_LocalRotation * turn;
            }
            else
            {
                rotation = turn * rotation;
            }
        }

        /// <summary>Copies the local pose (and, for RectTransforms, the layout values) from another transform.</summary>
        internal virtual void CopyPoseFrom(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
        }

        internal static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }

    /// <summary>Stand-in for Unity's UnityEngine.UnityException.</summary>
    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }
}
