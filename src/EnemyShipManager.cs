/*
 * Runs the one enemy ship the player fights. For each level it picks the ship's type (normal,
 * golden, mini boss, mega boss or daily boss), sets its health, applies incoming damage, and on a
 * kill plays effects, pays rewards, advances the level and spawns the next ship after a delay.
 * Boss types get a countdown in Update: abilities fire at set fractions of it, and when it runs
 * out the boss flees and the same level repeats. Sector skeletons and parts come from asset
 * bundles into PathologicalGames pools, either all sectors up front (SpawnMixed) or one sector at
 * a time, swapped when the level crosses into a new sector. Save and Load persist the level, the
 * avoid flag, boss part indices, the daily boss health, the streak and the last kill date. Init
 * has to run first, because it sets the shaker and the default ability.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using GameAnalyticsSDK;
using PathologicalGames;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Save and Load below copy state into and out of the save handler's working game data.
/// </summary>
public class EnemyShipManager : Singleton<EnemyShipManager>, ISaveable
{
    /// <summary>
    /// Raised from SpawnStateChanged with the ship's new spawned state.
    /// </summary>
    public delegate void OnEnemySpawn(bool state);

    public delegate void OnEnemyKilled();

    /// <summary>
    /// Raised with the type of the ship just destroyed, before rewards are given.
    /// </summary>
    public delegate void OnEnemyTypeKilled(EnemyType type);

    /// <summary>
    /// Raised when a boss countdown runs out, or when ToggleBossState switches to avoiding the
    /// boss.
    /// </summary>
    public delegate void OnFailedToKillBoss();

    /// <summary>
    /// Raised from TakeDamage on each critical hit.
    /// </summary>
    public delegate void OnCriticalHit();

    public delegate void OnDamage();

    /// <summary>
    /// Raised from Update on every frame while the boss countdown is at or below 15 seconds on
    /// level 20.
    /// </summary>
    public delegate void OnCinematicTime();
    /// <summary>
    /// Raised from EscapeComplete once the enemy warp has faded out.
    /// </summary>
    public delegate void OnCinematicComplete();

    /// <summary>
    /// Supplies base HP, the health coefficient, the per-sector skeleton bundle list and
    /// healthToGoldPercent.
    /// </summary>
    public EnemyConfig config;

    /// <summary>
    /// MaximumHealth and CurrentHealth are recomputed by SetNewHP on each spawn; a CurrentHealth at
    /// or below zero counts as dead and makes TakeDamage ignore hits.
    /// </summary>
    public HealthInfo HealthData;
    public EnemyLevelInfo LevelData;

    public EnemyShip EnemyShipObject;

    /// <summary>
    /// True after a boss fled or was skipped. While it is set, boss levels spawn golden or normal
    /// ships and a kill does not advance the level, so the player stays on the boss level.
    /// DetermineShipType clears it on any non-boss level.
    /// </summary>
    public bool AvoidingBoss;
    /// <summary>
    /// When set, CheckForGoldenEnemy picks a golden enemy before any other rule.
    /// </summary>
    public bool ForcedGoldenEnemySpawn;

    /// <summary>
    /// This multipler applies to all sources of Damage. 0 is base value.
    /// </summary>
    public float DamageAmplificationMultipler;

    public Transform joiningSpark_up;
    public Transform joiningSpark_down;

    /// <summary>
    /// Chosen by DetermineShipType; it drives health, the countdown, explosion effect, rewards and
    /// the respawn delay.
    /// </summary>
    public EnemyType CurrentEnemyType;

    /// <summary>
    /// Starts as abilities[0] in Init and is set to abilities[1] each time TriggerAbility passes
    /// its checks.
    /// </summary>
    [ReadOnly] public BossAbility currentAbility;

    /// <summary>
    /// Needs at least two entries, since Init reads index 0 and TriggerAbility reads index 1;
    /// EndAbilities ends every entry.
    /// </summary>
    [SerializeField] private BossAbility[] abilities;

    /// <summary>
    /// Normal and golden ships use the enemy explosion; every other type uses the boss explosion.
    /// </summary>
    [SerializeField] GameObject EnemyExplosionVFX;
    [SerializeField] GameObject BossExplosionVFX;

    /// <summary>
    /// Seconds left for the current boss-type ship. Update only counts it down while it is above
    /// zero, and normal or golden ships get zero.
    /// </summary>
    private float CurrentBossTimer;
    private float MaximumBossTimer;
    /// <summary>
    /// Base timer times BossTimerMultiplier; also the denominator of the timer slider fill.
    /// </summary>
    private float EffectiveBossTimer;
    /// <summary>
    /// Set to 66% and 33% of the effective timer. Each is zeroed after it fires; a zero threshold
    /// is only reached when the timer expires, and that case is handled first, so each ability
    /// fires at most once per spawn.
    /// </summary>
    private float BossFirstAbilityTrigger;
    private float BossSecondAbilityTrigger;

    /// <summary>
    /// Read only by the debug jump's gold sum, where 1 doubles a boss's gold.
    /// </summary>
    private float bossGoldDropMultiplier = 1f;

    /// <summary>
    /// Kept so ForceDestroyEnemy can stop a pending destroy or respawn before starting its own.
    /// </summary>
    private Coroutine destroyAtEOF;
    private Coroutine waitForDespawn;

    private Shaker shaker;

    /// <summary>
    /// Sector whose bundle SetSector last loaded; -1 means none, so the first SetSector skips
    /// unloading.
    /// </summary>
    private int currentLoadedSector = -1;

    public OnEnemySpawn EnemySpawnEvent;
    public OnEnemyKilled EnemyKilledEvent;
    public OnEnemyTypeKilled EnemyTypeKilled;
    public OnFailedToKillBoss FailedToKillBossEvent;
    public OnCriticalHit OnCriticalHitEvent;
    public OnDamage OnDamageEvent;
    public OnCinematicTime CinematicTimeEvent;
    public OnCinematicComplete CinematicCompleteEvent;

    [ReadOnly]
    public ObscuredInt NumberOfDaysInARow;

    /// <summary>
    /// Maximum health fixed the first time a daily boss spawns and reused on later spawns, so
    /// leaving and returning does not re-roll it. It is zeroed on a kill and by ResetDailyBossHP.
    /// </summary>
    private ObscuredDouble LastDailyBossHP;

    /// <summary>
    /// Date only (time part dropped) of the last daily boss kill, compared against the server date.
    /// </summary>
    private DateTime LastDailyBossTime;

    [SerializeField]
    private float DelayBetweenTwoShipSpawns;

    [SerializeField]
    private int _levelToEnableAbilities = 300;
    public float ShipDelay
    {
        get { return DelayBetweenTwoShipSpawns; }
    }

    public bool HasAbilities
    {
        get { return LevelData.CurrentLevel >= _levelToEnableAbilities; }
    }

    /// <summary>
    /// Reward value for the current streak day, cast down to int; the popup shows it and its
    /// double.
    /// </summary>
    public int DailyBossRewardAmount
    {
        get
        {
            return (int)(double)Singleton<GameManager>.Instance.Config.dailyRewards[NumberOfDaysInARow].val;
        }
    }

    /// <summary>
    /// Comes from the analytics handler and picks between loading all sectors into one pool and
    /// loading one sector at a time.
    /// </summary>
    public bool SpawnMixed
    {
        get { return Singleton<AnalyticsHandler>.Instance.SpawnMixed; }
    }

    /// <summary>
    /// Sets base health and the base boss timer from config, resets the level to 0, caches the
    /// ship's Shaker and selects the first ability; TakeDamage needs the cached shaker.
    /// </summary>
    public void Init()
    {
        HealthData.baseHealth = config.baseHP;
        MaximumBossTimer = Singleton<GameManager>.Instance.Config.GameConstants.BaseBossTimer;

        LevelData.SetLevel(0);
        shaker = EnemyShipObject.GetComponent<Shaker>();
        currentAbility = abilities[0];
    }

    /// <summary>
    /// Does nothing unless a ship is spawned and the game is not paused, so the countdown freezes
    /// during pauses and between ships.
    /// </summary>
    private void Update()
    {
        if (!EnemyShipObject.HasSpawned)
            return;

        if (Singleton<GameManager>.Instance.IsPaused)
            return;

        if (CurrentBossTimer > 0)
        {
            CurrentBossTimer -= Time.deltaTime;

            // Countdown expiry: the boss flees. Only mini and mega bosses log a failed progression
            // and set AvoidingBoss. A daily boss simply leaves and keeps the flag as it was.
            if (CurrentBossTimer <= 0)
            {
                if (CurrentEnemyType == EnemyType.MegaBoss || CurrentEnemyType == EnemyType.MiniBoss)
                {
                    GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, LevelData.CurrentLevel.ToString());
                    AvoidingBoss = true;
                }
                
                if (FailedToKillBossEvent != null)
                    FailedToKillBossEvent();

                Singleton<UIManager>.Instance.ShowFleeingBanner();
                Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_BOSS_FLED);

                // Passing no type lets DetermineShipType choose again at the same level, which
                // AvoidingBoss now steers away from the boss.
                StartCoroutine(ShowEnemyAfterFieldClear());
            }
            else if (HealthData.CurrentHealth >= 0)
            {
                // The else-if chain takes at most one branch per frame. With a 60 s timer, the
                // first ability fires at 39.6 s and the second at 19.8 s. On level 20, once the
                // first threshold is zeroed, the cinematic branch is taken on every frame at or
                // below 15 s, and the second-ability branch is not reached while it is.
                if (CurrentBossTimer <= BossFirstAbilityTrigger)
                {
                    TriggerAbility();
                    BossFirstAbilityTrigger = 0;
                }
                else if (CurrentBossTimer <= 15f && LevelData.CurrentLevel == 20)
                {
                    if (CinematicTimeEvent != null)
                        CinematicTimeEvent();
                }
                else if (CurrentBossTimer <= BossSecondAbilityTrigger)
                {
                    TriggerAbility();
                    Singleton<UIManager>.Instance.topPanel.StartTimerPulse();
                    BossSecondAbilityTrigger = 0;
                }
            }
            
            // Refreshes the on-screen countdown every frame while it runs.
            UpdateBossTimer();
        }
    }

    /// <summary>
    /// Integers, doubles and the date are stored through the obscured types' Encrypt calls; the
    /// daily boss time is stored as the binary form of its date only.
    /// </summary>
    public void Save()
    {
        Singleton<SaveHandler>.Instance.WorkingGameData.EnemyShipSave.CurrentLevel = ObscuredInt.Encrypt((int)LevelData.CurrentLevel);
        Singleton<SaveHandler>.Instance.WorkingGameData.EnemyShipSave.IsAvoidingBoss = AvoidingBoss;
        Singleton<SaveHandler>.Instance.WorkingGameData.EnemyShipSave.bossPartIndices = EnemyShipObject.savedBossPartIndices;
        Singleton<SaveHandler>.Instance.WorkingGameData.EnemyShipSave.bossSkeletonIndex = EnemyShipObject.savedBossSkeletonIndex;
        Singleton<SaveHandler>.Instance.WorkingGameData.EnemyShipSave.LastDailyBossHP = ObscuredDouble.Encrypt((double)LastDailyBossHP);

        Singleton<SaveHandler>.Instance.WorkingGameData.GameSave.DailyBossDaysInARow = ObscuredInt.Encrypt((int)NumberOfDaysInARow);
        Singleton<SaveHandler>.Instance.WorkingGameData.GameSave.LastDailyBossTime = ObscuredLong.Encrypt(LastDailyBossTime.Date.ToBinary());
    }

    /// <summary>
    /// SetLevel and ProcessLevels run before SetSector because SetSector reads SectorLevel. In
    /// mixed mode every sector bundle is loaded first, so SetSector only has to pass the index. The
    /// background is stopped until StartSpawn starts it again.
    /// </summary>
    public void Load()
    {
        LevelData.SetLevel(ObscuredInt.Decrypt(Singleton<SaveHandler>.Instance.WorkingGameData.EnemyShipSave.CurrentLevel));
        LevelData.ProcessLevels();
        AvoidingBoss = Singleton<SaveHandler>.Instance.WorkingGameData.EnemyShipSave.IsAvoidingBoss;
        EnemyShipObject.savedBossPartIndices = Singleton<SaveHandler>.Instance.WorkingGameData.EnemyShipSave.bossPartIndices;
        EnemyShipObject.savedBossSkeletonIndex = Singleton<SaveHandler>.Instance.WorkingGameData.EnemyShipSave.bossSkeletonIndex;
        LastDailyBossHP = (ObscuredDouble)ObscuredDouble.Decrypt(Singleton<SaveHandler>.Instance.WorkingGameData.EnemyShipSave.LastDailyBossHP);
        NumberOfDaysInARow = (ObscuredInt)ObscuredInt.Decrypt(Singleton<SaveHandler>.Instance.WorkingGameData.GameSave.DailyBossDaysInARow);
        LastDailyBossTime = DateTime.FromBinary(ObscuredLong.Decrypt(Singleton<SaveHandler>.Instance.WorkingGameData.GameSave.LastDailyBossTime)).Date;

        if (SpawnMixed)
        {
            LoadAllEnemies();
        }

        Singleton<UIManager>.Instance.distMeter.SetScale();

        SetSector(LevelData.SectorLevel);
        Singleton<BGManager>.Instance.StopAll();
    }

    /// <summary>
    /// Reactivates the manager, restarts from the research starting distance, clears the avoid
    /// flag, loads that sector and forgets any stored daily boss health.
    /// </summary>
    public void Perform_PreResearch()
    {
        gameObject.SetActive(true);
        LevelData.SetLevel(Singleton<GameManager>.Instance.GameVariables.StartingDistanceReduction);
        AvoidingBoss = false;
        SetSector(LevelData.SectorLevel);
        ResetDailyBossHP();
    }

    public void Perform_PostResearch()
    {

    }

    /// <summary>
    /// Falls back to High quality if no benchmark ran. It creates one shared "SectorParts" pool
    /// under the ship, then loads each sector's bundle and skeletons in config order. The resulting
    /// array is indexed by config position, not by SectorID.
    /// </summary>
    public void LoadAllEnemies()
    {
        if (Singleton<GameManager>.Instance.gameQuality == QualityMode.NotBenchmarked)
        {
            Debug.Log("Game Quality has not been benchmarked.");
            Singleton<GameManager>.Instance.gameQuality = QualityMode.High;
        }

        var partPool = new GameObject("PartPool");
        partPool.transform.SetParent(EnemyShipObject.transform);
        partPool.transform.localScale = Vector3.one;
        partPool.transform.localPosition = Vector3.zero;

        PoolManager.Pools.Create("SectorParts", partPool);

        SectorSkeletons[] sectorSkeletons = new SectorSkeletons[config.skeletonBundleData.Count];

        for (int sector = 0; sector < config.skeletonBundleData.Count; sector++)
        {
            var bundleName = Singleton<GameManager>.Instance.gameQuality == QualityMode.Low ?
                config.skeletonBundleData[sector].lowQuality_bundleName : config.skeletonBundleData[sector].bundleName;

            Singleton<BundleManager>.Instance.LoadBundle(bundleName);
            sectorSkeletons[sector] = LoadFromBundle(config.skeletonBundleData[sector].SectorID);
        }

        EnemyShipObject.InitSkeletons(sectorSkeletons);
    }

    /// <summary>
    /// Chooses bundle names by the current quality mode, so the quality has to match the one used
    /// when LoadAllEnemies ran or the loaded bundles are not found.
    /// </summary>
    public void UnloadAllEnemies()
    {
        PoolManager.Pools.Destroy("SectorParts");
        EnemyShipObject.ClearAllParts(true);
        for (int sector = 0; sector < config.skeletonBundleData.Count; sector++)
        {
            var bundleName = Singleton<GameManager>.Instance.gameQuality == QualityMode.Low ?
                config.skeletonBundleData[sector].lowQuality_bundleName : config.skeletonBundleData[sector].bundleName;
            if (Singleton<BundleManager>.Instance.IsLoaded(bundleName))
            {
                Singleton<BundleManager>.Instance.UnLoadBundle(bundleName);
            }
            else
            {
                Debug.Log("Previous sector bundle is not loaded");
            }
        }
    }

    /// <summary>
    /// In per-sector mode, creates a "Sector" + n pool for the parts. Single() throws unless
    /// exactly one config entry has this SectorID. The result is null when the sector's bundle is
    /// not loaded, so callers load the bundle first.
    /// </summary>
    public SectorSkeletons LoadFromBundle(int sector)
    {
        if (!SpawnMixed)
        {
            var partPool = new GameObject("PartPool_Sector" + sector);
            partPool.transform.SetParent(EnemyShipObject.transform);
            partPool.transform.localScale = Vector3.one;
            partPool.transform.localPosition = Vector3.zero;

            PoolManager.Pools.Create("Sector" + sector, partPool);
        }

        var skeletonBundleData = config.skeletonBundleData.Where((a) => a.SectorID == sector).Single();
        var sectorSkeletons = new SectorSkeletons();
        var quality = 
            Singleton<GameManager>.Instance.gameQuality == QualityMode.Low ? 
            skeletonBundleData.lowQuality_bundleName : skeletonBundleData.bundleName;

        sectorSkeletons.SectorID = sector;
        if (Singleton<BundleManager>.Instance.IsLoaded(quality))
        {
            sectorSkeletons.normalSkeleton = LoadSkeletonFromBundle(quality, skeletonBundleData.normalSkeleton, sector);
            sectorSkeletons.miniBossSkeleton = LoadSkeletonFromBundle(quality, skeletonBundleData.miniBossSkeleton, sector);
            return sectorSkeletons;
        }

        Debug.Log("The bundle for this sector is not loaded");
        return null;
    }

    /// <summary>
    /// Loads the skeleton and its heads, wings and turrets from the bundle. Each part is spawned
    /// once into the chosen pool and then all are despawned, which leaves the pool holding one
    /// ready instance of each. The config's poolName or mixedPoolName must name a pool that already
    /// exists.
    /// </summary>
    private SkeletonData LoadSkeletonFromBundle(string bundleName, SkeletonBundleData bundleData, int sector)
    {
        var skeletonData = new SkeletonData();
        var skeleton = Singleton<BundleManager>.Instance.LoadBundledObject(bundleName, bundleData.skeleton);

        skeletonData.skeleton = skeleton.transform;
        skeletonData.poolName = bundleData.poolName;
        skeletonData.mixedPoolName = bundleData.mixedPoolName;
        skeletonData.heads = LoadPartsFromBundle(
            bundleName,
            bundleData.heads,
            sector,
            SpawnMixed ? skeletonData.mixedPoolName : skeletonData.poolName);

        skeletonData.wings = LoadPartsFromBundle(
            bundleName,
            bundleData.wings,
            sector,
            SpawnMixed ? skeletonData.mixedPoolName : skeletonData.poolName);

        skeletonData.turrets = LoadPartsFromBundle(
            bundleName,
            bundleData.turrets,
            sector,
            SpawnMixed ? skeletonData.mixedPoolName : skeletonData.poolName);

        PoolManager.Pools[SpawnMixed ? skeletonData.mixedPoolName : skeletonData.poolName].DespawnAll();

        return skeletonData;
    }

    /// <summary>
    /// Returns the loaded prefabs, not the spawned instances; the spawn only seeds the pool.
    /// </summary>
    private GameObject[] LoadPartsFromBundle(string bundleName, string[] partNames, int sector, string poolName)
    {
        var partsLen = partNames.Length;
        var parts = new GameObject[partsLen];
        for (int i = 0; i < partsLen; i++)
        {
            parts[i] = Singleton<BundleManager>.Instance.LoadBundledObject(bundleName, partNames[i]);
            PoolManager.Pools[poolName].Spawn(parts[i]);
        }

        return parts;
    }

    /// <summary>
    /// Picks the full-quality bundle name if that bundle is loaded, otherwise the low-quality name.
    /// It then destroys that sector's pool and unloads the bundle, or only logs when neither is
    /// loaded.
    /// </summary>
    public void UnloadPreviousSector()
    {
        var currentSectorBundle = config.skeletonBundleData
            .Find((x) => x.SectorID == currentLoadedSector);

        var quality = 
            !Singleton<BundleManager>.Instance.IsLoaded(currentSectorBundle.bundleName) ? 
            currentSectorBundle.lowQuality_bundleName : currentSectorBundle.bundleName;

        if (Singleton<BundleManager>.Instance.IsLoaded(quality))
        {
            PoolManager.Pools.Destroy("Sector" + currentLoadedSector);
            Singleton<BundleManager>.Instance.UnLoadBundle(quality);
        }
        else
        {
            Debug.Log("Previous sector bundle is not loaded");
        }
    }

    /// <summary>
    /// In per-sector mode this unloads the previous sector, the same one included, then loads the
    /// bundle for the current quality and hands the skeletons to the ship. In mixed mode everything
    /// is already loaded, so only the index is passed.
    /// </summary>
    public void SetSector(int sectorNumber)
    {
        if (!SpawnMixed)
        {
            if (Singleton<GameManager>.Instance.gameQuality == QualityMode.NotBenchmarked)
            {
                Debug.Log("Game Quality has not been benchmarked.");
                Singleton<GameManager>.Instance.gameQuality = QualityMode.High;
            }

            // A previous sector is unloaded whenever one was loaded (-1 means none), the same one
            // too, since it is loaded again below.
            if (currentLoadedSector != -1)
            {
                UnloadPreviousSector();
            }

            var bundleData = config.skeletonBundleData.Find((x) => x.SectorID == sectorNumber);

            var quality = 
                Singleton<GameManager>.Instance.gameQuality == QualityMode.Low ?
                bundleData.lowQuality_bundleName : bundleData.bundleName;

            Singleton<BundleManager>.Instance.LoadBundle(quality);
            EnemyShipObject.SetSector(LoadFromBundle(sectorNumber));
        }
        else
        {
            EnemyShipObject.SetSector(sectorNumber);
        }

        currentLoadedSector = sectorNumber;
        
    }

    /// <summary>
    /// Used as a warp white-out callback, so the new sector's ships and background appear while the
    /// screen is white.
    /// </summary>
    private void ClearSector()
    {
        SetSector(LevelData.SectorLevel);
        Singleton<BGManager>.Instance.StartAll();
    }

    public void StartSpawn()
    {
        Singleton<BGManager>.Instance.StartAll();
        SpawnNextShip();
    }

    /// <summary>
    /// The order matters: SetNewHP reads CurrentEnemyType, which DetermineShipType sets first.
    /// </summary>
    private void SpawnEnemyShip(EnemyType newType)
    {
        DetermineShipType(newType);
        SetNewHP();
        EnemyShipObject.Spawn();
    }

    private void SpawnNextShip()
    {
        SpawnEnemyShip(EnemyType.None);
    }

    /// <summary>
    /// A forced type wins. On a boss level, a mega boss check is applied on top of the mini boss
    /// unless the boss is being avoided, in which case a golden roll is made instead. A non-boss
    /// level clears AvoidingBoss, which is how the player leaves the repeat-boss state, and then
    /// rolls for golden.
    /// </summary>
    private void DetermineShipType(EnemyType forcedType = EnemyType.None)
    {
        if (forcedType != EnemyType.None)
        {
            CurrentEnemyType = forcedType;
            return;
        }

        if (LevelData.IsBoss())
        {
            if (!AvoidingBoss)
            {
                CurrentEnemyType = EnemyType.MiniBoss;

                if (LevelData.IsMegaBoss())
                    CurrentEnemyType = EnemyType.MegaBoss;
            }
            else
            {
                CheckForGoldenEnemy();
            }

        }
        else
        {
            AvoidingBoss = false;
            CheckForGoldenEnemy();
        }
    }

    /// <summary>
    /// Maximum health is HNExtensions.GetCompoundedValue of base health, coefficient and AreaLevel,
    /// scaled by a per-type factor. For example, a BossHPReduction of 4 and a boss multiplier of 2
    /// give 1 − 0.25 + 2 = 2.75. Boss-type ships also get their countdown and ability thresholds
    /// here.
    /// </summary>
    void SetNewHP()
    {
        float healthReducer = 1f;

        HealthData.MaximumHealth = (ObscuredDouble)HNExtensions.GetCompoundedValue(HealthData.baseHealth, config.healthCoefficient, LevelData.AreaLevel);
        switch (CurrentEnemyType)
        {
            case EnemyType.MiniBoss:
                healthReducer -= 1f / Singleton<GameManager>.Instance.GameVariables.BossHPReduction;
                healthReducer += Singleton<GameManager>.Instance.Config.GameConstants.BossHPMultiplier[LevelData.BossIndex];
                break;
            case EnemyType.MegaBoss:
                healthReducer -= 1f / Singleton<GameManager>.Instance.GameVariables.BossHPReduction;
                healthReducer += Singleton<GameManager>.Instance.Config.GameConstants.MegaBossHPMultiplier;
                break;
            case EnemyType.DailyBoss:
                healthReducer -= 1f / Singleton<GameManager>.Instance.GameVariables.BossHPReduction;
                healthReducer += Singleton<GameManager>.Instance.Config.GameConstants.DailyBeastHPMultiplier;
                break;
        }

        // Any type other than golden or normal, daily boss included, gets the timed fight.
        if (CurrentEnemyType != EnemyType.GoldenEnemy && CurrentEnemyType != EnemyType.Normal)
        {
            EffectiveBossTimer = MaximumBossTimer * Singleton<GameManager>.Instance.GameVariables.BossTimerMultiplier;
            CurrentBossTimer = EffectiveBossTimer;
            BossFirstAbilityTrigger = EffectiveBossTimer * 0.66f;
            BossSecondAbilityTrigger = EffectiveBossTimer * 0.33f;
        }
        else
        {
            CurrentBossTimer = 0;
        }


        HealthData.MaximumHealth *= healthReducer;

        // The stored daily boss health is applied after scaling, so a stored value replaces the
        // computed one outright.
        if (CurrentEnemyType == EnemyType.DailyBoss)
        {
            if (LastDailyBossHP != 0)
            {
                HealthData.MaximumHealth = LastDailyBossHP;
            }
            else
            {
                LastDailyBossHP = HealthData.MaximumHealth;
            }
        }

        // easy level
        if ((int)Singleton<ResearchHandler>.Instance.ResearchLevel == 0)
        {
            // With research level 0, levels 1 to 5 get fixed health (15, 20, 25, 30, 35)
            // regardless of type, applied after the daily boss step.
            if (LevelData.CurrentLevel == 1)
                HealthData.MaximumHealth = 15;
            else if (LevelData.CurrentLevel == 2)
                HealthData.MaximumHealth = 20;
            else if (LevelData.CurrentLevel == 3)
                HealthData.MaximumHealth = 25;
            else if (LevelData.CurrentLevel == 4)
                HealthData.MaximumHealth = 30;
            else if (LevelData.CurrentLevel == 5)
                HealthData.MaximumHealth = 35;
        }

        // Starts at full health and sends the maximum to the top panel's HP bar.
        HealthData.CurrentHealth = HealthData.MaximumHealth;
        Singleton<UIManager>.Instance.topPanel.SetMaxHP(HealthData.MaximumHealth);
    }

    // value = damage
    public void TakeDamage(double damage, DamageType type, Vector3 pos, bool isCrit = false)
    {
        // Hits on a dead, unspawned or paused ship are dropped, so a second hit in the kill frame
        // cannot trigger another destroy.
        if (HealthData.CurrentHealth <= 0 || !EnemyShipObject.HasSpawned || Singleton<GameManager>.Instance.IsPaused)
        {
            return;
        }

        // Every hit is amplified and then floored at 1, so even a zero-damage hit removes one
        // point.
        damage *= (1f + DamageAmplificationMultipler);

        if (damage < 1.0)
        {
            damage = 1.0;
        }


        // Damage as a fraction of max health sets the damage-text pitch. Below 3% it is 0.5 and
        // above 50% it is 1.1. In between it lerps over (ratio − 0.03) / 0.5; for example, a ratio
        // of 0.28 gives t = 0.5, so the pitch is 0.8.
        double damageRatio = damage / HealthData.MaximumHealth;
        float pitchDownNum = 0;
        if (damageRatio < 0.03f)
        {
            pitchDownNum = 0.5f;
        }
        else if (damageRatio > 0.5)
        {
            pitchDownNum = 1.1f;
        }
        else
        {
            damageRatio = damageRatio - 0.03f;
            pitchDownNum = Mathf.Lerp(0.5f, 1.1f, (float)(damageRatio / 0.5));
        }

        switch (type)
        {
            case DamageType.Projectile:
                // Projectile text gets the pitch only once at least 3 fleet ships are unlocked;
                // otherwise 0 is passed.
                Singleton<UIManager>.Instance.SpawnDamageText(damage.DoubleToFormattedString(), pos, isCrit,
                    Singleton<FleetManager>.Instance.unlockedShipsCount >= 3
                        ? pitchDownNum
                        : 0);
                break;
            case DamageType.Ability:
                Singleton<UIManager>.Instance.SpawnAbilityDamageText(damage.DoubleToFormattedString(), pos);
                break;
        }

        HealthData.CurrentHealth -= damage;
        if (OnDamageEvent != null)
        {
            OnDamageEvent();
        }
        Singleton<UIManager>.Instance.topPanel.UpdateEnemyHP(HealthData.CurrentHealth);

        // Critical hits shake at double intensity; other hits call Shake with 0.
        if (isCrit)
        {
            shaker.Shake(shaker.doubleIntensity);
            OnCriticalHitEvent();
        }
        else
        {
            shaker.Shake(0f);
        }

        // A kill goes to DestroyCurrentShip; otherwise an impact sound plays.
        if (HealthData.CurrentHealth <= 0)
        {
            DestroyCurrentShip();
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_EXPLOSION);
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_IMPACT_PLAYER);
        }
    }

    /// <summary>
    /// Zeroes the HP bar at once and defers the real destruction to a coroutine. It shows laser,
    /// daily boss or golden feedback as applicable; a laser kill on a daily or golden ship shows
    /// both.
    /// </summary>
    public void DestroyCurrentShip(bool fromLaser = false)
    {
        Singleton<UIManager>.Instance.topPanel.UpdateEnemyHP(0);

        destroyAtEOF = StartCoroutine(DestroyAtEndOfFrame());

        if (fromLaser)
            Singleton<UIManager>.Instance.ShowFeedback(FeedbackType.SuperLaser, string.Empty);

        if (CurrentEnemyType == EnemyType.DailyBoss)
        {
            Singleton<UIManager>.Instance.ShowFeedback(FeedbackType.BossKill, string.Empty);
        }
        else if (CurrentEnemyType == EnemyType.GoldenEnemy)
        {
            Singleton<UIManager>.Instance.ShowFeedback(FeedbackType.GoldBossKill, string.Empty);
        }
    }

    /// <summary>
    /// Waits for end of frame, then until the ship still counts as spawned. It spawns the explosion
    /// for the type and returns it to the pool after 1.25 times the particle duration, so the
    /// effect can finish.
    /// </summary>
    private IEnumerator DestroyAtEndOfFrame()
    {
        WaitForEndOfFrame endFrame = new WaitForEndOfFrame();
        WaitUntil wait = new WaitUntil(() => EnemyShipObject.HasSpawned);
        yield return endFrame;
        yield return wait;

        var explosion = CurrentEnemyType == EnemyType.Normal || CurrentEnemyType == EnemyType.GoldenEnemy ?
            PoolManager.Pools["Particles"].Spawn(EnemyExplosionVFX.transform) :
            PoolManager.Pools["Particles"].Spawn(BossExplosionVFX.transform);

        explosion.position = EnemyShipObject.transform.position;

        PoolManager.Pools["Particles"].Despawn(
            explosion.transform, 
            explosion.GetComponent<ParticleSystem>().main.duration * 1.25f);

        if (EnemyKilledEvent != null)
            EnemyKilledEvent();

        if (EnemyTypeKilled != null)
            EnemyTypeKilled(CurrentEnemyType);

        Singleton<CameraShake>.Instance.ShakeCamera();

        // Recording the server date here is what CheckForDailyBoss compares against to hide the
        // boss for the rest of the day.
        if (CurrentEnemyType == EnemyType.DailyBoss)
            LastDailyBossTime = Singleton<TimeManager>.Instance.ServerTime.Date;

        GiveRewards();
        EndAbilities();

        // Only mega and daily boss kills ask for an online save.
        bool isOnlineSave = CurrentEnemyType == EnemyType.MegaBoss || CurrentEnemyType == EnemyType.DailyBoss;
        // Single Out analytics
        if (!AvoidingBoss)
        {
            // Per-level kill events are sent only for this fixed set of levels, and only when the
            // boss was not being avoided.
            switch ((int)LevelData.CurrentLevel)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 15:
                case 20:
                case 25:
                case 30:
                case 40:
                case 50:
                case 75:
                case 100:
                case 200:
                case 300:
                case 400:
                    Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent(
                        "ShipEvent:ResearchLevel" + Singleton<ResearchHandler>.Instance.ResearchLevel + ":EnemyKilled" + LevelData.CurrentLevel);
                    break;
            }


            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("ShipEvent:EnemyDestroyed", LevelData.CurrentLevel);
        }

        // The respawn coroutine is stored so ForceDestroyEnemy can stop it.
        EnemyShipObject.Despawn(true);

        waitForDespawn = StartCoroutine(WaitForCurrentShipToDespawn(isOnlineSave));
    }

    /// <summary>
    /// Cancels any destroy or respawn in flight so only one respawn runs, then despawns and
    /// respawns without an online save. The respawn coroutine still advances the level unless
    /// AvoidingBoss is set.
    /// </summary>
    public void ForceDestroyEnemy()
    {
        if (destroyAtEOF != null)
            StopCoroutine(destroyAtEOF);

        if (waitForDespawn != null)
            StopCoroutine(waitForDespawn);

        EnemyShipObject.Despawn(true);

        StartCoroutine(WaitForCurrentShipToDespawn(false));
    }

    /// <summary>
    /// Stops the countdown and records the sector before advancing the level, so a sector change
    /// can be detected after the wait. It waits for unpause, for the ship to finish despawning, and
    /// then for the per-type delay.
    /// </summary>
    IEnumerator WaitForCurrentShipToDespawn(bool isOnlineSave)
    {
        WaitForSeconds wait_1 = new WaitForSeconds(DelayBetweenTwoShipSpawns);
        WaitForSeconds wait_2 = new WaitForSeconds(DelayBetweenTwoShipSpawns + 0.5f);

        bool delayedSpawn = false;

        CurrentBossTimer = 0;

        int oldSector = LevelData.SectorLevel;

        if (!AvoidingBoss)
            LevelData.IncrementLevel(1);

        yield return new WaitUntil(() => !Singleton<GameManager>.Instance.IsPaused);

        while (EnemyShipObject.HasSpawned)
            yield return null;

        if (CurrentEnemyType == EnemyType.Normal || CurrentEnemyType == EnemyType.GoldenEnemy)
            yield return wait_1;
        else
            yield return wait_2;

        // A finished daily boss returns to Normal and skips the progression, warp and meter steps;
        // the next spawn picks its type again anyway.
        if (CurrentEnemyType == EnemyType.DailyBoss)
        {
            CurrentEnemyType = EnemyType.Normal;
        }
        else
        {
            if (!AvoidingBoss)
            {
                GameAnalytics.NewProgressionEvent(
                     GAProgressionStatus.Complete,
                     LevelData.CurrentLevel.ToString(),
                     Singleton<ResearchHandler>.Instance.ResearchLevel.ToString());

                // When the level enters a new sector, spawning is handed to the warp. At white-out
                // the sector is swapped and the fleet moves off screen; at fade completion the
                // player, the fleet and the next ship come in.
                if (LevelData.SectorLevel != oldSector)
                {
                    delayedSpawn = true;

                    Singleton<GameManager>.Instance.WarpDriveObj.RegisterWhiteOutEvents(ClearSector, Singleton<FleetManager>.Instance.MoveOutofScreen);
                    Singleton<GameManager>.Instance.WarpDriveObj.RegisterFadeCompleteEvents(Singleton<GameManager>.Instance.PlayerShipObject.GetIn, Singleton<FleetManager>.Instance.GetIn, SpawnNextShip);
                    Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_SECTORCLEAR);
                    Singleton<GameManager>.Instance.WarpDriveObj.BeginWarp();
                }

                Singleton<UIManager>.Instance.distMeter.UpdateScale();

                Singleton<BGManager>.Instance.GiveBoost();
            }
        }

        if (!delayedSpawn)
            SpawnNextShip();

        // Saving runs after the spawn is started or deferred, so the saved level is already the
        // new one.
        Singleton<SaveHandler>.Instance.SaveData(isOnlineSave);
    }

    /// <summary>
    /// Drives every flee or swap that keeps the level: boss timeout, toggle, golden and daily boss.
    /// The collider is turned off so shots cannot hit the leaving ship. It waits for a live spawned
    /// ship, then sets health to 0 so TakeDamage ignores it, despawns it, waits the spawn delay and
    /// spawns newType; None lets DetermineShipType choose.
    /// </summary>
    IEnumerator ShowEnemyAfterFieldClear(EnemyType newType = EnemyType.None)
    {
        WaitUntil wait_1 = new WaitUntil(
            () => EnemyShipObject.HasSpawned && HealthData.CurrentHealth > 0);

        WaitForSeconds wait_2 = new WaitForSeconds(DelayBetweenTwoShipSpawns);

        CurrentBossTimer = 0;

        //turn off collider for boss escape
        EnemyShipObject.shipCollider.enabled = false;

        yield return wait_1;

        HealthData.CurrentHealth = 0;

        EnemyShipObject.Despawn();

        yield return wait_2;

        SpawnEnemyShip(newType);
    }

    #region Rewards

    /// <summary>
    /// A daily boss kill clears its stored health and opens the reward popup after 1.5 s; every
    /// other kill explodes coins worth the multiplied gold value.
    /// </summary>
    private void GiveRewards()
    {
        if (CurrentEnemyType == EnemyType.DailyBoss)
        {
            LastDailyBossHP = 0;

            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent(
                "DailyBossEvent:BossKilled",
                (int)NumberOfDaysInARow);

            DOVirtual.DelayedCall(1.5f, ShowDailyBossPopup);
        }
        else
        {
            Singleton<CoinSpawner>.Instance.Explode(GetEnemyShipGoldWithMultiplier(), -1);
        }
    }

    /// <summary>
    /// GoldDropCoefficient raised to AreaLevel, with a floor of 1. For example, a coefficient of
    /// 1.5 at area 2 gives 2.25.
    /// </summary>
    public double GetEnemyShipGoldValue()
    {
        double gold = Math.Pow(Singleton<GameManager>.Instance.Config.GameConstants.GoldDropCoefficient, LevelData.AreaLevel);

        if (gold < 1)
            gold = 1;

        return gold;
    }

    //This gives the gold amount with Bonus factored it
    public double GetEnemyShipGoldWithMultiplier()
    {
        return GetEnemyShipGoldValue() * Singleton<GameManager>.Instance.GameVariables.GetEnemyGoldMultiplier(CurrentEnemyType);
    }

    #endregion

    /// <summary>
    /// Skipped below the ability level or when no live ship is present. When it passes, the second
    /// ability is selected and used.
    /// </summary>
    private void TriggerAbility()
    {
        if (!HasAbilities || !EnemyShipObject.HasSpawned || HealthData.CurrentHealth <= 0)
        {
            return;
        }

        currentAbility = abilities[1];
        currentAbility.UseAbility();
    }

    /// <summary>
    /// Called on each kill so no ability outlives the ship.
    /// </summary>
    private void EndAbilities()
    {
        for (int i = 0; i < abilities.Length; i++)
        {
            abilities[i].EndAbility();
        }
    }

    /// <summary>
    /// Fires an ability and starts the enemy warp: at white-out the enemy is force-destroyed, and
    /// at fade completion CinematicCompleteEvent is raised.
    /// </summary>
    public void StartEscape()
    {
        TriggerAbility();

        Singleton<GameManager>.Instance.WarpDriveObj.RegisterWhiteOutEvents(ForceDestroyEnemy);
        Singleton<GameManager>.Instance.WarpDriveObj.RegisterFadeCompleteEvents(EscapeComplete);
        Singleton<GameManager>.Instance.WarpDriveObj.BeginEnemyWarp();
    }

    private void EscapeComplete()
    {
        if (CinematicCompleteEvent != null)
            CinematicCompleteEvent();
    }

    #region Extra Button Logic

    /// <summary>
    /// Ignored when the ship is dead. During a daily boss this leaves the daily boss instead of
    /// toggling. Otherwise it flips the avoid flag and respawns, so toggling back on a boss level
    /// brings the boss back.
    /// </summary>
    public void ToggleBossState()
    {
        if (HealthData.CurrentHealth <= 0)
            return;

        if (CurrentEnemyType == EnemyType.DailyBoss)
        {
            SwitchDailyBoss(false);
            return;
        }

        AvoidingBoss = !AvoidingBoss;

        if (AvoidingBoss && FailedToKillBossEvent != null)
            FailedToKillBossEvent();

        StartCoroutine(ShowEnemyAfterFieldClear());
    }

    /// <summary>
    /// On each spawn-state change it refreshes the daily boss button, or hides it during a daily
    /// boss fight. On a spawn it also refreshes the boss button and the timer display, then relays
    /// the state to EnemySpawnEvent listeners.
    /// </summary>
    public void SpawnStateChanged(bool newState)
    {
        if (CurrentEnemyType != EnemyType.DailyBoss)
            CheckForDailyBoss();
        else
            Singleton<UIManager>.Instance.inGameScreen.HideDailyBossButton();

        if (newState)
        {
            Singleton<UIManager>.Instance.topPanel.CheckBossButtonState();
            UpdateBossTimer();
        }

        if (EnemySpawnEvent != null)
            EnemySpawnEvent(newState);
    }

    /// <summary>
    /// The text rounds to whole seconds (12.6 shows as "13") and the slider fill is the remaining
    /// fraction of the effective timer.
    /// </summary>
    public void UpdateBossTimer()
    {
        Singleton<UIManager>.Instance.topPanel.BossTimer.text = CurrentBossTimer.ToString("F0") + "<size=70%>s</size>";

        Singleton<UIManager>.Instance.topPanel.BossTimerSlider.fillAmount = CurrentBossTimer / EffectiveBossTimer;
    }

    #endregion

    #region Golden Enemy

    /// <summary>
    /// Precedence runs forced, then the guaranteed levels list, then a random roll once the minimum
    /// distance is reached or any research is done; otherwise the ship is normal. For example, a
    /// spawn rate of 0.05 makes a roll of 0 to 100 succeed at 5 or below.
    /// </summary>
    private void CheckForGoldenEnemy()
    {
        if (ForcedGoldenEnemySpawn)
        {
            CurrentEnemyType = EnemyType.GoldenEnemy;
        }
        else if (Singleton<GameManager>.Instance.Config.GameConstants.GuarenteedGoldenEnemySpawns.Contains(LevelData.CurrentLevel))
        {
            CurrentEnemyType = EnemyType.GoldenEnemy;
        }
        else if (
                LevelData.CurrentLevel >= Singleton<GameManager>.Instance.Config.GameConstants.GoldenEnemyMinimumDistanceRequirement ||
                Singleton<ResearchHandler>.Instance.ResearchLevel > 0)
        {
            CurrentEnemyType = Random.Range(0f, 100f) <= Singleton<GameManager>.Instance.GameVariables.GoldenEnemySpawnRate * 100f ?
                EnemyType.GoldenEnemy : EnemyType.Normal;
        }
        else
        {
            CurrentEnemyType = EnemyType.Normal;
        }
    }

    /// <summary>
    /// Only replaces a normal ship, never a boss or a ship that is already golden.
    /// </summary>
    public void ShowGoldenEnemy()
    {
        if (CurrentEnemyType == EnemyType.Normal)
        {
            StartCoroutine(ShowEnemyAfterFieldClear(EnemyType.GoldenEnemy));
        }
    }

    #endregion

    #region Daily Boss Methods

    /// <summary>
    /// Hidden while the player is at or below the required distance with no research. If the last
    /// kill date is before today, the boss is available, and the streak survives only when that
    /// kill was exactly yesterday: a kill on day 10 keeps the streak on day 11 but resets it on day
    /// 12. If the kill was today, a notification and a timer reveal the button at the next server
    /// midnight. A last kill date after today leaves the button as it is.
    /// </summary>
    public void CheckForDailyBoss()
    {
        DateTime lastBossSpawn = LastDailyBossTime;
        DateTime currentTime = Singleton<TimeManager>.Instance.ServerTime.Date;
        // if the distance is below beast's required distance or wave is below research plus required wave
        if (LevelData.CurrentLevel <= Singleton<GameManager>.Instance.Config.GameConstants.DailyBeastMinimumDistanceRequirement &&
            Singleton<ResearchHandler>.Instance.ResearchLevel == 0)
        {
            Singleton<UIManager>.Instance.inGameScreen.HideDailyBossButton();
            return;
        }

        // Normal Boss behavior - break out early on conditions
        if (lastBossSpawn.CompareTo(currentTime) < 0) // boss is active now
        {
            if (lastBossSpawn.AddDays(1).CompareTo(currentTime) != 0) // current day is not 1 day later than the day the boss spawned
            {
                NumberOfDaysInARow = 0;
            }

            Singleton<UIManager>.Instance.inGameScreen.ShowDailyBossButton();
            return;
        }
        else if (lastBossSpawn.CompareTo(currentTime) == 0) // boss has been defeated
        {
            double secondsremaining = Math.Floor(lastBossSpawn.AddDays(1).Subtract(Singleton<TimeManager>.Instance.ServerTime).TotalSeconds);

            // Guards the cast to int for the notification delay; the coroutine still receives the
            // full value.
            if (secondsremaining <= int.MaxValue)
            {
                Singleton<NotificationHandler>.Instance.SetNotification(CustomNotificationTypes.DailyBoss, (int)secondsremaining);
            }

            StartCoroutine(WaitForDailyBossTime((float)secondsremaining));

            Singleton<UIManager>.Instance.inGameScreen.HideDailyBossButton();
        }
    }

    IEnumerator WaitForDailyBossTime(float secondsToWait)
    {
        WaitForSeconds wait = new WaitForSeconds(secondsToWait);

        yield return wait;

        Singleton<UIManager>.Instance.inGameScreen.ShowDailyBossButton();
    }

    public void ResetDailyBossHP()
    {
        LastDailyBossHP = 0;
    }

    /// <summary>
    /// Pays the streak day's reward in gold, crystals or credits, twice the value when doubled;
    /// credits are synced after the change. The streak then advances modulo 7, so day 6 wraps to 0,
    /// and dailyRewards is read at indices 0 through 6 once the wrap has been applied.
    /// </summary>
    void GetDailyBossReward(bool doubled = false)
    {
        var rewardData = Singleton<GameManager>.Instance.Config.dailyRewards[NumberOfDaysInARow];

        switch (rewardData.reward)
        {
            case RewardType.Gold:
                if (doubled)
                {
                    var val = (double)rewardData.val;
                    val = val * 2d;
                    Singleton<CoinSpawner>.Instance.Explode(val);
                }
                else
                {
                    Singleton<CoinSpawner>.Instance.Explode((double)rewardData.val);
                }
                break;
            case RewardType.Crystals:
                if (doubled)
                {
                    Singleton<CrystalSpawner>.Instance.Explode((int)((double)rewardData.val * 2d));
                }
                else
                {
                    Singleton<CrystalSpawner>.Instance.Explode((int)(double)rewardData.val);
                }
                break;
            case RewardType.Credits:
                if (doubled)
                {
                    Singleton<CurrencyManager>.Instance.Data.IncrementHidden((int)((double)rewardData.val * 2d));
                }
                else
                {
                    Singleton<CurrencyManager>.Instance.Data.IncrementHidden((int)((double)rewardData.val));
                }

                Singleton<CurrencyManager>.Instance.Data.Sync();
                break;
        }

        NumberOfDaysInARow++;
        NumberOfDaysInARow = (ObscuredInt)((int)NumberOfDaysInARow % 7);
    }

    /// <summary>
    /// Shows the single and doubled amounts and wires the left button to the normal reward and the
    /// middle button to the doubled one.
    /// </summary>
    void ShowDailyBossPopup()
    {
        Singleton<PopUpManager>.Instance.dailyBossWindow.Show(PopupState.State_1, DailyBossRewardAmount.ToString(), (DailyBossRewardAmount * 2).ToString());

        Singleton<PopUpManager>.Instance.dailyBossWindow.leftButton.onClick.AddListener(DailyBossReward);
        Singleton<PopUpManager>.Instance.dailyBossWindow.middleButton.onClick.AddListener(DoubleDailyBossReward);
    }

    /// <summary>
    /// Logs the collection with the streak day before GetDailyBossReward advances it.
    /// </summary>
    void DailyBossReward()
    {
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent(
            "DailyBossEvent:BossRewardCollected",
            (int)NumberOfDaysInARow);

        GetDailyBossReward(false);
        Singleton<PopUpManager>.Instance.dailyBossWindow.Hide();
        DOVirtual.DelayedCall(1, ShowDailyBossNotifPopup);
    }

    void DoubleDailyBossReward()
    {
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent(
            "DailyBossEvent:BossRewardDoubled",
            (int)NumberOfDaysInARow);

        GetDailyBossReward(true);
        Singleton<PopUpManager>.Instance.dailyBossWindow.Hide();
        DOVirtual.DelayedCall(1, ShowDailyBossNotifPopup);
    }

    void ShowDailyBossNotifPopup()
    {
        Singleton<PopUpManager>.Instance.ShowBossNotifPopup();
    }

    /// <summary>
    /// True starts the daily boss fight and logs the press; false replaces the daily boss through a
    /// normal respawn at the same level.
    /// </summary>
    public void SwitchDailyBoss(bool state)
    {
        if (state)
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent(
            "DailyBossEvent:BossFightPressed",
            (int)NumberOfDaysInARow);
        }

        StartCoroutine(SwitchDailyBossCoroutine(state));
    }

    IEnumerator SwitchDailyBossCoroutine(bool state)
    {
        // Hides the button before the swap so it cannot be pressed again during the fight.
        if (state)
        {
            Singleton<UIManager>.Instance.inGameScreen.HideDailyBossButton();
            yield return ShowEnemyAfterFieldClear(EnemyType.DailyBoss);
        }
        else
        {
            yield return ShowEnemyAfterFieldClear();
        }
    }

    #endregion

    #region Debug

    /// <summary>
    /// Debug only: the target must be above the current level and debug mode must be on, otherwise
    /// it logs an error and does nothing.
    /// </summary>
    public void JumpToLevel(int newLevel, bool addGold)
    {
        if (newLevel <= LevelData.CurrentLevel || !Singleton<UIManager>.Instance.IsDebug)
        {
            Debug.LogError("New Level should be higher than the current level and Debug mode has to be enabled");
            return;
        }

        StartCoroutine(JumpToLevelAfterFieldClear(newLevel, addGold));
    }

    /// <summary>
    /// Kills the live ship without rewards, waits a delay that depends on its type, then advances
    /// to the target level, reloads the sector if it changed, and spawns the new ship.
    /// </summary>
    IEnumerator JumpToLevelAfterFieldClear(int newLevel, bool addGold)
    {
        WaitUntil wait_1 = new WaitUntil(
            () => EnemyShipObject.HasSpawned && HealthData.CurrentHealth > 0);

        WaitForSeconds wait_2 = new WaitForSeconds(DelayBetweenTwoShipSpawns);
        WaitForSeconds wait_3 = new WaitForSeconds(DelayBetweenTwoShipSpawns + 0.8f);

        yield return wait_1;

        HealthData.CurrentHealth = 0; // to despawn it. This is a modified version of take damage.
        // despawn and wait for despawn
        EnemyShipObject.Despawn(true);

        if (CurrentEnemyType == EnemyType.Normal || CurrentEnemyType == EnemyType.GoldenEnemy)
            yield return wait_2;
        else
            yield return wait_3;

        int oldSector = LevelData.SectorLevel;
        // increment level
        int levelsToIncrement = newLevel - LevelData.CurrentLevel;

        // Gold is summed as each ship's max health times healthToGoldPercent (floor 1), with
        // bosses adding the multiplier on top. For example, jumping from 10 to 13 runs three
        // passes and sums the ships at 10, 11 and 12. The type and health are rebuilt on each
        // pass, so each pass values the next level's ship.
        if (addGold)
        {
            int counter = 0;
            double totalGold = 0;
            double individualGold = 0;

            // add currency
            do
            {
                individualGold = HealthData.MaximumHealth * config.healthToGoldPercent;

                if (individualGold < 1)
                    individualGold = 1;

                if (CurrentEnemyType == EnemyType.MiniBoss || CurrentEnemyType == EnemyType.MegaBoss)
                {
                    individualGold += (individualGold) * bossGoldDropMultiplier;
                }

                totalGold += individualGold;

                // we need to spawn increment level and spawn types in order to give correct gold
                LevelData.IncrementLevel(1);
                DetermineShipType();
                SetNewHP();

                counter++;
            } while (counter < levelsToIncrement);

            Singleton<CurrencyManager>.Instance.Gold.IncrementVisual(totalGold);
            Singleton<CurrencyManager>.Instance.Gold.IncrementHidden(totalGold);

            Singleton<CurrencyManager>.Instance.Gold.Sync();
        }
        else
        {
            // Without gold, the level jumps in one step and only the final ship's type and health
            // are set.
            LevelData.IncrementLevel(levelsToIncrement);
            DetermineShipType();
            SetNewHP();
        }

        // Only a sector change reloads bundles and restarts the background.
        if (LevelData.SectorLevel != oldSector)
        {
            SetSector(LevelData.SectorLevel);
            Singleton<BGManager>.Instance.StartAll();
        }

        // update dist meter
        Singleton<UIManager>.Instance.distMeter.SetScale();
        // The ship spawns with the type and health set above, including a fresh boss countdown if
        // it is a boss.
        EnemyShipObject.Spawn();
    }

    #endregion
}
