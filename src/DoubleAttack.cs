/*
 * Runs a timed ability that, while active, adds the level-scaled percentage to the player ship's
 * bonus damage multiplier and sets the ship's double attack flag, clearing both when cooldown
 * begins. Init loads the data into the base fields and refreshes the strip text, and it does so
 * again on each language change.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/*
 * This class handles the DoubleAttack ability
 */
public class DoubleAttack : AbilityBase
{
    private DoubleAtkData data;
    public void Init(DoubleAtkData data)
    {
        this.data = data;

        //Initialize the new ship ability
        AbilityIndex = data.index;
        AbilityName = data.Name;
        AbilityDescription = data.Description;
        UnlockLevel = data.unlockLevel;
        _maximumCooldownTime = data.CooldownTime;
        _maximumEffectTime = data.EffectTime;
        BaseUnlockCost = data.BaseCost;
        UnlockCostMultiplier = data.UpgradeCostCoefficient;
        AbilityIconSprite = data.AbilityIcon;

        ButtonPanel.Icon.sprite = data.AbilityIcon;

        BaseStat = data.BasePlayerShipDamagePercentage;
        StatIncreasePerLevel = data.PlayerShipDamagePercentagePerLevel;

        ButtonPanel.Init(this);

        Language.LanguageChangeEvent += ProcessLevels;

        ProcessLevels();
    }

    public override void ProcessLevels()
    {
        base.ProcessLevels();

        float currentStatValue = (float)CurrentStatValue;

        // At level 0 the text shows the first-level stat, so it previews what unlocking gives.
        if ((int)CurrentLevel < 1)
        {
            currentStatValue += (float)StatIncreasePerLevel;
        }

        string descriptionString = Language.Get(data.Description);
        // X takes the displayed damage percent and Y the effect time.
        descriptionString = descriptionString.Replace("X", currentStatValue.ToString());
        descriptionString = descriptionString.Replace("Y", MaximumEffectTime.ToString());

        UpgradeStrip.UpdatePanelText(AbilityName, descriptionString,
            CurrentLevel,
            HNExtensions.DoubleToFormattedString(UpgradeCost),
            UnlockLevel,
            "+" + ((float)NextStatValue - (float)CurrentStatValue) + "% DMG");
    }

    protected override void TriggerEffect(bool showStrip = false)
    {
        base.TriggerEffect(showStrip);

        // Kept so TriggerCooldown subtracts the same amount even if the level changes mid-effect;
        // a stat of 50 becomes 0.5.
        AffectedValue = (float)CurrentStatValue / 100f;

        GameManager.Instance.GameBonuses.PlayerShipBonus.BonusDamageMultiplier += AffectedValue;

        // Reset in TriggerCooldown, so effect and cooldown calls must pair up.
        GameManager.Instance.PlayerShipObject.IsDoubleAttackActive = true;

        UIManager.Instance.ShowAbilityFeedback(Language.Get(AbilityName), AbilityColor, AbilityTxtColor);        
    }

    protected override void TriggerCooldown()
    {
        base.TriggerCooldown();

        GameManager.Instance.GameBonuses.PlayerShipBonus.BonusDamageMultiplier -= AffectedValue;

        GameManager.Instance.PlayerShipObject.IsDoubleAttackActive = false;
    }

    /// <summary>
    /// Reads the current stat, not AffectedValue, so after a mid-effect upgrade it can differ from
    /// the bonus actually applied.
    /// </summary>
    public float DoubleAttackBonusDamage()
    {
        return (float)CurrentStatValue / 100f;
    }
}
