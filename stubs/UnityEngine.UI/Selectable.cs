// Stand-in for Unity's UnityEngine.UI.Selectable: base of the pressable controls, with interactable
// (also switched off by a parent CanvasGroup) and the host's way to press one (Click).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>Own interactable, and no enabled CanvasGroup above it (up to one ignoring its parents) turning it off.</summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable && GroupsAllow(false);
        }

        /// <summary>
        /// The host's tap on this control: when it is active, interactable and not under a CanvasGroup that
        /// stops raycasts, sends pointer down, pointer up and click to its object's handlers, as a real tap
        /// does (a Button then raises onClick, a Toggle flips). Returns whether the tap reached the control.
        /// </summary>
        public bool Click()
        {
            if (!IsActive() || !IsInteractable() || !GroupsAllow(true))
            {
                return false;
            }
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(gameObject, eventData, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(gameObject, eventData, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(gameObject, eventData, ExecuteEvents.pointerClickHandler);
            return true;
        }

        private bool GroupsAllow(bool raycasts)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group == null || !group.enabled)
                {
                    continue;
                }
                if (!(raycasts ? group.blocksRaycasts : group.interactable))
                {
                    return false;
                }
                if (group.ignoreParentGroups)
                {
                    break;
                }
            }
            return true;
        }
    }
}
