/*
 * Runs a tap-for-gold ability: while its effect lasts, each screen tap adds a fixed gold reward,
 * scaled from the current enemy's gold value, to a running total that GiveReward pays out as
 * coins. TriggerEffect fixes the per-tap reward and subscribes to taps. TriggerCooldown and
 * pausing unsubscribe, and resuming subscribes again. ProcessLevels recomputes the displayed
 * reward on language changes and on the enemy level events.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/*
 * This class handles the Spirit Bomb ability
 */
public class SpiritBomb : AbilityBase
{
    [SerializeField] private SpiritBombEffect sBombEffect;
    [SerializeField] private SpiritBombCoinSpawner coinSpawner;

    /// <summary>
    /// Gold tapped so far; reset at trigger and after each payout.
    /// </summary>
    private ObscuredDouble GoldToGive;
    /// <summary>
    /// Gold added per tap, never below 1. ProcessLevels sets it for display, and TriggerEffect
    /// fixes it for the run.
    /// </summary>
    private ObscuredDouble tapReward;

    private SpiritBombData data;

    /// <summary>
    /// Added as a fraction, not a percent, to the per-tap share, and only in TriggerEffect.
    /// </summary>
    [HideInInspector] public ObscuredFloat BonusPercentageIncreasePerTap;

    public override void Update()
    {
        base.Update();
    }

    public void Init(SpiritBombData data)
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

        BaseStat = data.BaseEnemyGoldPercentagePerTap;
        StatIncreasePerLevel = data.EnemyGoldPercentagePerTapIncreasePerLevel;

        ButtonPanel.Init(this);

        ProcessLevels();

        Language.LanguageChangeEvent += ProcessLevels;
        EnemyShipManager.Instance.LevelData.LevelChangedEvent += ProcessLevels;
        EnemyShipManager.Instance.LevelData.OnLevelIncrementEvent += ProcessLevels;
    }

    /// <summary>
    /// Adapter that lets the level events, which pass a level, reach ProcessLevels; the level
    /// itself is ignored.
    /// </summary>
    void ProcessLevels(int level)
    {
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

        // An enemy gold value of 500 with a 2 percent stat gives 10 per tap; anything under 1 is
        // raised to 1.
        tapReward = (EnemyShipManager.Instance.GetEnemyShipGoldValue() * (currentStatValue / 100f));

        if (tapReward < 1) tapReward = 1;

        string descriptionString = Language.Get(data.Description);
        descriptionString = descriptionString.Replace("X", HNExtensions.DoubleToFormattedString(tapReward));
        descriptionString = descriptionString.Replace("Y", MaximumEffectTime.ToString());

        UpgradeStrip.UpdatePanelText(AbilityName, descriptionString,
            CurrentLevel,
            HNExtensions.DoubleToFormattedString(UpgradeCost),
            UnlockLevel,
            "+" + ((float)NextStatValue - (float)CurrentStatValue) + "% Gold");
    }


    protected override void TriggerEffect(bool showStrip = false)
    {
        base.TriggerEffect(showStrip);
        
        // Unlike the text, this adds the bonus fraction and skips the level-0 preview: gold 500,
        // stat 2 and bonus 0.01 give 500 × 0.03 = 15.
        tapReward = (EnemyShipManager.Instance.GetEnemyShipGoldValue() * ((CurrentStatValue / 100f) + (float)BonusPercentageIncreasePerTap));
        
        if (tapReward < 1) tapReward = 1;


        // Starts a fresh total for this run.
        GoldToGive = 0;
        sBombEffect.gameObject.SetActive(true);
        sBombEffect.StartEffect(EffectiveEffectTime);
        InputHandler.Instance.OnScreenTappedEvent += PlayerTapped;
        
        UIManager.Instance.ShowAbilityFeedback(Language.Get(AbilityName), AbilityColor, AbilityTxtColor);
    }

    protected override void TriggerCooldown()
    {
        base.TriggerCooldown();

        sBombEffect.EndEffect();

        InputHandler.Instance.OnScreenTappedEvent -= PlayerTapped;
    }

    void PlayerTapped(Vector3 pos)
    {
        if (CurrentAbilityState != AbilityState.Effect)//Check against the memory leak
        {
            Debug.Log("Spirit Bomb Is deactivated. Unsubscribing from tap event");
            InputHandler.Instance.OnScreenTappedEvent -= PlayerTapped;
            return;
        }

        // Each tap adds the reward fixed at trigger time, so later level changes do not alter it
        // mid-run.
        GoldToGive += tapReward;

        sBombEffect.PlayerTapped();
    }

    public void GiveReward()
    {
        // Pays out the whole total at the effect's gold ball and then clears it, so a second call
        // pays nothing until more taps arrive.
        coinSpawner.ExplodeFromPosition(GoldToGive, sBombEffect.goldBallPosition);

        UIManager.Instance.ShowFeedback(FeedbackType.GoldReward, HNExtensions.DoubleToFormattedString(GoldToGive));

        GoldToGive = 0;
    }

    protected override void PauseStateChanged(bool newState)
    {
        base.PauseStateChanged(newState);

        if (CurrentAbilityState != AbilityState.Effect)
        {
            return;
        }

        if (IsAbilityPaused)
        {
            sBombEffect.ChangeEffectState(false);

            // Taps made while paused are not counted.
            InputHandler.Instance.OnScreenTappedEvent -= PlayerTapped;
        }
        else
        {
            sBombEffect.ChangeEffectState(true);
            InputHandler.Instance.OnScreenTappedEvent += PlayerTapped;
        }
    }

    /// <summary>
    /// Base gold per tap, without the tap bonus, the minimum of 1 or the level-0 preview.
    /// </summary>
    public double SpiritBombGoldPerTap()
    {
        return EnemyShipManager.Instance.GetEnemyShipGoldValue() * (CurrentStatValue / 100f);
    }
}
