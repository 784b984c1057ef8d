using DG.Tweening;
using UnityEngine;

/// <summary>
/// Tap effect for a button: it bumps up and back, and the shared button particle plays on it.
/// </summary>
public class ButtonTapFeedback : MonoBehaviour
{
    [SerializeField] private float bumpScale = 1.1f;
    [SerializeField] private float bumpDuration = 0.08f;

    private Vector3 defaultScale;
    private bool scaleCaptured;

    public void ShowTapEffect()
    {
        // The resting scale is taken on the first tap, before any bump has changed it.
        if (!scaleCaptured)
        {
            defaultScale = transform.localScale;
            scaleCaptured = true;
        }

        // A bump still running is finished first, so quick taps never leave the button enlarged.
        transform.DOKill(true);
        transform.localScale = defaultScale;
        transform.DOScale(defaultScale * bumpScale, bumpDuration).SetLoops(2, LoopType.Yoyo);

        Singleton<UIManager>.Instance.ShowButtonFeedback(transform);
    }
}
