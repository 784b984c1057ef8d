/*
 * Drives the player's ship: it levels up, prices upgrades against gold, unlocks module sets and
 * fires projectiles from its turrets on each screen tap. Init wires the level data, module
 * handler, UI and a central turret. Load or the research steps then call SetRenderer, which shows
 * the unlocked ship parts and rebuilds the turret queue that Shoot cycles through. Damage,
 * critical and cost values are computed on demand from LevelData, shared GameManager variables and
 * fleet DPS, while CalculateDPS keeps a rolling two-second damage sum for GetShipDPS. The tap
 * handler is added when the ship spawns and removed when it is deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerShip : BaseShip
{

    //Configuraton
    public PlayerConfig config;

    //Stat Related
    public AllyLevelInfo LevelData;
    /// <summary>
    /// Read from GameManager on every access, so bonus changes show up in the damage, critical and
    /// cost getters without any recalculation here.
    /// </summary>
    public ShipSpecificBonuses Bonus
    {
        get
        {
            return Singleton<GameManager>.Instance.GameBonuses.PlayerShipBonus;
        }
    }

    //UI
    public UpgradePlayerShip uiComponent;
    public ResearchStrip researchStrip;

    //Calculations Related
    public PlayerShipState CurrentState;
    /// <summary>
    /// Indexed in step with module transformations: SetRenderer shows parts 0 through
    /// ActivatedTransformations, and parts[0] also supplies the central turret's shooting
    /// positions.
    /// </summary>
    public PlayerShipPart[] parts;
    public GameObject partsParent;
    public GameObject[] exhausts;
    public Sprite[] ShipStates;
    /// <summary>
    /// Rebuilt by SetRenderer in part order; Shoot dequeues the head, fires it and enqueues it
    /// again, so turrets fire in turn.
    /// </summary>
    public Queue<ShootingInfo> ActiveTurrets = new Queue<ShootingInfo>();
    /// <summary>
    /// Fires only while IsDoubleAttackActive; created in Init with the double attack prefab.
    /// </summary>
    ShootingInfo CentralTurret;
    public GameObject[] turretProjectilePrefabs;
    public GameObject doubleAtkProjectilePrefab;

    //Modules Related
    public ModuleHandler ModuleHandlerObject;

    //AutoTapper Related
    public ObscuredDouble DamageInLastTwoSeconds;

    //Module Effect Variables
    public float ModuleFleetToPlayerShipDamageMultiplierAdded;
    public ParticleSystem ResearchEffect;
    public ParticleSystem AdvancedResearchEffect;

    //Double Attack Ability State
    public bool IsDoubleAttackActive;

    //Delegates
    public delegate void OnPlayerShipSpawned();
    public OnPlayerShipSpawned OnPlayerShipSpawnedEvent;
    public delegate void OnPlayerUnlockedModule();
    public OnPlayerUnlockedModule OnPlayerUnlockedModuleEvent;

    //Private
    ObscuredDouble _nextUpgradeCost;

    //Properties
    public ObscuredDouble NextUpgradeCost
    {
        get
        {
            return _nextUpgradeCost;
        }
    }

    /// <summary>
    /// Speed of the turret at the head of the queue, or 1 when no turret is active.
    /// </summary>
    public float ProjectileSpeed
    {
        get
        {
            return
                ActiveTurrets.Count > 0
                ? (float) ActiveTurrets.Peek().ProjectileSpeed
                : 1f;
        }
    }

    public void Init()
    {
        // Recalculate is attached before the first SetLevel so that the cached NextUpgradeCost
        // follows level changes raised through LevelChangedEvent.
        LevelData.LevelChangedEvent += Recalculate;
        LevelData.Init(ShipClass.None, config.BaseDamage, config.DamageIncrementCoefficient, config.BaseCost, config.UpgradeCostCoefficient, config.BaseCriticalRate, config.BaseCriticalDamageMultiplier);
        LevelData.SetLevel(1);
        CurrentState = PlayerShipState.Normal;

        ModuleHandlerObject = new ModuleHandler();
        ModuleHandlerObject.Init(config);
        Singleton<UIManager>.Instance.modulePanel.InitModules(config.ModuleSets);

        researchStrip.Init();
        uiComponent.SetParams(this);

        // The central turret fires from the first part's positions with the double attack prefab;
        // its setup does not change with the ship's transformations.
        CentralTurret = new ShootingInfo();
        CentralTurret.Init(config.ProjectileSpeed);
        CentralTurret.ProjectilePrefab = doubleAtkProjectilePrefab;
        CentralTurret.ShootingPositions = parts[0].shootingPositions;
    }

    public void Save()
    {
        // The level is stored encrypted with ObscuredInt; Load reverses it with Decrypt.
        Singleton<SaveHandler>.Instance.WorkingGameData.PlayerShipSave.PlayerShipLevel = ObscuredInt.Encrypt((int)LevelData.CurrentLevel);
        ModuleHandlerObject.Save();
    }

    public void Load()
    {
        // Order matters: the level and its derived values come first, then modules. Availability,
        // the fleet bonus and the visible parts are worked out from the activated counts only
        // after modules are loaded.
        LevelData.SetLevel(ObscuredInt.Decrypt(Singleton<SaveHandler>.Instance.WorkingGameData.PlayerShipSave.PlayerShipLevel));
        LevelData.ProcessLevels();
        ResetUiComponent();
        ModuleHandlerObject.Load();
        CheckModuleAvailability();
        CalculateFleetToPlayerDamage();
        SetRenderer();
    }

    public void DeActivateShip()
    {
        GetComponent<SpaceFloat>().StopFloat();
        // Removing the tap handler stops the ship from firing while it is deactivated;
        // ReActivateShip adds it back.
        Singleton<InputHandler>.Instance.OnScreenTappedEvent -= ScreenTapped;
    }

    public void ReActivateShip()
    {
        GetComponent<SpaceFloat>().StartFloat();
        Singleton<InputHandler>.Instance.OnScreenTappedEvent += ScreenTapped;
    }

    public void GetIn()
    {
        // Tweens the ship to y = -2.5 over one second; unlike Spawn, completion leaves HasSpawned
        // and the spawn event untouched.
        transform.DOMoveY(-2.5f, 1f).OnComplete(onGetInComplete);
    }

    public void onGetInComplete()
    {
        // Removing before adding keeps the handler registered once, even if this runs more than
        // once.
        Singleton<InputHandler>.Instance.OnScreenTappedEvent -= ScreenTapped;
        Singleton<InputHandler>.Instance.OnScreenTappedEvent += ScreenTapped;
        GetComponent<SpaceFloat>().StartFloat();
        Singleton<UIManager>.Instance.ShowInGameUI();
    }

    public void ResetUiComponent()
    {
        uiComponent.EvaluateButton();
    }

    void ScreenTapped(Vector3 tapPos)
    {
        // Taps are ignored until the spawn tween has finished and while the game is paused.
        if (!HasSpawned)
            return;

        if (Singleton<GameManager>.Instance.IsPaused)
            return;

        Shoot();
    }

    public override void Spawn()
    {
        transform.DOMoveY(-2.5f, 1f).OnComplete(onSpawnComplete);
    }

    public void onSpawnComplete()
    {
        Singleton<InputHandler>.Instance.OnScreenTappedEvent -= ScreenTapped;
        Singleton<InputHandler>.Instance.OnScreenTappedEvent += ScreenTapped;
        HasSpawned = true;
        Singleton<UIManager>.Instance.ShowInGameUI();
        GetComponent<SpaceFloat>().StartFloat();

        // Listeners run after input, UI and floating are already set up.
        if (OnPlayerShipSpawnedEvent != null)
            OnPlayerShipSpawnedEvent();
    }

    public override void Despawn(bool destroy = true)
    {
        // With HasSpawned false, taps and Shoot return early; the parts and their exhausts are
        // hidden.
        HasSpawned = false;
        HideShipParts();
    }

    public void Perform_PreResearch()
    {
        //deactivate any module
        foreach (ModuleSet mSet in ModuleHandlerObject.ModuleSets)
            mSet.Deactivate();

        // The counters are zeroed right after every set is deactivated, so SetRenderer and
        // CheckModuleAvailability later see no modules or transformations.
        ModuleHandlerObject.ActivatedModules = 0;
        ModuleHandlerObject.ActivatedTransformations = 0;

        //set state
        CurrentState = PlayerShipState.Normal;

        //set level
        LevelData.SetLevel(1);

        //pre-research UI passes
        Singleton<UIManager>.Instance.upgradePanel.RollbackAnims();
        Singleton<UIManager>.Instance.modulePanel.ResetModules();
    }

    public void Perform_PostResearch()
    {
        // Rebuilds the fleet bonus, the visible parts, the turret queue and the exhausts from the
        // reset module counts.
        CalculateFleetToPlayerDamage();
        SetRenderer();
        ShowExhausts();
    }

    public void ShowResearchEffect()
    {
        ResearchEffect.gameObject.SetActive(true);
        ResearchEffect.Play();
    }

    public void HideExhausts()
    {
        foreach (GameObject exhaust in this.exhausts)
            exhaust.SetActive(false);
    }

    public void ShowExhausts()
    {
        foreach (GameObject exhaust in this.exhausts)
            exhaust.SetActive(true);
    }

    void Update()
    {
        if (!HasSpawned)
            return;
    }

    public void Shoot()
    {
        if (!HasSpawned)
            return;

        // Damage stays 0 and nothing fires when no turret is active. Otherwise it starts from
        // GetCurrentLevelDamage, is multiplied on a crit, and while the auto tapper is in effect
        // is scaled by 30 divided by the current frame rate, e.g. 60 fps halves each shot.
        double currentLevelShootDamage = 0d;
        bool ifCritical = false;

        // projectiles
        if (ActiveTurrets.Count > 0)
        {
            //get damage numbers
            currentLevelShootDamage = GetCurrentLevelDamage();

            //check if critical
            if (GetTotalCriticalRate() >= UnityEngine.Random.Range(0f, 1f))
            {
                // GetTotalCriticalRate is compared with a uniform roll in [0, 1], so a rate of
                // 0.25 crits when the roll is at or below 0.25.
                currentLevelShootDamage *= GetShipCriticalDamageMultiplier();
                ifCritical = true;
            }

            //divide damage if auto tapper ability is in effect
            if (Singleton<AbilityManager>.Instance.AutoTapperAbility.CurrentAbilityState == AbilityState.Effect)
                currentLevelShootDamage = (30 * currentLevelShootDamage) / Singleton<TimeUpdater>.Instance.currentFrameRate;

            //shoot
            if (IsDoubleAttackActive)
            {
                // Double attack fires from the central turret and leaves the rotation queue
                // untouched.
                CentralTurret.Shoot(1, currentLevelShootDamage, ifCritical);
            }
            else
            {
                // Round robin: the turret that fires moves to the back, e.g. queue A,B becomes
                // B,A.
                ShootingInfo sInfo = ActiveTurrets.Dequeue();
                sInfo.Shoot(1, currentLevelShootDamage, ifCritical);
                ActiveTurrets.Enqueue(sInfo);
            }

            // The final per-shot damage, after crit and auto tapper scaling, is what enters the
            // two-second DPS window.
            StartCoroutine(CalculateDPS(currentLevelShootDamage));
        }

        //sound
        if (IsDoubleAttackActive)
        {
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_PROJECTILE_ANTIMATTER);
        }
        else
        {
            // The sound follows the turret now at the head of the queue: one shooting position
            // plays the single shot sound, more than one plays the dual sound.
            if (ActiveTurrets.Peek().ShootingPositions.Length == 1)
                Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_PROJECTILE_PLAYER);
            else
                Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_PROJECTILE_PLAYER_DUAL);
        }
    }

    /// <summary>
    /// Adds one shot's damage to the obscured DamageInLastTwoSeconds sum and removes it two seconds
    /// later, so the sum holds only shots from the last two seconds; GetShipDPS divides it by 2.
    /// </summary>
    IEnumerator CalculateDPS(double number)
    {
        WaitForSeconds wait = new WaitForSeconds(2);

        //add amount of damage to sum, wait for 2 seconds then subtract it from sum.
        this.DamageInLastTwoSeconds += number;
        yield return wait;
        this.DamageInLastTwoSeconds -= number;

        //To Prevent Erroneous clicks
        if (DamageInLastTwoSeconds < GetCurrentLevelDamage() * System.Math.Pow(10, -3))
        {
            // Leftovers below one thousandth of the current level damage are snapped to zero, e.g.
            // below 5 when damage is 5000; NaN is also reset to zero.
            DamageInLastTwoSeconds = 0;
        }
        else if (double.IsNaN(DamageInLastTwoSeconds))
        {
            DamageInLastTwoSeconds = 0;
        }

    }

    public void Upgrade(int levels = 1)
    {
        // Module availability is rechecked after every level change so CurrentState can switch to
        // Milestone.
        LevelData.IncrementLevel(levels);
        CheckModuleAvailability();
    }

    public void UpgradeUntilNextModule()
    {
        // Levels needed to reach the next set's unlock level, e.g. a required level of 40 at level
        // 33 upgrades by 7.
        Upgrade(config.ModuleSets[(int)ModuleHandlerObject.ActivatedModules].RequiredUnlockLevel - (int)LevelData.CurrentLevel);
    }

    public void ActivateRandomModule()
    {
        // Integer Random.Range excludes its upper bound, so the index is 0 or 1.
        ActivateModuleSet(UnityEngine.Random.Range(0, 2));
    }

    public void ActivateModuleSet(int moduleIndex)
    {
        // Listeners are notified before the module is activated.
        if (OnPlayerUnlockedModuleEvent != null)
            OnPlayerUnlockedModuleEvent();

        //activate next modules
        ModuleSet lastModule = ModuleHandlerObject.ModuleSets[ModuleHandlerObject.ActivatedModules];
        // The set at the current ActivatedModules index is read before ActivateNextModule runs;
        // that set's transformation flag, visual number and localized name drive the upgrade
        // animation.
        ModuleHandlerObject.ActivateNextModule(moduleIndex);

        //upgrade visual
        if (lastModule.DoesTransformation)
            ShowUpgradeAnimation(lastModule.VisualUpgradeNumber, Language.Get(lastModule.Name).ToUpper());

        // The fleet bonus is recomputed from the new activated count, then availability is checked
        // for the following set.
        CalculateFleetToPlayerDamage();

        CheckModuleAvailability();
    }

    void ShowUpgradeAnimation(int upgradeNumber, string stateName)
    {
        Singleton<UIManager>.Instance.ShowUpgradeAnim(upgradeNumber, stateName);
        // SetRenderer follows the animation so the newly unlocked part and its turret appear.
        SetRenderer();
    }

    public void CheckModuleAvailability()
    {
        // Starts from Normal and becomes Milestone only for the first set in list order that is
        // unlocked, not yet activated and holds modules. The loop stops at the first set still
        // locked, so later sets are never checked. Example: at level 50 with one set activated and
        // unlock levels 10 and 40, set 0 is skipped as activated and set 1 gives Milestone.
        CurrentState = PlayerShipState.Normal;
        for (int i = 0; i < config.ModuleSets.Count; i++)
        {
            if ((int)LevelData.CurrentLevel >= config.ModuleSets[i].RequiredUnlockLevel)
            {
                if (i < (int)ModuleHandlerObject.ActivatedModules || ModuleHandlerObject.ModuleSets[i].Modules.Count == 0)
                    continue;

                CurrentState = PlayerShipState.Milestone;
                return;
            }
            return;
        }
    }

    public void SetRenderer()
    {
        // Everything is hidden and the turret queue cleared first, so repeated calls rebuild from
        // scratch rather than adding duplicate turrets.
        HideShipParts();
        ActiveTurrets.Clear();
        int turretCounter = 0;
        // The bound is inclusive: with ActivatedTransformations 2, parts 0, 1 and 2 are shown, so
        // parts needs at least ActivatedTransformations + 1 entries.
        for (int i = 0; i <= ModuleHandlerObject.ActivatedTransformations; i++)
        {
            parts[i].sprRenderer.enabled = true;
            if (parts[i].hasExhausts)
            {
                for (int ex = 0; ex < parts[i].exhausts.Length; ex++)
                {
                    parts[i].exhausts[ex].gameObject.SetActive(true);
                    parts[i].exhausts[ex].Play();
                }
            }
            if (parts[i].hasTurrets)
            {
                ShootingInfo sInfo = new ShootingInfo();
                sInfo.Init(config.ProjectileSpeed);
                // Prefabs are picked by turret order, not by part index, so
                // turretProjectilePrefabs needs one entry per visible part that has turrets.
                sInfo.ProjectilePrefab = turretProjectilePrefabs[turretCounter];
                // The first turret gets no turretTransform; later turrets are tied to their part's
                // transform.
                if (turretCounter > 0)
                    sInfo.turretTransform = parts[i].transform;
                sInfo.ShootingPositions = parts[i].shootingPositions;
                ActiveTurrets.Enqueue(sInfo);
                turretCounter++;
            }
        }
    }

    void HideShipParts()
    {
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].sprRenderer.enabled = false;
            if (parts[i].hasExhausts)
            {
                for (int ex = 0; ex < parts[i].exhausts.Length; ex++)
                {
                    parts[i].exhausts[ex].Stop();
                    parts[i].exhausts[ex].gameObject.SetActive(false);
                }
            }
        }
    }

    //Calculate Stats
    private void Recalculate()
    {
        // Caches the cost so NextUpgradeCost returns it without recomputing on every read.
        _nextUpgradeCost = GetNextUpgradeCost();
    }

    public float GetTotalCriticalRate()
    {
        // Sum of the base rate, ship bonus and both global critical rates, capped at 100.
        return Mathf.Min(100f, LevelData.BaseCriticalRate + Bonus.BonusCriticalRate + Singleton<GameManager>.Instance.GameVariables.AllCriticalRateFromAbility + Singleton<GameManager>.Instance.GameVariables.AllCriticalRate);
    }

    /// <summary>
    /// Get Ship Damage at current level
    /// </summary>
    /// <returns></returns>
    public double GetCurrentLevelDamage()
    {
        // The fleet contribution is EffectiveDPS times FleetToPlayerShipDamageMultiplier taken as
        // a percentage, and the total is scaled by the sum of ship and global multipliers.
        // Example: level damage 100 plus fleet DPS 1000 at 10 gives 200; multipliers summing to
        // 1.5 give 300.
        return (LevelData.CurrentLevelDamage + Singleton<FleetManager>.Instance.EffectiveDPS * (Singleton<GameManager>.Instance.GameVariables.FleetToPlayerShipDamageMultiplier / 100)) * ((float)Bonus.BonusDamageMultiplier + Singleton<GameManager>.Instance.GameVariables.AllDamageMultiplier + Singleton<GameManager>.Instance.GameVariables.ClassDamageMultiplierArcane + Singleton<GameManager>.Instance.GameVariables.ClassDamageMultiplierInfernal + Singleton<GameManager>.Instance.GameVariables.ClassDamageMultiplierVoid);
    }

    /// <summary>
    /// Get Next Ship Level Damage
    /// </summary>
    /// <returns></returns>
    public double GetNextLevelDamage()
    {
        // Same formula as GetCurrentLevelDamage, using the next level's base damage.
        return (LevelData.NextLevelDamage + Singleton<FleetManager>.Instance.EffectiveDPS * (Singleton<GameManager>.Instance.GameVariables.FleetToPlayerShipDamageMultiplier / 100)) * ((float)Bonus.BonusDamageMultiplier + Singleton<GameManager>.Instance.GameVariables.AllDamageMultiplier + Singleton<GameManager>.Instance.GameVariables.ClassDamageMultiplierArcane + Singleton<GameManager>.Instance.GameVariables.ClassDamageMultiplierInfernal + Singleton<GameManager>.Instance.GameVariables.ClassDamageMultiplierVoid);
    }

    /// <summary>
    /// Get Ship Damage at level
    /// </summary>
    /// <returns></returns>
    public double GetDamageAtSpecificLevel(int specificLevel)
    {
        // Unlike the two methods above, the multipliers apply only to the compounded base damage
        // and leave out the class multipliers; the fleet contribution is added afterwards without
        // scaling.
        return ((double)LevelData.BaseDamage).GetCompoundedValueAlternate(LevelData.DamageIncrementCoefficient, specificLevel) * ((float)Bonus.BonusDamageMultiplier + Singleton<GameManager>.Instance.GameVariables.AllDamageMultiplier) + Singleton<FleetManager>.Instance.EffectiveDPS * (Singleton<GameManager>.Instance.GameVariables.FleetToPlayerShipDamageMultiplier / 100);
    }

    public float GetShipCriticalDamageMultiplier()
    {
        // Additive: the base, ship bonus, global and ability critical multipliers are summed, not
        // multiplied.
        return (float)LevelData.BaseCriticalDamageMultiplier + (float)Bonus.BonusCriticalDamageMultiplier + Singleton<GameManager>.Instance.GameVariables.AllCriticalDamageMultiplier + Singleton<GameManager>.Instance.GameVariables.AllCriticalDamageMultiplierFromAbility;
    }

    /// <summary>
    /// Get Upgrade Cost of the next Upgrade
    /// </summary>
    /// <returns></returns>
    public double GetNextUpgradeCost()
    {
        // The exponent argument is CurrentLevel - 1. The result is divided by UpgradeDiscount and
        // rounded up, e.g. 10.2 becomes 11, and a discount of 2 halves the cost.
        return System.Math.Ceiling
        (
            ((double)LevelData.BaseCost).GetCompoundedValue(LevelData.UpgradeCostCoefficient, (int)LevelData.CurrentLevel - 1)
            * (1f / Singleton<GameManager>.Instance.GameVariables.UpgradeDiscount)
        );
    }

    /// <summary>
    /// Get Upgrade Cost of upgrade at specific level
    /// </summary>
    /// <returns></returns>
    double GetUpgradeCost(int specificLevel)
    {
        // Takes the level as given, with no minus one and no rounding, unlike GetNextUpgradeCost.
        return
            ((double)LevelData.BaseCost).GetCompoundedValue(LevelData.UpgradeCostCoefficient, specificLevel)
            * (1f / Singleton<GameManager>.Instance.GameVariables.UpgradeDiscount);
    }

    public double GetUpgradeCostUntilNextModuleUpgrade()
    {
        int levelsRemaining = 0;
        {
            // Same gap as in UpgradeUntilNextModule, so this prices exactly the levels that method
            // buys.
            levelsRemaining = config.ModuleSets[(int)ModuleHandlerObject.ActivatedModules].RequiredUnlockLevel - (int)LevelData.CurrentLevel;
        }
        return GetUpgradeCostsForSpecificLevels(levelsRemaining);
    }

    public int MaxUpgradeLevelsPossible()
    {
        // Solves the geometric sum c(r^n - 1)/(r - 1) <= gold for n, with c the next upgrade cost
        // and r the coefficient. Example: c 10, r 2, gold 70 gives val 7 and log 8 / log 2 = 3
        // levels, costing 10 + 20 + 40 = 70.
        double denom = (float)LevelData.UpgradeCostCoefficient - 1f;
        double val = (double)Singleton<CurrencyManager>.Instance.Gold.Visual / GetNextUpgradeCost() * (denom);
        double x = System.Math.Log(1 + val);

        double denom2 = System.Math.Log((float)LevelData.UpgradeCostCoefficient);
        return (int)System.Math.Floor((x) / (denom2));
    }

    public double GetUpgradeCostsForMaxLevels()
    {
        // Geometric series of MaxUpgradeLevelsPossible terms starting at the next upgrade cost,
        // each term r times the previous.
        return GetNextUpgradeCost() * ((System.Math.Pow((float)LevelData.UpgradeCostCoefficient, MaxUpgradeLevelsPossible()) - 1) / ((float)LevelData.UpgradeCostCoefficient - 1f));
    }

    public double GetUpgradeCostsForSpecificLevels(int numberOfLevels)
    {
        // The same series for a given count; 0 levels costs 0.
        return GetNextUpgradeCost() * ((System.Math.Pow((float)LevelData.UpgradeCostCoefficient, numberOfLevels) - 1) / ((float)LevelData.UpgradeCostCoefficient - 1f));
    }

    public double GetShipDPS()
    {
        double sum = DamageInLastTwoSeconds;

        // The two-second sum divided by 2 gives damage per second; any positive value below 1 is
        // reported as 1.
        double calculatedDamage = sum / 2;
        if (calculatedDamage > 0 && calculatedDamage < 1) calculatedDamage = 1;

        return calculatedDamage;
    }

    public void CalculateFleetToPlayerDamage()
    {
        float calc = 0f;
        // Sums FleetDPSToDamage over the activated sets.
        for (int i = 0; i < (int)ModuleHandlerObject.ActivatedModules; i++)
            calc += config.ModuleSets[i].FleetDPSToDamage;

        // The amount this ship added last time is subtracted before the new total is added and
        // stored in ModuleFleetToPlayerShipDamageMultiplierAdded, so repeated calls do not stack,
        // e.g. going from 20 to 35 raises the shared bonus by 15.
        Singleton<GameManager>.Instance.GameBonuses.BonusFleetToPlayerShipDamageMultiplier -= ModuleFleetToPlayerShipDamageMultiplierAdded;
        Singleton<GameManager>.Instance.GameBonuses.BonusFleetToPlayerShipDamageMultiplier += calc;

        ModuleFleetToPlayerShipDamageMultiplierAdded = calc;
    }
}
