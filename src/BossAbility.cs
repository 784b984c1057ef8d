/*
 * Base for boss abilities. UseAbility marks the ability active, plays its particle effect and then
 * runs TriggerAction; EndAbility stops and hides the effect. Subclasses override TriggerAction to
 * schedule their own EndAbility.
 */
using UnityEngine;

public class BossAbility : MonoBehaviour
{
    [SerializeField] protected ParticleSystem effect;
    [SerializeField] private BossAbilityType _abilityType;
    protected bool _isActive;

    public BossAbilityType AbilityType => _abilityType;
    public bool IsActive => _isActive;
    
    public void UseAbility()
    {
        _isActive = true;
        ShowEffect();
        TriggerAction();
    }

    protected virtual void ShowEffect()
    {
        effect.gameObject.SetActive(true);
        effect.Play();
    }

    /// <summary>
    /// Does nothing by default, so the effect keeps playing until EndAbility is called.
    /// </summary>
    protected virtual void TriggerAction()
    {
    }

    public virtual void EndAbility()
    {
        _isActive = false;
        effect.Stop();
        effect.Clear();
        effect.gameObject.SetActive(false);
    }
}
