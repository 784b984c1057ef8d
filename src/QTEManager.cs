using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * Handles all QTE-related stuff (spawning QTEs properly according to probabilities).
 **/
public class QTEManager : Singleton<QTEManager>,ISaveable {
    public QTEConfig Config;                    // QTE configuration

    public DateTime LastPremiumQTE;             // The last time a premium QTE was spawned

    public Transform QTEPrefab;                 // the QTE Prefab

    public List<QTE> ActiveQTES;                // QTEs currently stored

    public Sprite goldIcon;
    public Sprite crystalIcon;

    public delegate void QTECollected();
    public delegate void QTESpawned();

    public QTESpawned OnQTESpawnedEvent;
    public QTECollected OnQTECollectedEvent;

    public PremiumQTEType PremiumTypeToSpawn;    // Premium QTE Type to spawn on the next frame
    public AdQTEType AdTypeToSpawn;              // Ad QTE Type to spawn on the next frame
    public FreeQTEType FreeTypeToSpawn;          // Free QTE Type to spawn on the next frame

    /**
     * Run before the first frame update
     **/
    void Awake() {
        PremiumTypeToSpawn = PremiumQTEType.None;
        AdTypeToSpawn = AdQTEType.None;
        FreeTypeToSpawn = FreeQTEType.None;
    }

    /**
     * Initialize `QTEManager`
     **/
    public void Init()
    {
        // Init replaces the list, dropping any references held before.
        ActiveQTES = new List<QTE>();

        //Nuclear Salvo Predefined Spawn
        Singleton<EnemyShipManager>.Instance.LevelData.LevelChangedEvent += TriggerFreeQTE;  
    }

    /*
     *  Trigger the Nuclear Salvo once when level 24 is reached
     */
    void TriggerFreeQTE()
    {
        // Any level at or past 24 unsubscribes, so this handler runs its spawn at most once. If a
        // level change skips straight past 24, the handler detaches without spawning the strike.
        if ((int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel >= 24)
        {
            Singleton<EnemyShipManager>.Instance.LevelData.LevelChangedEvent -= TriggerFreeQTE;

            // Only an exact hit on level 24 grants the predefined Nuclear Salvo.
            if ((int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel == 24)
            {
                CreateFreeQTE(FreeQTEType.NuclearSalvo, true);
                
                Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("QTEEvent:PredefinedQTESpawned");
            }
        }
    }

    /**
     * QTE Update Function
     **/
    private void Update() {
        // Requested types are consumed here on the next frame and reset to None, so each request
        // spawns exactly one pickup.
        if(PremiumTypeToSpawn != PremiumQTEType.None) {
            CreatePremiumQTE(PremiumTypeToSpawn);
            PremiumTypeToSpawn = PremiumQTEType.None;
        }

        if(AdTypeToSpawn != AdQTEType.None) {
            CreateAdQTE(AdTypeToSpawn);
            AdTypeToSpawn = AdQTEType.None;
        }

        if (FreeTypeToSpawn != FreeQTEType.None)
        {
            CreateFreeQTE(FreeTypeToSpawn);
            FreeTypeToSpawn = FreeQTEType.None;
        }
    }

    /**
     * Start the Coroutine for spawning QTEs according to set probabilities
     **/
    public void StartQTESpawning() {
        StartCoroutine(SpawnQTECoroutine());
    }

    /**
     * Save the `LastPremiumQTE` value
     **/
    public void Save() {
        // Stored as an encrypted DateTime binary value; Load must reverse it with the matching
        // decrypt and FromBinary.
        Singleton<SaveHandler>.Instance.WorkingGameData.GameSave.LastPremiumQTESpawnTime = CodeStage.AntiCheat.ObscuredTypes.ObscuredLong.Encrypt(LastPremiumQTE.ToBinary());
    }

    /**
     * Load the `LastPremiumQTE` value
     * @see Save
     **/
    public void Load() {
        LastPremiumQTE = DateTime.FromBinary(CodeStage.AntiCheat.ObscuredTypes.ObscuredLong.Decrypt(Singleton<SaveHandler>.Instance.WorkingGameData.GameSave.LastPremiumQTESpawnTime));
    }

    /**
     * Unity's Coroutine for repeatedly spawning QTEs
     * Used with `StartCoroutine()`
     **/
    IEnumerator SpawnQTECoroutine() {
        // Both waits are built once from config, so config changes take effect only after the
        // coroutine restarts.
        WaitForSeconds wait1 = new WaitForSeconds(Singleton<GameManager>.Instance.Config.GameConstants.QTEMinimumSpawnTime);
        WaitForSeconds wait2 = new WaitForSeconds(Singleton<GameManager>.Instance.Config.GameConstants.QTESpawnInterval);

        yield return wait1;

        while(true) {
            // Checked each cycle, so pausing delays the next spawn rather than dropping it.
            yield return new WaitWhile(() => Singleton<GameManager>.Instance.IsPaused);

            SpawnQTE();

            yield return wait2;
        }
    }

    /**
     * Handle the Probabilty calculations and actual QTE spawning
     **/
    public void SpawnQTE() {
        // Direction is rolled before the spawn check so the optional second pickup can take the
        // opposite side.
        bool isLeftToRight = UnityEngine.Random.Range(0.0f, 100.0f) >= 50.0f;

        // Rolls above the spawn rate skip this tick entirely, so a rate of 100 or more spawns
        // every tick.
        if (UnityEngine.Random.Range(0.0f, 100.0f) > Singleton<GameManager>.Instance.GameVariables.QTESpawnRate) {
            return;
        }

        // Before the minimum level, and with research level zero, no pickup spawns at all, not
        // only premium ones.
        if ((int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel < Singleton<GameManager>.Instance.Config.GameConstants.QTEPremiumMinimumDistance && (int)Singleton<ResearchHandler>.Instance.ResearchLevel == 0) {
            return;
        }

        // Premium spawns only when the cooldown has fully elapsed on server time and the premium
        // roll succeeds; otherwise the ad roll runs, and anything failing both becomes a free
        // pickup.
        if (LastPremiumQTE.AddSeconds(Singleton<GameManager>.Instance.Config.GameConstants.QTEPremiumCooldown).CompareTo(Singleton<TimeManager>.Instance.ServerTime) < 0 && UnityEngine.Random.Range(0f, 100f) <= Singleton<GameManager>.Instance.Config.GameConstants.QTEPremiumChance) {
            CreateQTE(true, isLeftToRight);
        } else if(UnityEngine.Random.Range(0f, 100f) <= Singleton<GameManager>.Instance.Config.GameConstants.QTEAdChance) {
            CreateQTE(false, isLeftToRight);
        } else {
            CreateQTE(false, isLeftToRight, true);
        }

        // DoubleQTESpawnRate is a 0..1 fraction scaled to percent here, unlike QTESpawnRate above,
        // which is already a percent. The second pickup always takes the ad path, travelling the
        // opposite way.
        if (UnityEngine.Random.Range(0.0f, 100.0f) <= Singleton<GameManager>.Instance.GameVariables.DoubleQTESpawnRate * 100.0f) {
            CreateQTE(false, !isLeftToRight);
		}
	}

    /**
     * Actually spawn a QTE based on params
     * @param isPremium Is the QTE a premium one?
     * @param isLeftToRight Should it travel from left or right?
     * @param isFreeQTE Is the QTE a free one?
     **/
    public void CreateQTE(bool isPremium, bool isLeftToRight, bool isFreeQTE = false) {
        if(OnQTESpawnedEvent != null) {
            OnQTESpawnedEvent();
        }
        // Spawned from the "QTE" pool, which must exist before any spawn call.
        Transform spawnedQTE = PathologicalGames.PoolManager.Pools["QTE"].Spawn(QTEPrefab);        
        spawnedQTE.GetComponent<QTE>().StartQTE(isPremium, isLeftToRight, isFreeQTE);

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_QTE_SPAWN);

        if (isPremium) {
            // Stamped with server time, which the cooldown check above compares against.
            LastPremiumQTE = Singleton<TimeManager>.Instance.ServerTime;
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("QTEEvent:PremiumQTESpawned");
        }
        else if(!isFreeQTE)
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("QTEEvent:AdQTESpawned");
        }
        else
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("QTEEvent:FreeQTESpawned");
        }
    }

