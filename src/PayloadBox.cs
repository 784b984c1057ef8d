using DG.Tweening;
using UnityEngine;

/// <summary>
/// Gold shipment payload: the crate drops in from above over the effect's duration and bursts
/// open as it lands.
/// </summary>
public class PayloadBox : PayloadAnim
{
    [SerializeField] private RectTransform box;
    [SerializeField] private float dropHeight = 900f;
    [SerializeField] private ParticleSystem openEffect;

    public override void Play()
    {
        base.Play();

        box.DOKill();
        box.anchoredPosition = new Vector2(box.anchoredPosition.x, dropHeight);
        box.DOAnchorPosY(0f, effectDuration).SetEase(Ease.OutBack).OnComplete(() =>
        {
            openEffect.gameObject.SetActive(true);
            openEffect.Play();
        });
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_PAYLOAD_GOLD);
    }
}
