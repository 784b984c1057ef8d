/*
 * Moves a UI element on an elliptical drift around the position it had when StartFloat was called.
 * StartFloat picks target amplitudes and speeds, optionally jittered, and zeroes the amplitudes;
 * Update then ramps them toward the targets and offsets the anchored position by cosine on X and
 * sine on Y.
 */
using UnityEngine;

public class UIFloat : MonoBehaviour
{
    [SerializeField] private bool randomize = true;
    [SerializeField] private float amplitudeX;
    [SerializeField] private float amplitudeY;
    [SerializeField] private float speedX;
    [SerializeField] private float speedY;
    private float rangeValue = 0.02f;
    private RectTransform selfTransform;
    private Vector2 tempPos;
    private Vector2 defaultPosition;
    public bool isFloating = false;

    private float default_amplitudeX, default_amplitudeY, target_amplitudeX, target_amplitudeY;
    private float default_speedX, default_speedY;

    void Awake()
    {
        // The inspector values are kept because StartFloat overwrites the speed and amplitude
        // fields each time it runs.
        default_speedX = speedX;
        default_speedY = speedY;
        default_amplitudeX = amplitudeX;
        default_amplitudeY = amplitudeY;
        selfTransform = GetComponent<RectTransform>();
    }

    public void StartFloat()
    {
        defaultPosition = selfTransform.anchoredPosition;
        tempPos = defaultPosition;
        isFloating = true;
        if (randomize)
        {
            // Jitter is 0.02 either way on amplitude and 0.25 either way on speed; with randomize
            // off the speeds keep their current values.
            target_amplitudeX = Random.Range(default_amplitudeX - rangeValue, default_amplitudeX + rangeValue);
            target_amplitudeY = Random.Range(default_amplitudeY - rangeValue, default_amplitudeY + rangeValue);

            speedX = Random.Range(default_speedX - 0.25f, default_speedX + 0.25f);
            speedY = Random.Range(default_speedY - 0.25f, default_speedY + 0.25f);
        }
        else
        {
            target_amplitudeX = default_amplitudeX;
            target_amplitudeY = default_amplitudeY;
        }
        // Starting from zero amplitude keeps the element from jumping; at 0.25 per second a target
        // of 0.5 is reached after 2 s.
        amplitudeX = 0;
        amplitudeY = 0;
    }

    public void StopFloat()
    {
        // The element stays wherever the last frame left it rather than returning to its starting
        // position.
        isFloating = false;
    }

    void Update()
    {
        if (isFloating)
        {
            if (amplitudeX != target_amplitudeX)
            {
                amplitudeX = Mathf.MoveTowards(amplitudeX, target_amplitudeX, 0.25f * Time.deltaTime);
            }
            if (amplitudeY != target_amplitudeY)
            {
                amplitudeY = Mathf.MoveTowards(amplitudeY, target_amplitudeY, 0.25f * Time.deltaTime);
            }
            tempPos.x = defaultPosition.x + amplitudeX * Mathf.Cos(speedX * Time.time);
            tempPos.y = defaultPosition.y + amplitudeY * Mathf.Sin(speedY * Time.time);


            selfTransform.anchoredPosition = tempPos;
        }
    }
}