    /**
     * Create Premium QTE
     **/
    public void CreatePremiumQTE(PremiumQTEType type) {
        if (OnQTESpawnedEvent != null)
        {
            OnQTESpawnedEvent();
        }
        Transform spawnedQTE = PathologicalGames.PoolManager.Pools["QTE"].Spawn(QTEPrefab);
        QTE currentQTE = spawnedQTE.GetComponent<QTE>();
        currentQTE.StartQTE(true, UnityEngine.Random.Range(0.0f, 100.0f) >= 50.0f);
        currentQTE.SetPremiumType(type);

        // Requested premium spawns also restart the random premium cooldown.
        LastPremiumQTE = Singleton<TimeManager>.Instance.ServerTime;
    }

    /**
     * Create Ad QTE
     **/
    public void CreateAdQTE(AdQTEType type) {
        if (OnQTESpawnedEvent != null)
        {
            OnQTESpawnedEvent();
        }
        Transform spawnedQTE = PathologicalGames.PoolManager.Pools["QTE"].Spawn(QTEPrefab);
        QTE currentQTE = spawnedQTE.GetComponent<QTE>();
        currentQTE.StartQTE(false, UnityEngine.Random.Range(0.0f, 100.0f) >= 50.0f);
        currentQTE.SetAdType(type);
    }

    /**
         * Create Free QTE
         **/
    public void CreateFreeQTE(FreeQTEType type, bool isPredefined = false)
    {
        if (OnQTESpawnedEvent != null)
        {
            OnQTESpawnedEvent();
        }
        Transform spawnedQTE = PathologicalGames.PoolManager.Pools["QTE"].Spawn(QTEPrefab);
        QTE currentQTE = spawnedQTE.GetComponent<QTE>();
        currentQTE.StartQTE(false, UnityEngine.Random.Range(0.0f, 100.0f) >= 50.0f, true);
        currentQTE.SetFreeType(type,isPredefined);
    }

    /**
     * Collect the first currently active QTE
     **/
    public void PickUpQTE() {
        // On an empty list this does nothing; otherwise only the oldest entry is collected.
        if(ActiveQTES.Count > 0) {
            ActiveQTES[0].CollectQTE();
        }
    }

    /**
     * Destroy all active QTEs
     **/
    public void DestroyQTE() {
        // Iterates a copy because each DestroyQTE may remove itself from ActiveQTES during the
        // loop.
        QTE[] qtes = ActiveQTES.ToArray();

        foreach(QTE curQTE in qtes) {
            curQTE.DestroyQTE();
        }
    }
}
