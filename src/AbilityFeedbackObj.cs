/*
 * Starts or restarts the banner. ShowFeedback may be called again while the banner is still
 * showing: it drops the running sequence and replays from the off-screen start. Despawn runs only
 * from that sequence's completion.
 */
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled banner naming the ability just used, in the ability's colours. It slides in, holds,
/// fades and returns itself to the "UIPool" pool.
/// </summary>
public class AbilityFeedbackObj : MonoBehaviour
{
    [SerializeField] private Image bg;
    [SerializeField] private TextMeshProUGUI txt;
    [SerializeField] private CanvasGroup cnvGrp;
    [SerializeField] private float slideDistance = 200f;
    [SerializeField] private float slideDuration = 0.25f;
    [SerializeField] private float holdDuration = 1f;
    [SerializeField] private float fadeDuration = 0.35f;

    private Sequence sequence;

    public void ShowFeedback(string text, Color color, Color txtColor)
    {
        txt.text = text;
        txt.color = txtColor;
        bg.color = color;

        if (sequence != null)
        {
            // Killing the old sequence keeps its completion from despawning the banner during the
            // new showing.
            sequence.Kill();
        }

        RectTransform rect = GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(-slideDistance, 0f);
        cnvGrp.alpha = 0f;

        sequence = DOTween.Sequence();
        sequence.Insert(0f, cnvGrp.DOFade(1f, slideDuration));
        sequence.Insert(0f, rect.DOAnchorPosX(0f, slideDuration).SetEase(Ease.OutQuad));
        // With the defaults, the fade-out starts at 0.25 + 1 = 1.25 s and ends at 1.6 s.
        sequence.Insert(slideDuration + holdDuration, cnvGrp.DOFade(0f, fadeDuration));
        sequence.OnComplete(Despawn);
    }

    private void Despawn()
    {
        // Cleared because the finished sequence no longer needs killing on the next ShowFeedback.
        sequence = null;
        // A banner that is already back in the pool is not despawned a second time.
        if (PoolManager.Pools["UIPool"].IsSpawned(transform))
        {
            PoolManager.Pools["UIPool"].Despawn(transform);
        }
    }
}
