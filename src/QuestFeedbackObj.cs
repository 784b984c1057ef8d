using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown when a quest with a reward is completed: the quest's icon pops in, holds, then fades
/// and the object switches itself off.
/// </summary>
public class QuestFeedbackObj : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private CanvasGroup cnvGrp;
    [SerializeField] private float popDuration = 0.3f;
    [SerializeField] private float holdDuration = 1f;
    [SerializeField] private float fadeDuration = 0.4f;

    private Sequence sequence;

    public void ShowFeedback(Sprite questIcon)
    {
        if (sequence != null)
        {
            sequence.Kill();
        }

        gameObject.SetActive(true);
        icon.sprite = questIcon;
        cnvGrp.alpha = 0f;
        icon.rectTransform.localScale = Vector3.zero;

        sequence = DOTween.Sequence();
        sequence.Insert(0f, cnvGrp.DOFade(1f, popDuration));
        sequence.Insert(0f, icon.rectTransform.DOScale(Vector3.one, popDuration).SetEase(Ease.OutBack));
        sequence.Insert(popDuration + holdDuration, cnvGrp.DOFade(0f, fadeDuration));
        sequence.OnComplete(() =>
        {
            sequence = null;
            gameObject.SetActive(false);
        });
    }
}
