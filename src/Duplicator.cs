using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Tutorial overlay: copies of real buttons are placed on top and pointed at, and each copy removes
/// itself when clicked.
/// </summary>
public class Duplicator : MonoBehaviour {

    /// <summary>
    /// Sets whether the dupolicator is currently active
    /// </summary>
    public bool isOverlayActive { get { return gameObject.activeInHierarchy; } }
    /// <summary>
    /// The main pointer of the dupicator
    /// </summary>
    [SerializeField]
    private RectTransform pointer;
    /// <summary>
    /// The second pointer of the duplicator for double-btn duplication
    /// </summary>
    [SerializeField]
    private RectTransform pointer_2;
    /// <summary>
    /// All the objects currently active on the dupicator screen
    /// </summary>
    private List<GameObject> activeObjs = new List<GameObject>();

    public void ShowOverlay() {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Duplicates the passed UI game object
    /// </summary>
    /// <param name="obj">The object</param>
    /// <param name="hidePointers">Whether to hide the duplicator pointers after a selection</param>
    /// <param name="hideOnRemove">Whether to the hide entire duplicator overlay after a selection</param>
    /// <returns>The reference of the clone object</returns>
    public GameObject Duplicate(GameObject obj, bool hidePointers, bool hideOnRemove) {
        ShowOverlay();
        //Create a clone object, set the parent, scale and anchor proprties to match
        GameObject clone = Instantiate(obj, obj.transform.position, obj.transform.rotation);
        RectTransform rt1 = obj.GetComponent<RectTransform>();
        RectTransform rt2 = clone.GetComponent<RectTransform>();

        // Reparenting before copying scale and anchors keeps these values relative to the overlay.
        clone.transform.SetParent(transform);
        clone.transform.localScale = obj.transform.localScale;
        rt2.anchorMax = rt1.anchorMax;
        rt2.anchorMin = rt1.anchorMin;
        rt2.pivot = rt1.pivot;
        rt2.sizeDelta = rt1.sizeDelta;

        //Register events for removal of the object upon selection
        clone.GetComponent<Button>().onClick.AddListener(() => RemoveObject(clone, hidePointers, hideOnRemove));
        activeObjs.Add(clone);

        //Show the smaller pointer for 'selection' of element, horizontally centered to element
        ShowPointer(rt2, pointer);

        return clone;
    }

    /// <summary>
    /// Duplicates the passed UI game object
    /// </summary>
    /// <param name="obj">The object</param>
    /// <returns>The reference of the clone object</returns>
    public GameObject Duplicate(GameObject obj) {
        return Duplicate(obj, true, false);
    }

    /// <summary>
    /// Duplicates the passed UI game object
    /// </summary>
    /// <param name="obj">The object</param>
    /// <param name="hideOnRemove">Whether to the hide entire duplicator overlay after a selection</param>
    /// <returns>The reference of the clone object</returns>
    public GameObject Duplicate(GameObject obj, bool hideOnRemove) {
        return Duplicate(obj, true, hideOnRemove);
    }

    /// <summary>
    /// Shows a UI pointer above the selected object, matched to its resolution
    /// </summary>
    /// <param name="goRect">The gameObject to show the pointer on</param>
    /// <param name="pointerObj">The pointer</param>
    private void ShowPointer(RectTransform goRect, RectTransform pointerObj)
    {
        pointerObj.anchorMin = goRect.anchorMin;
        pointerObj.anchorMax = goRect.anchorMax;
        pointerObj.pivot = goRect.pivot;

        // The pointer is placed 25 units above the target's top, using the target's own anchors
        // and pivot. This assumes both share a parent coordinate space.
        pointerObj.anchoredPosition = new Vector2(goRect.anchoredPosition.x, goRect.anchoredPosition.y + goRect.rect.height + 25f);
        // Moving it to the last sibling draws the pointer above the clones.
        pointerObj.SetAsLastSibling();
        pointerObj.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the 1st pointer above the selected object, matched to its resolution
    /// </summary>
    /// <param name="goRect">The gameObject to show the pointer on</param>
    public void ShowPointer1(RectTransform goRect) {
        ShowPointer(goRect, pointer);
    }

    /// <summary>
    /// Shows the 2nd pointer above the selected object, matched to its resolution
    /// <para>Ensure that pointer 1 is also shown.</para>
    /// </summary>
    /// <param name="goRect">The gameObject to show the pointer on</param>
    public void ShowPointer2(RectTransform goRect) {
        ShowPointer(goRect, pointer_2);
    }

    /// <summary>
    /// Hides both the pointers.
    /// </summary>
    public void HidePointers() {
        pointer.gameObject.SetActive(false);
        pointer_2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes the UI object from the list and, destroys it.
    /// </summary>
    /// <param name="obj">The object</param>
    /// <param name="hidePointers">Whether to hide the pointers</param>
    /// <param name="hide">whether to hide the entire duplicator screen</param>
    public void RemoveObject(GameObject obj, bool hidePointers, bool hide) {
        // The listener added in Duplicate is a lambda and is not removed here. Destroying the
        // object discards it anyway.
        obj.GetComponent<Button>().onClick.RemoveListener(Hide);
        activeObjs.Remove(obj);
        Destroy(obj);

        if(hidePointers) {
            HidePointers();
        }

        if (hide) {
            Hide();
        }
    }

    /// <summary>
    /// Removes all the objects.
    /// </summary>
    public void RemoveAll() {
        // The loop runs backwards because RemoveObject removes entries from activeObjs.
        for (int i = activeObjs.Count - 1; i >= 0; i--) {
            RemoveObject(activeObjs[i], true, false);
        }

        HidePointers();
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
