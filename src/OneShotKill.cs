using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy killer payload: a skull fades in and swells over the effect's duration.
/// </summary>
public class OneShotKill : PayloadAnim
{
    [SerializeField] private Image skull;
    [SerializeField] private float endScale = 1.5f;

    public override void Play()
    {
        base.Play();

        skull.DOKill();
        skull.rectTransform.DOKill();
        skull.color = new Color(skull.color.r, skull.color.g, skull.color.b, 0f);
        skull.rectTransform.localScale = Vector3.one;

        skull.DOFade(1f, effectDuration * 0.3f);
        skull.rectTransform.DOScale(Vector3.one * endScale, effectDuration).SetEase(Ease.OutExpo);
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_PAYLOAD_SKULL);
    }
}
