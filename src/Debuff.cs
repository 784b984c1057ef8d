/*
 * Runs a timed ability that, while its effect lasts, raises the critical rate from abilities by
 * the level-scaled stat and raises the enemy damage amplification multiplier by a fixed percentage
 * from its data. Both are undone when cooldown begins. Init copies the data into the base ability
 * fields and fills the upgrade strip through ProcessLevels, which runs again on every language
 * change. TriggerEffect and TriggerCooldown must pair up, since the second subtracts what the
 * first added. Pausing only hides or shows the sprite and leaves both bonuses in place.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;

public class Debuff : AbilityBase
{
    /// <summary>
    /// Overlay shown during the effect: grown and faded in on trigger or resume, hidden on cooldown
    /// or pause.
    /// </summary>
    [SerializeField] private SpriteRenderer debuffSpriteRenderer;

    /// <summary>
    /// A percent, not a fraction: 20 here adds 0.2 to the enemy multiplier. It is set only in Init,
    /// so the amount removed at cooldown matches the amount added.
    /// </summary>
    private ObscuredFloat DamageAmplificationPercentage;

    /// <summary>
    /// Kept so ProcessLevels can re-read the localized description key after a language change.
    /// </summary>
    private DebuffData data;
    public void Init(DebuffData data)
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

        BaseStat = data.BaseCritRatePercentage;
        StatIncreasePerLevel = data.CritRatePercentageIncreasePerLevel;
        DamageAmplificationPercentage = data.DamageAmplificationPercentage;

        ButtonPanel.Init(this);

        Language.LanguageChangeEvent += ProcessLevels;

        ProcessLevels();
    }

    public override void ProcessLevels()
    {
        base.ProcessLevels();

        string descriptionString = Language.Get(data.Description);
        float currentStatValue = (float)CurrentStatValue;

        // At level 0 the local value is bumped by one step so it shows the first-level stat.
        if ((int)CurrentLevel < 1)
        {
            currentStatValue += (float)StatIncreasePerLevel;
        }

        // X takes the amplification percent, Y the displayed crit stat and Z the effect time.
        descriptionString = descriptionString.Replace("X", DamageAmplificationPercentage.ToString());
        descriptionString = descriptionString.Replace("Y", currentStatValue.ToString());
        descriptionString = descriptionString.Replace("Z", MaximumEffectTime.ToString());

        // The last argument is the gain per upgrade, e.g. a current stat of 10 and a next stat of
        // 12 give "+2% DMG".
        UpgradeStrip.UpdatePanelText(AbilityName, descriptionString,
            CurrentLevel,
            HNExtensions.DoubleToFormattedString(UpgradeCost),
            UnlockLevel,
            "+" + ((float)NextStatValue - (float)CurrentStatValue) + "% DMG");
    }

    protected override void TriggerEffect(bool showStrip = false)
    {
        base.TriggerEffect(showStrip);

        debuffSpriteRenderer.gameObject.SetActive(true);
        // Each tween lasts a twentieth of the effect time, e.g. 0.5 s for a 10 s effect.
        debuffSpriteRenderer.transform.DOScale(Vector3.one * 1.2f, MaximumEffectTime * 0.05f).SetEase(Ease.OutQuad);
        debuffSpriteRenderer.DOFade(1.0f, MaximumEffectTime * 0.05f);

        // Stored so TriggerCooldown removes exactly this amount even if the level changes
        // mid-effect; a stat of 15 gives 0.15.
        AffectedValue = (float)CurrentStatValue / 100f;
        GameManager.Instance.GameBonuses.BonusAllCriticalRateFromAbility += AffectedValue;

        EnemyShipManager.Instance.DamageAmplificationMultipler += (float)DamageAmplificationPercentage / 100;

        UIManager.Instance.ShowAbilityFeedback(Language.Get(AbilityName), AbilityColor, AbilityTxtColor);

        AudioManager.Instance.PlaySFX(AudioConstants.SFX_ABILITY_DISRUPTOR);
    }

    protected override void TriggerCooldown()
    {
        base.TriggerCooldown();

        debuffSpriteRenderer.gameObject.SetActive(false);
        // The sprite is hidden at once, and its scale and alpha go back to zero, the state the
        // show tweens start from.
        debuffSpriteRenderer.transform.DOScale(Vector3.zero, MaximumEffectTime * 0.05f).SetEase(Ease.OutExpo);
        debuffSpriteRenderer.DOFade(0, MaximumEffectTime * 0.05f);

        GameManager.Instance.GameBonuses.BonusAllCriticalRateFromAbility -= AffectedValue;

        EnemyShipManager.Instance.DamageAmplificationMultipler -= (float)DamageAmplificationPercentage / 100;
    }

    protected override void PauseStateChanged(bool newState)
    {
        base.PauseStateChanged(newState);

        // Outside the effect phase the sprite is already hidden, so a pause change needs no visual
        // work.
        if (CurrentAbilityState != AbilityState.Effect)
        {
            return;
        }

        if (IsAbilityPaused)
        {
            debuffSpriteRenderer.gameObject.SetActive(false);
            debuffSpriteRenderer.transform.DOScale(Vector3.zero, MaximumEffectTime * 0.05f).SetEase(Ease.OutExpo);
            debuffSpriteRenderer.DOFade(0, MaximumEffectTime * 0.05f);
        }
        else
        {
            debuffSpriteRenderer.gameObject.SetActive(true);
            debuffSpriteRenderer.transform.DOScale(Vector3.one * 1.2f, MaximumEffectTime * 0.05f).SetEase(Ease.OutQuad);
            debuffSpriteRenderer.DOFade(1.0f, MaximumEffectTime * 0.05f);
        }
    }

    /// <summary>
    /// Returns the same fraction that TriggerEffect adds to the enemy multiplier, e.g. 20 gives
    /// 0.2.
    /// </summary>
    public float DebuffAmount()
    {
        return (float)DamageAmplificationPercentage / 100f;
    }
}
