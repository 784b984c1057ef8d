// Stand-in for Unity's UnityEngine.UI.ScrollRect: holds the scrolled content (moved by the game's own
// tweens); there is no drag scrolling.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }
    }
}
