/*
 * Scales the drag threshold of the EventSystem on this object by screen DPI at startup.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragCorrector : MonoBehaviour
{
    [ReadOnly]
    public int dragTH;
    public int baseTH = 6;
    public int basePPI = 210;

    void Start()
    {
        // Integer math: 420 dpi gives 6*420/210 = 12 pixels.
        dragTH = baseTH * (int)Screen.dpi / basePPI;

        EventSystem eventSystem = GetComponent<EventSystem>();
        if (eventSystem != null)
        {
            eventSystem.pixelDragThreshold = dragTH;
        }
    }
}
