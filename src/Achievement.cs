/*
 * Tracks one tiered achievement. Init subscribes it to the one game event that matches its Type.
 * Each trigger method changes Progress in a way that depends on the type, then calls
 * CheckProgress, which marks the current milestone completed once Progress reaches that
 * milestone's target. Completion notifies the UI strip and analytics. ClaimReward then pays out
 * the milestone's crystals and raises Level, whose setter loads the next target and clears
 * completed. When Level equals the milestone count, every tier is done and further progress does
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using PlayFab.Json;

/// <summary>
/// Member order matters: SetUnlocked reports the enum value cast to float, so EnemyKiller is sent
/// as 0 and GoldCollector as 4, and reordering members changes the reported values.
/// </summary>
public enum AchievementType
{
    EnemyKiller,
    BossKiller,
    ModuleAdder,
    LightYearTraveller,
    GoldCollector,
    GemCollector,
    QTETapper,
    Tapper,
    AlliedShipUnlocker,
    AlliedShipUpgradeUnlocker,
    GoldCarrierSlayer,
    DailyBossSlayer,
    CriticalHitDealer,
    LoyalAdViewer,
    Researcher,
    TechnologyOwner,
    DataCollector,
    None
}

[System.Serializable]
public class SpaceTitanAchievement
{
    public string Name;
    public AchievementType Type;

    public List<AchievementMilestone> Milestones;
    public AchievementStrip uiStrip;

    private ObscuredInt _level;

    /// <summary>
    /// Setting a level inside the milestone range loads that tier's Target and resets completed;
    /// with three milestones, setting 1 uses Milestones[1].Target. A level at or past the count
    /// leaves target and completed as they were, and CheckProgress then stops at Level == Count.
    /// </summary>
    public ObscuredInt Level
    {
        get { return _level; }
        set
        {
            _level = value;

            if (_level < Milestones.Count)
            {
                target = Milestones[_level].Target;
                completed = false;
            }
        }
    }

    /// <summary>
    /// Running total toward the current tier. Raising Level does not reset it, so the next tier
    /// counts from the same accumulated value. Only ClaimReward for LoyalAdViewer sets it back to
    /// zero.
    /// </summary>
    public ObscuredDouble Progress;
    private ObscuredDouble target;
    public bool completed;

    /// <summary>
    /// Attach it's appropriate delegate listener based on its type.
    /// </summary>
    public void Init()
    {
        // BossKiller, EnemyKiller, GoldCarrierSlayer and DailyBossSlayer share EnemyKilledEvent
        // and are told apart in AchievementTrigger.
        switch (Type)
        {
            case AchievementType.BossKiller:
                Singleton<EnemyShipManager>.Instance.EnemyKilledEvent += AchievementTrigger;
                break;
            case AchievementType.GoldCollector:
                Singleton<CurrencyManager>.Instance.Gold.OnCurrencyEarnedEvent += DoubleAchievementTrigger;
                break;
            case AchievementType.GemCollector:
                Singleton<CurrencyManager>.Instance.Crystals.OnCurrencyEarnedEvent += DoubleAchievementTrigger;
                break;
            case AchievementType.LightYearTraveller:
                Singleton<EnemyShipManager>.Instance.LevelData.OnLevelIncrementEvent += IntAchievementTrigger;
                break;
            case AchievementType.ModuleAdder:
                Singleton<GameManager>.Instance.PlayerShipObject.OnPlayerUnlockedModuleEvent += AchievementTrigger;
                break;
            case AchievementType.EnemyKiller:
                Singleton<EnemyShipManager>.Instance.EnemyKilledEvent += AchievementTrigger;
                break;
            case AchievementType.Tapper:
                Singleton<InputHandler>.Instance.OnScreenTappedEvent += VectorAchievementTrigger;
                break;
            case AchievementType.QTETapper:
                Singleton<QTEManager>.Instance.OnQTECollectedEvent += AchievementTrigger;
                break;
            case AchievementType.AlliedShipUnlocker:
                Singleton<FleetManager>.Instance.OnUnlockShipEvent += AchievementTrigger;
                break;
            case AchievementType.AlliedShipUpgradeUnlocker:
                Singleton<FleetManager>.Instance.OnUnlockShipUpgradeEvent += AchievementTrigger;
                break;
            case AchievementType.GoldCarrierSlayer:
                Singleton<EnemyShipManager>.Instance.EnemyKilledEvent += AchievementTrigger;
                break;
            case AchievementType.DailyBossSlayer:
                Singleton<EnemyShipManager>.Instance.EnemyKilledEvent += AchievementTrigger;
                break;
            case AchievementType.CriticalHitDealer:
                Singleton<EnemyShipManager>.Instance.OnCriticalHitEvent += AchievementTrigger;
                break;
            case AchievementType.LoyalAdViewer:
                PopUpWindow.AdShownSuccessEvent += AchievementTrigger;
                break;
            case AchievementType.Researcher:
                Singleton<ResearchHandler>.Instance.OnResearchPerformedEvent += AchievementTrigger;
                break;
            case AchievementType.TechnologyOwner:
                Singleton<TechnologyHandler>.Instance.OnTechnologyUnlockEvent += IntAchievementTrigger;
                break;
            case AchievementType.DataCollector:
                Singleton<CurrencyManager>.Instance.Data.OnCurrencyEarnedEvent += DoubleAchievementTrigger;
                break;
        }

        // If completed is already set when Init runs, only the strip is refreshed. Otherwise the
        // check can unlock at once when the stored Progress already meets the target.
        if (completed)
            uiStrip.UpdateValues();
        else CheckProgress();
    }

    /// <summary>
    /// The tap position is ignored; each tap adds one for Tapper.
    /// </summary>
    void VectorAchievementTrigger(Vector3 tapPos)
    {
        if (Type == AchievementType.Tapper)
            Progress++;

        CheckProgress();
    }

    /// <summary>
    /// LightYearTraveller adds up the level increments, while TechnologyOwner treats the event
    /// value as an absolute count and overwrites Progress with it.
    /// </summary>
    void IntAchievementTrigger(int amount)
    {
        if (Type == AchievementType.LightYearTraveller)
            Progress += amount;
        else if (Type == AchievementType.TechnologyOwner)
            Progress = amount;

        CheckProgress();
    }

    /// <summary>
    /// Simple counter types add one per event. The slayer types check the enemy type that is
    /// current when the kill event fires. BossKiller counts golden enemies and mini, mega and daily
    /// bosses alike.
    /// </summary>
    void AchievementTrigger()
    {
        if (Type == AchievementType.ModuleAdder || Type == AchievementType.EnemyKiller ||
            Type == AchievementType.Tapper || Type == AchievementType.QTETapper ||
            Type == AchievementType.AlliedShipUnlocker || Type == AchievementType.AlliedShipUpgradeUnlocker ||
            Type == AchievementType.CriticalHitDealer || Type == AchievementType.Researcher ||
            Type == AchievementType.LoyalAdViewer)
            Progress++;
        else if (Type == AchievementType.GoldCarrierSlayer)
        {
            if(Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.GoldenEnemy)
                Progress++;
        }
        else if (Type == AchievementType.DailyBossSlayer)
        {
            if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.DailyBoss)
                Progress++;
        }
        else if (Type == AchievementType.BossKiller)
        {
            switch(Singleton<EnemyShipManager>.Instance.CurrentEnemyType)
            {
                case EnemyType.GoldenEnemy:
                case EnemyType.MiniBoss:
                case EnemyType.MegaBoss:
                case EnemyType.DailyBoss:
                    Progress++;
                    break;
            }
        }

        CheckProgress();
    }
    /// <summary>
    /// DataCollector truncates each amount before adding it, so 2.7 adds 2; gold and gem amounts
    /// are added in full.
    /// </summary>
    void DoubleAchievementTrigger(double amount)
    {
        if (Type == AchievementType.GoldCollector || Type == AchievementType.GemCollector)
            Progress += amount;
        else if (Type == AchievementType.DataCollector)
            Progress += (int)amount;

        CheckProgress();
    }

    /// <summary>
    /// The early return stops the last tier's leftover target from firing again once every
    /// milestone is passed. The completed flag stops repeat unlock events for the same tier.
    /// </summary>
    void CheckProgress()
    {
        if (Level == Milestones.Count)
            return;

        if (!completed && Progress >= target)
        {
            SetUnlocked();
        }
    }

    void SetUnlocked()
    {
        uiStrip.SetUnlocked();
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("AchievementEvent:Completed", (float)Type);
        Debug.Log("Event fired for " + Type);
        // completed is set after the UI and analytics calls, and it keeps CheckProgress from
        // unlocking again until the Level setter clears it.
        completed = true;
    }

    /// <summary>
    /// Func called when player claims the reward for a completed achievement. Updates necessary values and variables
    /// </summary>
    /// <param name="buttonPosition"></param>
    public void ClaimReward(Vector3 buttonPosition)
    {
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("AchievementEvent:Claimed");
        
        // The reward is read from the current tier before Level is incremented, so the payout
        // matches the milestone just claimed.
        Singleton<CrystalSpawner>.Instance.ExplodeFromPosition(Milestones[Level].Reward, buttonPosition,
            Singleton<UIManager>.Instance.menuPanel.achievementPanel.crystalTargetPosition, true);
        // LoyalAdViewer stays on the same milestone; its progress restarts from zero instead of
        // moving to a new tier.
        if (Type != AchievementType.LoyalAdViewer)
            Level++;
        else
        {
            Progress = 0;
        }

        // Checking again right away lets the next tier unlock at once if the carried-over Progress
        // already meets its target, without waiting for another event.
        CheckProgress();
    }
}
