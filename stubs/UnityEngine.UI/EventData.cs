// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData and PointerEventData: the data passed to
// UI event handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public GameObject selectedObject
        {
            get { return m_EventSystem == null ? null : m_EventSystem.currentSelectedGameObject; }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        /// <summary>Screen position of the pointer, in pixels.</summary>
        public Vector2 position { get; set; }
    }
}
