/*
 * Reports its own enabling and disabling to BackTracker, and closes on request by sending a submit
 * event to its close button, skipped when that button is missing or not interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ModalWindow : MonoBehaviour
{
    public Button CloseButton;

    private void OnEnable()
    {
        BackTracker.OnModalWindowStateChangeEvent(this, true);
    }

    private void OnDisable()
    {
        BackTracker.OnModalWindowStateChangeEvent(this, false);
    }

    public void TriggerEvent()
    {
        if (CloseButton == null || !CloseButton.interactable)
        {
            return;
        }

        var pointerData = new PointerEventData(EventSystem.current);
        ExecuteEvents.Execute(CloseButton.gameObject, pointerData, ExecuteEvents.submitHandler);
    }
}
