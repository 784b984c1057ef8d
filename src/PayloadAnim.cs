using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of the animations PayloadPanel plays for a bought shop item. PayloadPanel times its
/// background fade, the moment the item's effect fires and the teardown from the public
/// delays; effectDuration is how long the animation itself runs.
/// </summary>
public class PayloadAnim : MonoBehaviour
{
    /// <summary>
    /// Seconds after Play until the panel's background fades.
    /// </summary>
    public float PayloadBGFadeDelay = 1.5f;
    /// <summary>
    /// Seconds after Play until the panel and this animation are switched off.
    /// </summary>
    public float EffectDuration = 2.5f;
    /// <summary>
    /// Seconds after Play until the shop item's effect fires.
    /// </summary>
    public float EffectTriggerDelay = 1f;
    public float BgFadeDuration = 0.5f;

    [SerializeField] protected float effectDuration = 1f;

    /// <summary>
    /// Pops the animation in; subclasses add their own effect after calling this.
    /// </summary>
    public virtual void Play()
    {
        transform.DOKill();
        transform.localScale = Vector3.one * 0.5f;
        transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
    }
}
