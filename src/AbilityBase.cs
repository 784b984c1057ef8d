/*
 * Drives a player ability through the Locked, Available, Effect and Cooldown states, and keeps its
 * upgrade strip and button panel in step with them. Setting CurrentAbilityState refreshes the
 * button panel, and entering Cooldown also fades out any buff strip. Gold, data and player-level
 * events call Evaluate, which recomputes whether an upgrade is affordable. ProcessLevels derives
 * cost and stat values from CurrentLevel and then calls Evaluate. Subclasses fill the protected
 * base values in their own Init before the first ProcessLevels, and override TriggerEffect and
 * TriggerCooldown to apply and remove their effects.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public abstract class AbilityBase : MonoBehaviour
{
    [HideInInspector] public ObscuredInt AbilityIndex;
    [HideInInspector] public ObscuredString AbilityName;
    [HideInInspector] public ObscuredString AbilityDescription;
    [HideInInspector] public ObscuredInt CurrentLevel;
    [HideInInspector] public ObscuredInt UnlockLevel;
    protected ObscuredDouble BaseUnlockCost;
    protected ObscuredInt UnlockCostMultiplier;
    [HideInInspector] public ObscuredDouble UpgradeCost;
    protected ObscuredFloat _maximumCooldownTime;
    /// <summary>
    /// The reduction is clamped to 0..1, e.g. a 60 s cooldown with 0.25 reduction gives 45 s, and a
    /// reduction of 1.5 gives 0 s.
    /// </summary>
    [HideInInspector] public ObscuredFloat EffectiveCooldownTime => _maximumCooldownTime * (1f - Mathf.Clamp(PercentageCooldownReduction, 0f, 1f));
    [HideInInspector] public ObscuredFloat PercentageCooldownReduction;
    [HideInInspector] public ObscuredFloat CurrentCooldownTime;
    /// <summary>
    /// The full duration of the current use; Update divides by it to get the timer fill, and
    /// TriggerRefresh resets it to 0.
    /// </summary>
    protected ObscuredFloat EffectiveEffectTime;
    protected ObscuredFloat _maximumEffectTime;
    /// <summary>
    /// Negative increases count as zero, e.g. a 10 s base with 0.5 increase gives 15 s.
    /// </summary>
    protected ObscuredFloat MaximumEffectTime => _maximumEffectTime + _maximumEffectTime * Mathf.Max(0, PercentageEffectTimeIncrease);
    public ObscuredFloat PercentageEffectTimeIncrease;
    [HideInInspector] public ObscuredFloat CurrentEffectTime;
    protected ObscuredFloat BaseStat;
    protected ObscuredFloat StatIncreasePerLevel;
    [HideInInspector] public ObscuredFloat CurrentStatValue;
    protected ObscuredFloat NextStatValue;
    protected ObscuredFloat AffectedValue;
    protected Sprite AbilityIconSprite;
    [SerializeField] protected Color AbilityColor;
    [SerializeField] protected Color AbilityTxtColor;
    
    [HideInInspector] public ObscuredBool IsUnlocked;
    public AbilityIcon ButtonPanel;
    public AbilityUpgradeStrip UpgradeStrip;
    private ObscuredInt remainingSeconds;

    /// <summary>
    /// Spawned only when TriggerEffect receives showStrip, and released when the state becomes
    /// Cooldown.
    /// </summary>
    private BuffPanelElement buffStrip;
    
    private AbilityState _currentAbilityState;
    /// <summary>
    /// The setter reapplies the panel changes even when the new state equals the old one.
    /// </summary>
    public AbilityState CurrentAbilityState
    {
        get { return _currentAbilityState; }
        set
        {
            _currentAbilityState = value;
            
            switch (_currentAbilityState)
            {
                case AbilityState.Locked:
                    ButtonPanel.gameObject.SetActive(false);
                    break;
                case AbilityState.Available:
                    ButtonPanel.gameObject.SetActive(true);
                    ButtonPanel.ChangeState(true, AbilityManager.Instance.availableColor, AbilityManager.Instance.IconAvailableColor);
                    break;
                case AbilityState.Effect:
                    ButtonPanel.gameObject.SetActive(true);
                    ButtonPanel.ChangeState(false, AbilityManager.Instance.activeColor, AbilityManager.Instance.IconUnavailableColor);
                    break;
                case AbilityState.Cooldown:
                    ButtonPanel.gameObject.SetActive(true);
                    ButtonPanel.ChangeState(false, AbilityManager.Instance.cooldownColor, AbilityManager.Instance.IconUnavailableColor);
                    if (buffStrip != null)
                    {
                        // The field is nulled at once so Update stops writing to the strip while
                        // it fades; Despawn runs when the fade completes.
                        buffStrip.canvasGrp.DOFade(0f, 0.15f).OnComplete(buffStrip.Despawn);
                        buffStrip = null;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Setting Locked here hides the button panel until a level is bought or loaded.
    /// </summary>
    private void Awake()
    {
        CurrencyManager.Instance.Gold.OnCurrencyChangedEvent += Evaluate;
        CurrencyManager.Instance.Data.OnCurrencyChangedEvent += Evaluate;
        GameManager.Instance.PlayerShipObject.LevelData.OnLevelIncrementEvent += Evaluate;
        TimeUpdater.Instance.OnUnPauseEvent += UpdateAfterPause;
        UpgradeStrip.AttachedAbility = this;
        CurrentAbilityState = AbilityState.Locked;
    }

    /// <summary>
    /// Resets the level to 0 and recomputes cost and stats. An active effect is first moved to
    /// Cooldown so subclasses remove their bonuses. TriggerRefresh then sees level 0 and sets
    /// Locked; IsUnlocked is left as it was.
    /// </summary>
    public void PerformResearch()
    {
        CurrentLevel = 0;
        ProcessLevels();
        if (CurrentAbilityState == AbilityState.Effect)
        {
            TriggerCooldown();
        }
        TriggerRefresh();
    }
    
    /// <summary>
    /// Lets the currency and level events, which pass an int, call the parameterless Evaluate.
    /// </summary>
    private void Evaluate(int amount) => Evaluate();
    
    protected void Evaluate()
    {
        bool isLevelEnough = GameManager.Instance.PlayerShipObject.LevelData.CurrentLevel >= UnlockLevel;
        // An UnlockLevel of zero or below counts as never reached, so the upgrade stays disabled.
        if (UnlockLevel <= 0)
        {
            isLevelEnough = false;
        }
        UpgradeStrip.ActionButton.interactable = CurrencyManager.Instance.Gold.Visual >= UpgradeCost && isLevelEnough;
        // An affordable upgrade gets the active sprite; otherwise an owned ability (level above 0)
        // gets the inactive one and an unbought one gets the disabled one.
        UpgradeStrip.bg.sprite = UpgradeStrip.ActionButton.interactable ? UIManager.Instance.bottomPanel.activeTab : CurrentLevel > 0 ? UIManager.Instance.bottomPanel.inactiveTab : UIManager.Instance.bottomPanel.disabledTab;
        UpgradeStrip.iconBG.sprite = UpgradeStrip.ActionButton.interactable ? UIManager.Instance.bottomPanel.activeIcon : CurrentLevel > 0 ? UIManager.Instance.bottomPanel.inactiveIcon : UIManager.Instance.bottomPanel.disabledIcon;
        // The notification shows only when the first purchase is affordable.
        if (UpgradeStrip.ActionButton.interactable && CurrentLevel == 0)
        {
            UpgradeStrip.notif.SetActive(true);
        }
        else
        {
            UpgradeStrip.notif.SetActive(false);
        }

        if (UpgradeStrip.ActionButton.interactable)
        {
            // Raised on every evaluation while affordable, not only when affordability changes.
            OnAbilityUpgradeAvailableEvent?.Invoke();
        }      
        
        UpgradeStrip.upgradeMsgTxt.gameObject.SetActive(!isLevelEnough);
        UpgradeStrip.LevelUpText.gameObject.SetActive(isLevelEnough);
        UpgradeStrip.LevelUpInformationText.gameObject.SetActive(isLevelEnough);
    }

    /// <summary>
    /// Unlocks on the first press, then buys one level at the current price.
    /// </summary>
    public void OnActionButtonPressed()
    {
        if (!IsUnlocked)
        {
            Unlock();
        }

        if (CurrentAbilityState == AbilityState.Locked)
        {
            CurrentAbilityState = AbilityState.Available;
        }

        // The price is read before Upgrade, because Upgrade raises UpgradeCost to the next level's
        // price; e.g. base 100, multiplier 2, level 0 charges 100 and leaves the cost at 200.
        var amount = UpgradeCost;
        Upgrade();
        CurrencyManager.Instance.Gold.Decrement(amount);
        AudioManager.Instance.PlaySFX(AudioConstants.UI_ABILITY_LVL_UP);
        OnAbilityUpgradeEvent?.Invoke();
    }

    public virtual void Unlock()
    {
        ButtonPanel.Unlock();
        IsUnlocked = true;
    }

    /// <summary>
    /// Rebuilds state from a save by replaying levels from 0. Offline time is subtracted from the
    /// saved cooldown, clamped at 0: a saved 120 s with 50 s offline leaves 70 s (Cooldown), while
    /// 200 s offline leaves 0 (Available). Effect time is not restored, and level 0 means Locked.
    /// </summary>
    public virtual void Load(int level, float currentCooldown)
    {
        CurrentLevel = 0;
        CurrentCooldownTime = 0f;
        CurrentEffectTime = 0f;
        
        if (level > 0)
        {
            Unlock();
            Upgrade(level);
            CurrentCooldownTime =
                Mathf.Max(currentCooldown - (float) TimeManager.Instance.GetOfflineTime().TotalSeconds, 0);
            if (CurrentCooldownTime == 0f)
            {
                CurrentAbilityState = AbilityState.Available;
            }
            else
            {
                CurrentAbilityState = AbilityState.Cooldown;
            }
        }
        else
        {
            CurrentAbilityState = AbilityState.Locked;
        }
    }

    public virtual void Upgrade(int numberOfLevels = 1)
    {
        CurrentLevel += numberOfLevels;
        ProcessLevels();
    }

    public delegate void OnAbilityUpgrade();

    public OnAbilityUpgrade OnAbilityUpgradeEvent;

    public delegate void OnAbilityUpgradeAvailable();

    public OnAbilityUpgradeAvailable OnAbilityUpgradeAvailableEvent;
    
    public virtual void ProcessLevels()
    {
        // Cost is BaseUnlockCost × multiplier^level, e.g. 100 × 3² = 900 at level 2. The stat
        // grows linearly, and NextStatValue previews one more level.
        UpgradeCost = BaseUnlockCost * System.Math.Pow(UnlockCostMultiplier, CurrentLevel);

        CurrentStatValue = BaseStat + StatIncreasePerLevel * CurrentLevel;
        NextStatValue = CurrentStatValue + StatIncreasePerLevel;
        
        Evaluate();
    }

    public virtual void Update()
    {
        // Calls PauseStateChanged only when GameManager's pause flag differs from IsAbilityPaused,
        // so subclasses see each transition once.
        if (GameManager.Instance.IsPaused)
        {
            if (!IsAbilityPaused)
                PauseStateChanged(true);
        }else if(IsAbilityPaused)
            PauseStateChanged(false);
        
        if (IsAbilityPaused)
            return;
        
        switch (CurrentAbilityState)
        {
            case AbilityState.Effect:
                if(CurrentEffectTime > 0)
                {
                    CurrentEffectTime -= Time.deltaTime;
                    ButtonPanel.abilityTimer.fillAmount = CurrentEffectTime / EffectiveEffectTime;
                    // Rounded to whole seconds, e.g. 125.4 becomes 125 and shows as "02:05".
                    remainingSeconds = Mathf.RoundToInt(CurrentEffectTime);
                    if (ButtonPanel != null) ButtonPanel.TimerText.text = String.Format("{0:00}:{1:00}", remainingSeconds / 60, remainingSeconds % 60);
                    if (buffStrip != null)
                    {
                        buffStrip.text.text = String.Format("<size=80%>" + Language.Get(AbilityName) + "</size> <color=yellow>{0:00}:{1:00}</color>", remainingSeconds / 60, remainingSeconds % 60);
                    }
                }
            
                // Checked separately from the countdown, so a time already at or below zero (e.g.
                // after UpdateAfterPause) also ends the effect.
                if(CurrentEffectTime <= 0)
                {
                    CurrentEffectTime = 0f;
                    TriggerCooldown();
                }
                break;
            case AbilityState.Cooldown:
                if(CurrentCooldownTime > 0)
                {
                    CurrentCooldownTime -= Time.deltaTime;
                    int seconds = Mathf.RoundToInt(CurrentCooldownTime);
                    ButtonPanel.abilityTimer.fillAmount = CurrentCooldownTime / EffectiveCooldownTime;
                    if (ButtonPanel != null) ButtonPanel.TimerText.text = String.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
                }

                // Finishing the cooldown goes through TriggerRefresh, which picks Available or
                // Locked by level.
                if(CurrentCooldownTime <= 0)
                {
                    CurrentCooldownTime = 0f;
                    TriggerRefresh();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Removes time that passed while the game was paused elsewhere. A negative result is clamped,
    /// and the state moves on, by the next Update.
    /// </summary>
    private void UpdateAfterPause(double pauseDuration)
    {
        if(IsAbilityPaused)
            return;

        switch (CurrentAbilityState)
        {
            case AbilityState.Effect:
                CurrentEffectTime -= (float) pauseDuration;
                break;
            case AbilityState.Cooldown:
                CurrentCooldownTime -= (float) pauseDuration;
                break;
        }
    }

    protected virtual void PauseStateChanged(bool newState)
    {
        IsAbilityPaused = newState;
    }
    
    public void UseAbility()
    {
        CurrentUsageType = AbilityUsageType.Normal;
        EffectiveEffectTime = MaximumEffectTime;
        TriggerEffect();
    }

    /// <summary>
    /// Runs at 40% duration with a buff strip, e.g. a 20 s effect lasts 8 s. It does not set the
    /// cooldown timer.
    /// </summary>
    public void UseSastaAbility()
    {
        CurrentUsageType = AbilityUsageType.Sasta;
        EffectiveEffectTime = (0.4f) * MaximumEffectTime;
        TriggerEffect(true);
    }

    /// <summary>
    /// Full duration like UseAbility, but it leaves the cooldown timer unchanged.
    /// </summary>
    public void UsePremiumAbility()
    {
        CurrentUsageType = AbilityUsageType.Premium;
        EffectiveEffectTime = MaximumEffectTime;
        TriggerEffect();
    }

    protected virtual void TriggerCooldown()
    {
        CurrentAbilityState = AbilityState.Cooldown;
    }

    /// <summary>
    /// Reuse during an effect only lengthens the remaining time and never shortens it. The state
    /// change, the strip and OnAbilityUsedEvent happen only on entry into Effect.
    /// </summary>
    protected virtual void TriggerEffect(bool showStrip = false)
    {
        if (CurrentEffectTime < EffectiveEffectTime)
        {
            CurrentEffectTime = EffectiveEffectTime;
        }
        
        if (CurrentUsageType == AbilityUsageType.Normal)
        {
            CurrentCooldownTime = EffectiveCooldownTime;
        }

        if (CurrentAbilityState != AbilityState.Effect)
        {
            CurrentAbilityState = AbilityState.Effect;

            if (showStrip)
            {
                buffStrip = AbilityManager.Instance.buffPanel.SpawnBuffElement();
                buffStrip.canvasGrp.DOFade(1f, 0.15f);
                buffStrip.icon.enabled = true;
                buffStrip.icon.sprite = AbilityIconSprite;
            }
            
            OnAbilityUsedEvent?.Invoke();
        }
    }

    /// <summary>
    /// Clears all timers and returns to Available, or to Locked if no level is owned.
    /// </summary>
    public virtual void TriggerRefresh()
    {
        CurrentCooldownTime = 0f;
        CurrentEffectTime = 0f;
        EffectiveEffectTime = 0f;

        if (CurrentLevel > 0)
        {
            CurrentAbilityState = AbilityState.Available;
        }
        else
        {
            CurrentAbilityState = AbilityState.Locked;
        }
        
        OnAbilityRefreshedEvent?.Invoke();
    }

    public delegate void OnAbilityRefreshed();

    public OnAbilityRefreshed OnAbilityRefreshedEvent;
    
    public delegate void OnAbilityUsed();

    public OnAbilityUsed OnAbilityUsedEvent;

    /// <summary>
    /// Only zeroes the timer; if the ability is in Cooldown, the next Update sees zero and calls
    /// TriggerRefresh.
    /// </summary>
    public void RefreshCooldown()
    {
        CurrentCooldownTime = 0f;
    }

    public void SetIntoCooldown()
    {
        CurrentCooldownTime = EffectiveCooldownTime;
        CurrentAbilityState = AbilityState.Cooldown;
    }

    public bool IsAbilityPaused;
    /// <summary>
    /// Set by the three Use methods and read in TriggerEffect to decide whether to start the
    /// cooldown timer.
    /// </summary>
    private AbilityUsageType CurrentUsageType;
}
