using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the open modal windows in the order they opened. The back key (Escape; Android's back
/// button) closes the most recent one through its close button.
/// </summary>
public class BackTracker : MonoBehaviour
{
    /// <summary>
    /// Used as a stack, newest last; a window closed out of order is taken from the middle.
    /// </summary>
    private static readonly List<ModalWindow> openWindows = new List<ModalWindow>();

    /// <summary>
    /// Every ModalWindow reports here when it is enabled (isOpen true) and disabled.
    /// </summary>
    public static void OnModalWindowStateChangeEvent(ModalWindow window, bool isOpen)
    {
        openWindows.Remove(window);
        if (isOpen)
        {
            openWindows.Add(window);
        }
    }

    private void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape))
            return;

        // Windows destroyed with their scene never reported closing.
        openWindows.RemoveAll(window => window == null);
        if (openWindows.Count == 0)
            return;

        openWindows[openWindows.Count - 1].TriggerEvent();
    }
}
