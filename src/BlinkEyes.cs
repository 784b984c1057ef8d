/*
 * Holds sprite suffixes and interval settings for eye blinking on a UI Image. Start rebinds head
 * to this object's Image, and the Blink coroutine waits one frame and ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlinkEyes : MonoBehaviour
{
    public Image head;

    public string openEyesSpriteSuffix = "_Open";
    public string closedEyesSpriteSuffix = "_Closed";

    public float minInterval = 2.5f;
    public float maxInterval = 7.5f;

    void Start()
    {
        head = GetComponent<Image>();
    }

    public IEnumerator Blink()
    {
        yield return null;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
