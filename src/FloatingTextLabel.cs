/*
 * Shows a pooled text label that pops up over a world position, then grows, fades and drifts
 * before going back to the pool. Play places the label on the canvas, picks crit or normal
 * colours, scale and duration, and starts the clock. Update advances that clock each frame and
 * eases scale, colour and position. Once the clock reaches the duration, Despawn resets the label
 * and returns it to the "UIPool" pool.
 */
using TMPro;
using UnityEngine;

public class FloatingTextLabel : MonoBehaviour
{
    private float duration;
    [SerializeField] private Color defaultStartColor, defaultEndColor,critColor, critEndColor;
    private Color startColor, endColor;

    [SerializeField] private Vector3 startScale, defaultEndScale, critScale;
    private Vector3 endScale;

    public float defaultDuration = 0.75f;
    public float critDurationMultiplier = 1.0f;
    public Vector2 speed = Vector2.up;

    public TextMeshProUGUI text;

    public RectTransform rectTransform;

    public AnimationCurve colourCurve;

    private bool isPlaying; 
    private float currentDuration;

    /// <summary>
    /// Cached from the UIManager singleton on the first Play and reused for every later
    /// viewport-to-canvas conversion.
    /// </summary>
    private RectTransform CanvasRect;

    //Initialization
    public void Play(string s, Vector3 pos, bool isCrit, float targetScale = 0.0f)
    {
        text.text = s;
        if (CanvasRect == null)
        {
            CanvasRect = Singleton<UIManager>.Instance.GetComponent<RectTransform>();
        }

        Vector2 viewportPosition = Camera.main.WorldToViewportPoint(pos);
        // Turns the 0..1 viewport point into an offset from the canvas centre: on an 800 by 600
        // canvas, viewport (0.75, 0.5) gives (200, 0).
        Vector2 proportionalPosition = new Vector2(viewportPosition.x * CanvasRect.sizeDelta.x - CanvasRect.sizeDelta.x * 0.5f, viewportPosition.y * CanvasRect.sizeDelta.y - CanvasRect.sizeDelta.y * 0.5f);

        rectTransform.anchoredPosition = proportionalPosition;

        Reset();
        isPlaying = true;

        startColor = isCrit ? critColor : defaultStartColor;
        endColor = isCrit ? critEndColor : defaultEndColor;
        // A targetScale of zero means use the preset end scale; any other value, such as 1.5,
        // gives a uniform (1.5, 1.5, 1.5).
        if (targetScale == 0.0f)
        {
            endScale = isCrit ? critScale : defaultEndScale;
        }
        else
        {
            endScale = new Vector3(targetScale, targetScale, targetScale);
        }
        duration = isCrit ? defaultDuration * critDurationMultiplier : defaultDuration;
    }

    //Reset when FTL is about to despawn, IN CASE it is re-spawned and called upon later.
    public void Reset()
    {
        isPlaying = false;
        currentDuration = 0.0f;
        text.color = startColor;
        rectTransform.localScale = startScale;
    }

    public void Despawn()
    {
        Reset();
        if(PathologicalGames.PoolManager.Pools["UIPool"].IsSpawned(transform))
        {
            PathologicalGames.PoolManager.Pools["UIPool"].Despawn(transform);
        }
    }

    void Update()
    {
        if(isPlaying)
        {
            currentDuration += Time.deltaTime;

            //Lifetime
            if(currentDuration >= duration)
            {
                Despawn();
            }
            else
            {
                // Progress runs from 0 to 1 over the lifetime, so 0.375 s into a 0.75 s label
                // gives 0.5. Scale uses that value directly, while colour passes it through
                // colourCurve first.
                rectTransform.localScale = Vector3.Slerp(startScale, endScale,Mathf.InverseLerp(0.0f, duration, currentDuration));
                text.color = Color.Lerp(startColor,endColor, colourCurve.Evaluate(Mathf.InverseLerp(0.0f, duration, currentDuration)));
                Vector2 pos = new Vector2(rectTransform.anchoredPosition.x + speed.x * Time.deltaTime, rectTransform.anchoredPosition.y + speed.y * Time.deltaTime);
                rectTransform.anchoredPosition = pos;
            }

        }
    }
}
