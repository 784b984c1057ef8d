/*
 * Runs a timed ability that spawns a salvo particle system for the length of its effect, passing
 * it the level-scaled damage percentage, and despawns it when cooldown begins. Pausing mid-effect
 * despawns the salvo, and resuming spawns it again with the current stat, so a level change made
 * during a pause takes effect on resume. Init loads the data and the strip text, which is
 * refreshed on each language change.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/*
 * This class handles the Missile Salvo ability
 */
public class MissileSalvo : AbilityBase
{
    private SalvoData data;

    /// <summary>
    /// Active only while the effect runs and is not paused.
    /// </summary>
    public SalvoParticleSystem SalvoSystem;
    public void Init(SalvoData data)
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

        BaseStat = data.BaseDamagePercentage;
        StatIncreasePerLevel = data.PercentageIncreasePerLevel;

        ButtonPanel.Init(this);

        Language.LanguageChangeEvent += ProcessLevels;

        ProcessLevels();
    }

    public override void ProcessLevels()
    {
        base.ProcessLevels();

        float currentStatValue = (float)CurrentStatValue;

        if ((int)CurrentLevel < 1)
        {
            currentStatValue += (float)StatIncreasePerLevel;
        }

        // X takes the displayed damage percent; at level 0 it previews the first-level value.
        UpgradeStrip.UpdatePanelText(AbilityName, Language.Get(data.Description).Replace("X", currentStatValue.ToString()),
            CurrentLevel,
            HNExtensions.DoubleToFormattedString(UpgradeCost),
            UnlockLevel,
            "+" + ((float)NextStatValue - (float)CurrentStatValue) + "% DMG");
    }

    protected override void TriggerEffect(bool showStrip = false)
    {
        base.TriggerEffect(showStrip);

        SalvoSystem.gameObject.SetActive(true);
        // Receives the raw percentage, e.g. 150, not a fraction.
        SalvoSystem.Spawn(CurrentStatValue);

        UIManager.Instance.ShowAbilityFeedback(Language.Get(AbilityName), AbilityColor, AbilityTxtColor);
    }

    protected override void TriggerCooldown()
    {
        base.TriggerCooldown();

        SalvoSystem.Despawn();
        SalvoSystem.gameObject.SetActive(false);
    }

    protected override void PauseStateChanged(bool newState)
    {
        base.PauseStateChanged(newState);

        // Outside the effect the salvo is already despawned, so pausing changes nothing.
        if (CurrentAbilityState != AbilityState.Effect)
        {
            return;
        }

        if (IsAbilityPaused)
        {
            SalvoSystem.Despawn();
            SalvoSystem.gameObject.SetActive(false);
        }
        else
        {
            SalvoSystem.gameObject.SetActive(true);
            SalvoSystem.Spawn(CurrentStatValue);
        }
    }

    /// <summary>
    /// A level damage of 1000 at 150 percent gives 1500.
    /// </summary>
    public double SalvoDPS()
    {
        // Level damage times the stat, a percentage, divided by 100 as each salvo's damage is.
        return GameManager.Instance.PlayerShipObject.GetCurrentLevelDamage() * ((float)CurrentStatValue / 100.0f);
    }
}
