/*
 * Runs a timed ability that charges a laser during its effect and deals one hit of ability damage
 * to the enemy when cooldown begins. Init loads the data. ProcessLevels computes cost and stats
 * itself instead of calling the base version, then updates the strip. The stat is a multiplier on
 * the player ship's current level damage.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/*
 * This class handles the Laser ability
 */
public class Laser : AbilityBase
{
    private LaserData data;

    /// <summary>
    /// Played during the effect and turned off once the hit lands.
    /// </summary>
    public ParticleSystem LaserParticle;
    public void Init(LaserData data)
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

        BaseStat = data.BaseMultiplier;
        StatIncreasePerLevel = data.MultiplierIncreasePerLevel;

        ButtonPanel.Init(this);

        Language.LanguageChangeEvent += ProcessLevels;

        ProcessLevels();
    }

    public override void ProcessLevels()
    {
        if ((int)CurrentLevel != 0)
        {
            // Cost is the base times the coefficient raised to the level, with the coefficient
            // cast to int first: a base of 100, coefficient 3 and level 2 give 900.
            UpgradeCost = (ObscuredDouble)(BaseUnlockCost * System.Math.Pow((int)UnlockCostMultiplier, (int)CurrentLevel));
        }
        else
        {
            UpgradeCost = 0;
        }
        // Growth is linear: a base of 2, a step of 0.5 and level 3 give 3.5, and a next value of
        // 4.
        CurrentStatValue = (ObscuredFloat)((float)BaseStat + ((float)StatIncreasePerLevel * (int)CurrentLevel));

        NextStatValue = (ObscuredFloat)((float)CurrentStatValue + (float)StatIncreasePerLevel);

        Evaluate();

        float currentStatValue = (float)CurrentStatValue;

        if ((int)CurrentLevel < 1)
        {
            currentStatValue += (float)StatIncreasePerLevel;
        }

        // Only X is replaced here. The suffix uses "x" because the stat is a multiplier, not a
        // percent.
        UpgradeStrip.UpdatePanelText(AbilityName, Language.Get(data.Description).Replace("X", currentStatValue.ToString()),
            CurrentLevel,
            HNExtensions.DoubleToFormattedString(UpgradeCost),
            UnlockLevel,
            "+" + ((float)NextStatValue - (float)CurrentStatValue) + "x DMG");
    }
    protected override void TriggerEffect(bool showStrip = false)
    {
        base.TriggerEffect(showStrip);

        LaserParticle.gameObject.SetActive(true);
        LaserParticle.Play();

        BGManager.Instance.FadeToBlack();

        AudioManager.Instance.PlaySFX(AudioConstants.SFX_ABILITY_LAZER);

        UIManager.Instance.ShowAbilityFeedback(Language.Get(AbilityName), AbilityColor, AbilityTxtColor);
    }

    protected override void TriggerCooldown()
    {
        base.TriggerCooldown();

        // The hit lands at the enemy's position, shifted at random by up to 0.5 units left or
        // right.
        Vector3 attackPosition = Vector3.zero;
        attackPosition.x = UnityEngine.Random.Range(-0.5f, 0.5f);
        attackPosition += EnemyShipManager.Instance.EnemyShipObject.transform.position;

        // Damage is dealt here, at the end of the effect, not in TriggerEffect.
        EnemyShipManager.Instance.TakeDamage(LaserDamage(), DamageType.Ability, attackPosition, false);
        LaserParticle.gameObject.SetActive(false);
    }

    public double LaserDamage()
    {
        // A level damage of 1000 with a 3.5 multiplier gives 3500.
        return GameManager.Instance.PlayerShipObject.GetCurrentLevelDamage() * (float)CurrentStatValue;
    }
}
