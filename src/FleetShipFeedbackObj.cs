using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A new fleet ship joining: its icon and name in its colour pop in, hold, then fade,
/// and the object switches itself off. Only one shows at a time; callers wait while isPlaying.
/// </summary>
public class FleetShipFeedbackObj : MonoBehaviour
{
    public bool isPlaying;

    [SerializeField] private Image icon;
    [SerializeField] private TextMeshProUGUI nameTxt;
    [SerializeField] private Image glow;
    [SerializeField] private CanvasGroup cnvGrp;
    [SerializeField] private float popDuration = 0.3f;
    [SerializeField] private float holdDuration = 1.5f;
    [SerializeField] private float fadeDuration = 0.4f;

    public void Show(Sprite sprite, string shipName, Color color)
    {
        isPlaying = true;
        gameObject.SetActive(true);

        icon.sprite = sprite;
        nameTxt.text = shipName;
        nameTxt.color = color;
        glow.color = color;

        cnvGrp.alpha = 0f;
        icon.rectTransform.localScale = Vector3.zero;

        Sequence sequence = DOTween.Sequence();
        sequence.Insert(0f, cnvGrp.DOFade(1f, popDuration));
        sequence.Insert(0f, icon.rectTransform.DOScale(Vector3.one, popDuration).SetEase(Ease.OutBack));
        sequence.Insert(popDuration + holdDuration, cnvGrp.DOFade(0f, fadeDuration));
        sequence.OnComplete(Finish);
    }

    private void Finish()
    {
        gameObject.SetActive(false);
        isPlaying = false;
    }
}
