/*
 * This boss ability grows its collider's radius from startRadius to targetRadius over one second.
 * It plays a sound, and ends once the particle system's main duration has passed.
 */
using DG.Tweening;
using UnityEngine;

public class EMP : BossAbility
{
    [SerializeField] private CircleCollider2D empCollider;

    [SerializeField] private float startRadius;
    [SerializeField] private float targetRadius;
    private Tween tween;

    protected override void ShowEffect()
    {
        base.ShowEffect();
    }

    protected override void TriggerAction()
    {
        empCollider.enabled = true;
        empCollider.radius = startRadius;
        tween = DOTween.To(() => empCollider.radius, x => empCollider.radius = x, targetRadius, 1f);
        AudioManager.Instance.PlaySFX(AudioConstants.SFX_ABILITY_BOSS_EMP);
        DOVirtual.DelayedCall(effect.main.duration, EndAbility);
    }
    
    public override void EndAbility()
    {
        base.EndAbility();
        empCollider.enabled = false;
        // The tween is killed so it stops changing the radius if the ability ends within the first
        // second.
        tween.Kill();
    }
}
