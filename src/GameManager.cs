using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Composition root of the Base scene: holds the configs, the bonus and variable sets and the scene
/// references every system reads, keeps the set of pause requesters, runs the start-up after login
/// and gathers every manager's save.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Pref written by the loader's frame-rate test: 1 high, 2 medium, 3 low, 0 not tested yet.
    /// </summary>
    private const string QualityPrefKey = "Quality";

    public GameConfig Config;
    public AnalyticsConfig AnalyticsConfiguration;

    public PlayerShip PlayerShipObject;
    public WarpDrive WarpDriveObj;

    public Bonuses GameBonuses;
    public Variables GameVariables;

    public QualityMode gameQuality;

    /// <summary>
    /// Seconds to wait for the server time before trusting the device clock, since a failed time
    /// request only logs.
    /// </summary>
    public float ServerTimeTimeout = 10f;

    /// <summary>
    /// Everything that currently asks for the game to pause; the game is paused while any remain.
    /// A set, so asking twice or stopping twice is harmless.
    /// </summary>
    private readonly HashSet<object> pauseRequesters = new HashSet<object>();

    private bool initStarted;
    private bool gameLoaded;

    /// <summary>
    /// Pausing stops gameplay through the systems that check it; time keeps running, because the
    /// warp and research effects run their tweens and waits while paused.
    /// </summary>
    public bool IsPaused
    {
        get { return pauseRequesters.Count > 0; }
    }

    /// <summary>
    /// True once every manager has loaded its part of the save.
    /// </summary>
    public bool HasGameLoaded
    {
        get { return gameLoaded; }
    }

    /// <summary>
    /// Sectors wrap after the last one configured for the enemies.
    /// </summary>
    public int MaxSectors
    {
        get { return Singleton<EnemyShipManager>.Instance.config.skeletonBundleData.Count; }
    }

    private void Awake()
    {
        // Plain classes, created here so other objects can add bonuses from their own Awake.
        if (GameBonuses == null)
        {
            GameBonuses = new Bonuses();
        }

        if (GameVariables == null)
        {
            GameVariables = new Variables();
        }

        gameQuality = (QualityMode)ObscuredPrefs.GetInt(QualityPrefKey, 0);
    }

    /// <summary>
    /// Login starts on the first frame, once the whole scene exists; both login paths end in
    /// StartInit.
    /// </summary>
    private void Start()
    {
        Singleton<LoginHandler>.Instance.Init();
        Singleton<TipsHandler>.Instance.ShowRandomTip();
    }

    public void RequestPause(object requester)
    {
        pauseRequesters.Add(requester);
    }

    public void StopPausing(object requester)
    {
        pauseRequesters.Remove(requester);
    }

    /// <summary>
    /// The requesters of type T currently pausing the game, e.g. the open popups.
    /// </summary>
    public List<T> GetPauseRequesters<T>() where T : class
    {
        var result = new List<T>();
        foreach (var requester in pauseRequesters)
        {
            var typed = requester as T;
            if (typed != null)
            {
                result.Add(typed);
            }
        }

        return result;
    }

    /// <summary>
    /// Runs the start-up once; a later call, e.g. from an in-game Facebook login, is ignored.
    /// </summary>
    public void StartInit()
    {
        if (initStarted)
        {
            return;
        }

        initStarted = true;
        StartCoroutine(InitGame());
    }

    private IEnumerator InitGame()
    {
        float waited = 0f;
        while (!Singleton<SaveHandler>.Instance.ReceivedOnlineSaveData || !Singleton<TimeManager>.Instance.TimeSet)
        {
            if (!Singleton<TimeManager>.Instance.TimeSet && waited >= ServerTimeTimeout)
            {
                Debug.Log("No server time received, using the device clock");
                Singleton<TimeManager>.Instance.SetLocalServerTime();
            }

            yield return null;
            waited += Time.unscaledDeltaTime;
        }

        Singleton<SaveHandler>.Instance.Init();

        // Offline gold and ability cooldowns measure the absence from the saved LastSaveTime, so
        // no save may rewrite it before both have run; saves asked for meanwhile are dropped. The
        // whole start-up runs within this one frame.
        var saveHandler = Singleton<SaveHandler>.Instance;
        bool wasSavingStopped = saveHandler.StopSaving;
        saveHandler.StopSaving = true;

        InitManagers();
        LoadManagers();

        Singleton<AbilityManager>.Instance.Load();
        Singleton<CurrencyManager>.Instance.CalculateOfflineGold();

        saveHandler.StopSaving = wasSavingStopped;
        gameLoaded = true;

        StartGame();
    }

    private void InitManagers()
    {
        // Currency types first: every later change of a currency depends on them.
        Singleton<CurrencyManager>.Instance.Init();
        Singleton<AudioManager>.Instance.Init();
        Singleton<AnalyticsHandler>.Instance.Init();
        Singleton<AdsManager>.Instance.Init();

        // The player ship reads the save through its research strip; the UI needs the ship's
        // level data, and runs once only.
        PlayerShipObject.Init();
        // The fleet rows are made before the dock hides all lists but the first, so each row and its
        // floating icon wake at once.
        Singleton<FleetManager>.Instance.Init();
        Singleton<UIManager>.Instance.Init();

        Singleton<EnemyShipManager>.Instance.Init();
        Singleton<ResearchHandler>.Instance.Init();
        Singleton<TechnologyHandler>.Instance.Init();
        Singleton<AbilityManager>.Instance.Init();
        Singleton<ShopManager>.Instance.Init();
        Singleton<PurchaseManager>.Instance.Init();
        Singleton<QTEManager>.Instance.Init();
        Singleton<AchievementManager>.Instance.Init();
        Singleton<NotificationHandler>.Instance.Init();
        Singleton<FairyManager>.Instance.Init();
        Singleton<GoldBuffHandler>.Instance.Init();
        Singleton<IntroOfferHandler>.Instance.Init();

        // Scripted quests take their ships, abilities and shop items from the managers above.
        Singleton<QuestManager>.Instance.Init();
    }

    private void LoadManagers()
    {
        // The player id and the segments come first: the enemy sector depends on them.
        Singleton<AnalyticsHandler>.Instance.Load();
        Singleton<AudioManager>.Instance.Load();
        Singleton<TimeUpdater>.Instance.Load();
        Singleton<ResearchHandler>.Instance.Load();
        Singleton<TechnologyHandler>.Instance.Load();
        PlayerShipObject.Load();
        Singleton<FleetManager>.Instance.Load();
        Singleton<FleetManager>.Instance.SpawnUnlockedShips();
        // Setting the gold makes the upgrade strips check what can be bought, against the loaded ship and fleet levels.
        Singleton<CurrencyManager>.Instance.Load();

        Singleton<EnemyShipManager>.Instance.Load();
        Singleton<QTEManager>.Instance.Load();
        Singleton<AchievementManager>.Instance.Load();
        Singleton<NotificationHandler>.Instance.Load();

        // Its Init reports the day's login with the loaded distance and data.
        Singleton<DailyLoginHandler>.Instance.Load();
        Singleton<DailyLoginHandler>.Instance.Init();

        Singleton<GoldBuffHandler>.Instance.Load();
        Singleton<IntroOfferHandler>.Instance.Load();
        // The menu keeps the follow reward's flag under its own name.
        Singleton<UIManager>.Instance.menuPanel.followDone = Singleton<SaveHandler>.Instance.WorkingGameData.GameSettingsSave.FollowDone;

        // Quest progress is checked against the loaded research level and distance.
        Singleton<QuestManager>.Instance.Load();
    }

    private void StartGame()
    {
        Singleton<TipsHandler>.Instance.StopTips();
        Singleton<UIManager>.Instance.introManager.infoImg.gameObject.SetActive(false);
        Singleton<BGManager>.Instance.StartBG();

        PlayerShipObject.Spawn();

        // Until the tap tutorial is active, the tutorial starts the enemies itself.
        if (Singleton<QuestManager>.Instance.AllowEnemySpawning)
        {
            Singleton<EnemyShipManager>.Instance.StartSpawn();
        }

        Singleton<QTEManager>.Instance.StartQTESpawning();
        Singleton<SaveHandler>.Instance.StartAutoSave();
    }

    /// <summary>
    /// Writes every manager's state into SaveHandler.WorkingGameData; SaveHandler.SaveData calls
    /// this and then stores the data. Before loading finishes nothing is written, so an early save
    /// cannot overwrite the loaded data with blank state.
    /// </summary>
    public void Save()
    {
        if (!gameLoaded)
        {
            return;
        }

        Singleton<CurrencyManager>.Instance.Save();
        Singleton<AudioManager>.Instance.Save();
        Singleton<DailyLoginHandler>.Instance.Save();
        Singleton<AbilityManager>.Instance.Save();
        Singleton<ResearchHandler>.Instance.Save();
        Singleton<FleetManager>.Instance.Save();
        Singleton<AnalyticsHandler>.Instance.Save();
        Singleton<NotificationHandler>.Instance.Save();
        Singleton<AchievementManager>.Instance.Save();
        Singleton<TechnologyHandler>.Instance.Save();
        Singleton<QTEManager>.Instance.Save();
        Singleton<EnemyShipManager>.Instance.Save();
        Singleton<GoldBuffHandler>.Instance.Save();
        Singleton<IntroOfferHandler>.Instance.Save();
        Singleton<SaveHandler>.Instance.WorkingGameData.GameSettingsSave.FollowDone = Singleton<UIManager>.Instance.menuPanel.followDone;

        Singleton<QuestManager>.Instance.Save();
        PlayerShipObject.Save();
        Singleton<TimeUpdater>.Instance.Save();
    }

    /// <summary>
    /// Ends a research: the reset happened at white-out, so what is left is bringing the ship and
    /// the fleet back in. The enemies respawn by themselves once the pause is released.
    /// </summary>
    public void ResetGame()
    {
        Singleton<FleetManager>.Instance.Perform_PostResearch();
        Singleton<EnemyShipManager>.Instance.Perform_PostResearch();

        // The warp left the ship at its start position with taps switched off; getting in turns
        // them back on and shows the in-game UI.
        PlayerShipObject.GetIn();
        Singleton<FleetManager>.Instance.GetIn();
    }

    /// <summary>
    /// Stores the new quality for the next launch and applies it. With every sector loaded up
    /// front, the enemies are unloaded under the old quality's bundles and loaded again under the
    /// new ones; otherwise the next sector change picks the new bundles.
    /// </summary>
    public void ChangeQuality(QualityMode newQuality)
    {
        ObscuredPrefs.SetInt(QualityPrefKey, (int)newQuality);

        if (newQuality == gameQuality)
        {
            return;
        }

        if (gameLoaded && Singleton<EnemyShipManager>.Instance.SpawnMixed)
        {
            Singleton<EnemyShipManager>.Instance.UnloadAllEnemies();
            gameQuality = newQuality;
            Singleton<EnemyShipManager>.Instance.LoadAllEnemies();
        }
        else
        {
            gameQuality = newQuality;
        }

        Singleton<UIManager>.Instance.menuPanel.UpdateSettingsPanel();
    }

    /// <summary>
    /// Leaving the game saves it and schedules the local notifications for the daily boss and the
    /// next fleet ship; coming back cancels them.
    /// </summary>
    private void OnApplicationPause(bool isPaused)
    {
        if (!gameLoaded)
        {
            return;
        }

        if (isPaused)
        {
            SaveGame();
            if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType != EnemyType.DailyBoss)
            {
                Singleton<EnemyShipManager>.Instance.CheckForDailyBoss();
            }

            Singleton<NotificationHandler>.Instance.SetNotificationForNextFleetShipUnlock();
        }
        else
        {
            Singleton<NotificationHandler>.Instance.CancelNotification(CustomNotificationTypes.DailyBoss);
            Singleton<NotificationHandler>.Instance.CancelNotification(CustomNotificationTypes.NextFleetShipUnlock);
        }
    }

    private void OnApplicationQuit()
    {
        SaveGame();
    }

    private void SaveGame()
    {
        if (!gameLoaded)
        {
            return;
        }

        Singleton<SaveHandler>.Instance.SaveData(true);
    }
}
