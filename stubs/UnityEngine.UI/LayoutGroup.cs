// Stand-in for Unity's UnityEngine.UI layout: LayoutGroup, HorizontalOrVerticalLayoutGroup,
// HorizontalLayoutGroup, VerticalLayoutGroup and LayoutRebuilder. No layout is computed: children keep
// the positions and sizes the scene code (or the game) gives them.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class LayoutRebuilder
    {
        /// <summary>Nothing to rebuild: no layout is computed here.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
