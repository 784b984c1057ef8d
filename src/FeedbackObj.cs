using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;

/// <summary>
/// Pooled banner for game events (rewards, boss kills, sector clear and loading). Each
/// FeedbackType has its own art child; the message, if any, is written under it. The banner pops
/// in, holds, then rises while fading and returns itself to the "UIPool" pool.
/// </summary>
public class FeedbackObj : MonoBehaviour
{
    /// <summary>
    /// One child per FeedbackType, in the enum's order.
    /// </summary>
    [SerializeField] private GameObject[] typeVisuals;
    [SerializeField] private TextMeshProUGUI msgTxt;
    [SerializeField] private CanvasGroup cnvGrp;
    [SerializeField] private float popDuration = 0.25f;
    [SerializeField] private float holdDuration = 1.5f;
    /// <summary>
    /// The loading notice stays for the whole fade of the warp.
    /// </summary>
    [SerializeField] private float loadingHoldDuration = 3f;
    [SerializeField] private float fadeDuration = 0.5f;
    [SerializeField] private float riseDistance = 100f;

    private Sequence sequence;

    public void ShowFeedback(FeedbackType type, string msg)
    {
        for (int i = 0; i < typeVisuals.Length; i++)
        {
            typeVisuals[i].SetActive(i == (int)type);
        }

        msgTxt.text = FormatMessage(type, msg);
        msgTxt.gameObject.SetActive(!string.IsNullOrEmpty(msgTxt.text));

        if (sequence != null)
        {
            sequence.Kill();
        }

        RectTransform rect = GetComponent<RectTransform>();
        rect.anchoredPosition = Vector2.zero;
        rect.localScale = Vector3.one * 0.5f;
        cnvGrp.alpha = 0f;

        float hold = type == FeedbackType.SectorLoading ? loadingHoldDuration : holdDuration;

        sequence = DOTween.Sequence();
        sequence.Insert(0f, cnvGrp.DOFade(1f, popDuration));
        sequence.Insert(0f, rect.DOScale(Vector3.one, popDuration).SetEase(Ease.OutBack));
        sequence.Insert(popDuration + hold, cnvGrp.DOFade(0f, fadeDuration));
        sequence.Insert(popDuration + hold, rect.DOAnchorPosY(riseDistance, fadeDuration));
        sequence.OnComplete(Despawn);
    }

    /// <summary>
    /// Rewards get their currency icon in front of the amount: gold is sprite 1, data sprite 2.
    /// </summary>
    private string FormatMessage(FeedbackType type, string msg)
    {
        if (string.IsNullOrEmpty(msg))
            return string.Empty;

        switch (type)
        {
            case FeedbackType.GoldReward:
                return "+<sprite=1> " + msg;
            case FeedbackType.DataReward:
                return "+<sprite=2> " + msg;
        }
        return msg;
    }

    private void Despawn()
    {
        sequence = null;
        if (PoolManager.Pools["UIPool"].IsSpawned(transform))
        {
            PoolManager.Pools["UIPool"].Despawn(transform);
        }
    }
}
