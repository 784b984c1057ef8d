// Stand-in for Unity's UnityEngine.EventSystems.EventSystem. There is no UI raycasting here: the host
// presses controls by their object path (Selectable.Click), so the pointer is never over a UI object.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;

        [SerializeField] private int m_DragThreshold = 10;
        private GameObject m_CurrentSelected;

        /// <summary>The set event system, else the first active one in the scene (null if none).</summary>
        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    s_Current = FindObjectOfType<EventSystem>();
                }
                return s_Current;
            }
            set { s_Current = value; }
        }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            m_CurrentSelected = selected;
        }

        public bool IsPointerOverGameObject()
        {
            return false;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }
}
