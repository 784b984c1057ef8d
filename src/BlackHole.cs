/*
 * This boss ability enables its collider 1.5 s after it starts and ends after effectDuration.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class BlackHole : BossAbility
{
    [SerializeField] private CircleCollider2D blackHoleCollider;

    private Tween colliderTween;

    [SerializeField] private float effectDuration = 7.5f;

    protected override void ShowEffect()
    {
        base.ShowEffect();
        // IsActive reads false during the 1.5 s warm-up and becomes true when the collider is
        // enabled.
        _isActive = false;
    }

    protected override void TriggerAction()
    {
        // The handle is kept so EndAbility can cancel a pending collider enable if the ability
        // ends early.
        colliderTween = DOVirtual.DelayedCall(1.5f, EnableCollider);
        DOVirtual.DelayedCall(effectDuration, EndAbility);
    }

    private void EnableCollider()
    {
        blackHoleCollider.enabled = true;
        _isActive = true;
    }
    
    public override void EndAbility()
    {
        base.EndAbility();
        colliderTween.Kill();
        blackHoleCollider.enabled = false;
        _isActive = false;
    }	
}
