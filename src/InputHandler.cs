using System;
using UnityEngine;

/// <summary>
/// Turns screen taps into game events: every tap raises OnAnyTapEvent, and OnScreenTappedEvent
/// gets the tapped point on the 2D game plane.
/// </summary>
public class InputHandler : Singleton<InputHandler>
{
    /// <summary>
    /// A plain field rather than an event, so the auto tapper can raise it too.
    /// </summary>
    public Action<Vector3> OnScreenTappedEvent;
    public Action OnAnyTapEvent;

    /// <summary>
    /// True while the screen is held down.
    /// </summary>
    public bool IsScreenPressed
    {
        get { return Input.GetMouseButton(0); }
    }

    private void Update()
    {
        if (!Input.GetMouseButtonDown(0))
        {
            return;
        }

        if (OnAnyTapEvent != null)
        {
            OnAnyTapEvent();
        }

        // Z is set to zero so the tap lands on the gameplay plane rather than at the camera's
        // depth.
        Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        position.z = 0;

        if (OnScreenTappedEvent != null)
        {
            OnScreenTappedEvent(position);
        }
    }
}
