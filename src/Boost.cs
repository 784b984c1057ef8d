using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Auto tapper payload: a gauge charges up over the effect's duration.
/// </summary>
public class Boost : PayloadAnim
{
    [SerializeField] private Image gauge;

    public override void Play()
    {
        base.Play();

        gauge.DOKill();
        gauge.fillAmount = 0f;
        gauge.DOFillAmount(1f, effectDuration).SetEase(Ease.OutQuad);
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_PAYLOAD_AUTOTAPPER);
    }
}
