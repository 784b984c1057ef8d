/*
 * Shows a smoothed frame time and frame rate in a text field, refreshed every frame.
 */
using UnityEngine;
using TMPro;


public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;
    public TextMeshProUGUI FPSText;

    void Update()
    {
        // Moves the average 10% toward the latest frame time, which damps jitter.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        FPSText.text = string.Format("{0} ms {1} fps", msec.ToString("F1"), fps.ToString("F1"));
    }
}
