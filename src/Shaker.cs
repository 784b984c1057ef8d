/*
 * Shakes the object by moving it around a circle of radius amplitude centred on the position it
 * had when the shake began; after shakeDuration seconds it is put back there.
 */
using UnityEngine;

public class Shaker : MonoBehaviour
{
    [SerializeField]
    private float intensity;
    [SerializeField]
    private float amplitude;
    [SerializeField]
    private float shakeDuration;

    private bool isShaking;
    private float shakeTimer;
    private float shakeIntensity;
    private Vector3 tempPos;
    private Vector3 defaultPosition;

    /// <summary>
    /// Twice the serialized intensity, for callers that pass it to Shake.
    /// </summary>
    public float doubleIntensity
    {
        get { return intensity * 2; }
    }

    // Update is called once per frame
    void Update()
    {
        if (isShaking)
        {
            if (shakeTimer >= shakeDuration)
            {
                shakeTimer = 0;
                isShaking = false;
                shakeIntensity = 0f;
                transform.position = defaultPosition;
            }
            else
            {
                // The angle is shakeIntensity × Time.time, and shakeIntensity drops by the frame
                // time each frame, so the rate of circling changes as the shake runs.
                tempPos.x = defaultPosition.x + (amplitude * Mathf.Cos(shakeIntensity * Time.time));
                tempPos.y = defaultPosition.y + (amplitude * Mathf.Sin(shakeIntensity * Time.time));
                transform.position = tempPos;
                shakeIntensity -= Time.deltaTime;
                shakeTimer += Time.deltaTime;
            }
        }
    }

    public void Shake(float newIntensity = 0)
    {
        // An argument of 0 selects the serialized intensity.
        if (newIntensity != 0)
            shakeIntensity = newIntensity;
        else
            shakeIntensity = intensity;
        // A shake started while another runs keeps the original rest position and restarts the
        // timer, so the object still returns to where the first shake began.
        if (!isShaking)
        {
            defaultPosition = transform.position;
            tempPos = defaultPosition;
        }

        isShaking = true;
        shakeTimer = 0;
    }


    public void StopShake()
    {
        isShaking = false;
    }
}
