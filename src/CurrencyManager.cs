/*
 * Holds the gold, crystal and data currencies plus a pool of gold earned while the player was
 * away. Load reads each encrypted value from SaveHandler's working save, and Save writes them
 * back. Pausing records the server time. Resuming after more than 120 seconds calls
 * CalculateOfflineGold, which adds to the pool and shows or hides the idle gold button.
 * CollectOfflineGold or DiscardAllIdleGold then empties the pool.
 */
using System;
using UnityEngine;

public class CurrencyManager : Singleton<CurrencyManager>, ISaveable
{
    public Currency Gold = new Currency();
    public Currency Crystals = new Currency();
    public Currency Data = new Currency();

    private DateTime PauseTime;

    private Coroutine CrystalsChangeOnlineSave;

    /// <summary>
    /// Grows with each offline calculation and is kept by Save and Load, so uncollected gold
    /// carries across sessions until it is collected or discarded.
    /// </summary>
    [HideInInspector] public CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble UncollectedOfflineGold;

    public void Init()
    {
        Gold.Type = CurrencyType.Gold;
        Crystals.Type = CurrencyType.Crystal;
        Data.Type = CurrencyType.Data;
    }

    public void Load()
    {
        // Each currency gets its stored value through SetHidden and then Sync, in that order; the
        // Data currency is read from the save's Credits field.
        Gold.SetHidden(CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble.Decrypt(SaveHandler.Instance.WorkingGameData.GameSave.Gold));
        Gold.Sync();
        Crystals.SetHidden(CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble.Decrypt(SaveHandler.Instance.WorkingGameData.GameSave.Crystals));
        Crystals.Sync();
        Data.SetHidden(CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble.Decrypt(SaveHandler.Instance.WorkingGameData.GameSave.Credits));
        Data.Sync();
        UncollectedOfflineGold = CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble.Decrypt(SaveHandler.Instance.WorkingGameData.GameSave.UncollectedGold);
    }

    public void Save()
    {
        SaveHandler.Instance.WorkingGameData.GameSave.Gold = CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble.Encrypt((double)Gold.Hidden);
        SaveHandler.Instance.WorkingGameData.GameSave.Crystals = CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble.Encrypt((double)Crystals.Hidden);
        SaveHandler.Instance.WorkingGameData.GameSave.Credits = CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble.Encrypt((double)Data.Hidden);
        SaveHandler.Instance.WorkingGameData.GameSave.UncollectedGold = CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble.Encrypt((double)UncollectedOfflineGold);
    }

    private void OnApplicationPause(bool isPaused)
    {
        if (!SaveHandler.Instance.HasGameLoaded)
        {
            return;
        }
        if (isPaused)
        {
            PauseTime = TimeManager.Instance.ServerTime;
        }
        else
        {
            // Only pauses longer than 120 seconds of server time lead to an offline gold
            // calculation; shorter ones add nothing.
            if ((TimeManager.Instance.ServerTime.Subtract(PauseTime)).TotalSeconds > 120)
            {
                CalculateOfflineGold();
            }
        }
    }

    public void CalculateOfflineGold()
    {
        // Offline seconds are capped at the configured hour limit, so with a limit of 8 hours a 10
        // hour absence (36000 s) counts as 28800 s; gold added is ship gold value × seconds × the
        // level's idle multiplier.
        double timeDelta = Math.Min(TimeManager.Instance.GetOfflineTime().TotalSeconds, 3600 * GameManager.Instance.Config.GameConstants.IdleGoldOfflineHoursLimit);
        if (timeDelta > 120)
        {
            UncollectedOfflineGold += (double)EnemyShipManager.Instance.GetEnemyShipGoldValue() * timeDelta * GameManager.Instance.GameVariables.GetIdleGoldMultiplierWithDistanceModifier((int)EnemyShipManager.Instance.LevelData.CurrentLevel);
        }

        // The button stays hidden while less than 1 gold is pending; once shown, its argument is
        // true until the player has first collected idle gold.
        if (UncollectedOfflineGold < 1d)
        {
            UIManager.Instance.inGameScreen.HideIdleGoldBtn();
        }
        else
        {
            UIManager.Instance.inGameScreen.ShowIdleGoldBtn(!SaveHandler.Instance.WorkingGameData.GameSave.HasRecievedIdleGold);
        }
    }

    public void CollectOfflineGold(bool doubled)
    {
        // The doubled option multiplies by 1.5 rather than 2, so 1000 pending gold pays out 1500.
        if (doubled) UncollectedOfflineGold *= 1.5;
        if (!SaveHandler.Instance.WorkingGameData.GameSave.HasRecievedIdleGold)
        {
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("FTUEEvent:IdleGoldCollected");
            SaveHandler.Instance.WorkingGameData.GameSave.HasRecievedIdleGold = true;
            PopUpManager.Instance.ShowFleetNotifPopup();
        }
        // The whole amount is spawned as coins in a random count of 10 to 19, then the pool is
        // reset so it cannot be collected twice.
        CoinSpawner.Instance.ExplodeFromCenter(UncollectedOfflineGold, UnityEngine.Random.Range(10, 20));
        UncollectedOfflineGold = 0;
    }

    public void DiscardAllIdleGold()
    {
        UncollectedOfflineGold = 0;
        UIManager.Instance.inGameScreen.HideIdleGoldBtn();
    }
}
