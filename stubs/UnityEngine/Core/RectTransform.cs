// Stand-in for Unity's UnityEngine.RectTransform: a Transform with UI layout values. Kept simple:
// anchoredPosition is the local position's x/y; rect is sized from sizeDelta plus, for stretched anchors, the
// parent's rect. A GameObject gets one with AddComponent<RectTransform>() (replacing its Transform), with
// new GameObject(name, typeof(RectTransform)) or through a UI component's [RequireComponent].

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        private RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        private Vector2 ParentSize
        {
            get
            {
                RectTransform parentRect = m_Parent as RectTransform;
                return parentRect == null ? Vector2.zero : parentRect.rect.size;
            }
        }

        /// <summary>The rectangle in local space, around the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 parentSize = ParentSize;
                float width = parentSize.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float height = parentSize.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * width, -m_Pivot.y * height, width, height);
            }
        }

        internal override void CopyPoseFrom(Transform other)
        {
            base.CopyPoseFrom(other);
            RectTransform r = other as RectTransform;
            if (r != null)
            {
                m_AnchorMin = r.m_AnchorMin;
                m_AnchorMax = r.m_AnchorMax;
                m_SizeDelta = r.m_SizeDelta;
                m_Pivot = r.m_Pivot;
            }
        }
    }
}
