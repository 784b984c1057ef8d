/*
 * Active ability that, while its effect runs, adds a critical-damage multiplier (its level stat)
 * and an attack-speed multiplier to GameBonuses. It removes both when it enters Cooldown. It
 * pauses its particle and sound with the game, and rebuilds its localized description whenever
 * levels or the language change.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Buff : AbilityBase
{
    private ObscuredFloat AttackSpeedIncreasePercentage;
    public ParticleSystem BuffParticle;

    /// <summary>
    /// Kept so ProcessLevels can re-translate the description after a language change.
    /// </summary>
    private BuffData data;

    public void Init(BuffData data)
    {
        this.data = data;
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
        BaseStat = data.BaseCritDamageIncreaseMultiplier;
        StatIncreasePerLevel = data.CritDamageIncreaseMultiplierPerLevel;
        AttackSpeedIncreasePercentage = data.AttackSpeedIncreasePercentage;
        
        ButtonPanel.Init(this);
        // Subscribed before the first ProcessLevels so later language changes rebuild the text.
        Language.LanguageChangeEvent += ProcessLevels;
        ProcessLevels();
    }

    /// <summary>
    /// Fills X with the attack-speed percentage, Y with the crit multiplier and Z with the effect
    /// time. At level 0, Y shows the level-1 value, e.g. base 1 and 0.5 per level shows 1.5.
    /// </summary>
    public override void ProcessLevels()
    {
        base.ProcessLevels();
        string description = Language.Get(data.Description);
        float value = CurrentStatValue;
        if (CurrentLevel < 1)
        {
            value += StatIncreasePerLevel;
        }
        description = description.Replace("X", AttackSpeedIncreasePercentage.ToString());
        description = description.Replace("Y", value.ToString());
        description = description.Replace("Z", MaximumEffectTime.ToString());
        
        UpgradeStrip.UpdatePanelText(AbilityName,
            description,
            CurrentLevel,
            ((double)UpgradeCost).DoubleToFormattedString(),
            UnlockLevel,
            ("+" + (NextStatValue - CurrentStatValue) + "x DMG"));
    }

    protected override void TriggerEffect(bool showStrip = false)
    {
        base.TriggerEffect(showStrip);
        BuffParticle.gameObject.SetActive(true);
        BuffParticle.Play();

        // The added amount is stored so TriggerCooldown removes the same value even if the level
        // changes during the effect. Attack speed is added as a fraction, e.g. 20 becomes 0.2.
        AffectedValue = CurrentStatValue;
        GameManager.Instance.GameBonuses.BonusAllCriticalDamageMultiplierFromAbility += AffectedValue;
        GameManager.Instance.GameBonuses.BonusAllASMultiplier += AttackSpeedIncreasePercentage / 100f;
        
        AudioManager.Instance.PlaySFX(AudioConstants.SFX_ABILITY_OVERDRIVE);

        UIManager.Instance.ShowAbilityFeedback(Language.Get(AbilityName), AbilityColor, AbilityTxtColor);
    }

    protected override void TriggerCooldown()
    {
        base.TriggerCooldown();
        
        BuffParticle.Stop();
        BuffParticle.gameObject.SetActive(false);
        
        // Reverses the two additions made in TriggerEffect.
        GameManager.Instance.GameBonuses.BonusAllCriticalDamageMultiplierFromAbility -= AffectedValue;
        GameManager.Instance.GameBonuses.BonusAllASMultiplier -= AttackSpeedIncreasePercentage / 100f;
        AudioManager.Instance.StopClip(AudioConstants.SFX_ABILITY_OVERDRIVE);
    }

    protected override void PauseStateChanged(bool newState)
    {
        base.PauseStateChanged(newState);

        if(CurrentAbilityState != AbilityState.Effect)
            return;
        
        if (IsAbilityPaused)
        {
            BuffParticle.Stop();
            BuffParticle.gameObject.SetActive(false);
            AudioManager.Instance.StopClip(AudioConstants.SFX_ABILITY_OVERDRIVE);
        }
        else
        {
            BuffParticle.gameObject.SetActive(true);
            BuffParticle.Play();
            AudioManager.Instance.PlaySFX(AudioConstants.SFX_ABILITY_OVERDRIVE);
        }
    }

    /// <summary>
    /// Returns the raw percentage, not the fraction added to GameBonuses.
    /// </summary>
    public float AttackSpeedIncrease()
    {
        return AttackSpeedIncreasePercentage;
    }
}
