/*
 * While its effect runs, this ability repeats a tap every frame that the screen is held. The tap
 * is sent through InputHandler at the pointer's world position, and a particle effect follows it.
 * The particle effect is shown or hidden as the effect starts, ends, pauses or resumes.
 */
using UnityEngine;

public class AutoTapper : AbilityBase
{
    [SerializeField] private ParticleSystem autoTapEffect;

    /// <summary>
    /// StatIncreasePerLevel is 0, so upgrades change only the cost, not CurrentStatValue.
    /// ButtonPanel.Init runs before ProcessLevels.
    /// </summary>
    public void Init(AbilityData data)
    {
        AbilityIndex =  data.index;
        AbilityName = data.Name;
        AbilityDescription = data.Description;
        UnlockLevel = data.unlockLevel;
        _maximumCooldownTime = data.CooldownTime;
        _maximumEffectTime = data.EffectTime;
        BaseUnlockCost = data.BaseCost;
        UnlockCostMultiplier = data.UpgradeCostCoefficient;
        AbilityIconSprite = data.AbilityIcon;
        ButtonPanel.Icon.sprite = data.AbilityIcon;
        
        StatIncreasePerLevel = 0f;
        
        ButtonPanel.Init(this);
        ProcessLevels();
    }
    
    protected override void TriggerEffect(bool showStrip = false)
    {
        // Always passes true, so every use shows a buff strip, whatever the caller asked for.
        base.TriggerEffect(true);
        autoTapEffect.gameObject.SetActive(true);
        autoTapEffect.Play();
    }

    protected override void TriggerCooldown()
    {
        base.TriggerCooldown();
        
        autoTapEffect.Stop();
        autoTapEffect.Clear();
        autoTapEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides or restores the particle only while the effect is running.
    /// </summary>
    protected override void PauseStateChanged(bool newState)
    {
        base.PauseStateChanged(newState);

        if(CurrentAbilityState != AbilityState.Effect)
            return;
        
        if (IsAbilityPaused)
        {
            autoTapEffect.Stop();
            autoTapEffect.Clear();
            autoTapEffect.gameObject.SetActive(false);
        }
        else
        {
            autoTapEffect.gameObject.SetActive(true);
            autoTapEffect.Play();
        }
    }

    public override void Update()
    {
        // The base runs first so that state changes this frame, such as the effect ending, are
        // seen by the checks below.
        base.Update();

        if(IsAbilityPaused)
            return;
        
        if (CurrentAbilityState != AbilityState.Effect)
            return;
        
        if (InputHandler.Instance.IsScreenPressed)
        {
            autoTapEffect.gameObject.SetActive(true);
            // Z is zeroed to put the point on the 2D play plane; the tap event then fires once per
            // frame while the screen is held.
            Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            position.z = 0;
            autoTapEffect.transform.position = position;
            InputHandler.Instance.OnScreenTappedEvent?.Invoke(position);
        }
        else
        {
            autoTapEffect.gameObject.SetActive(false);
        }
    }
}
