/*
 * Keeps the play field's objects in public static fields that BuildCombat fills. It makes the root
 * objects, four pools and the five configs, then calls the builders in dependency order, and
 * finally adds the DPS display and module-choice panel on Canvas. LinkCombat then connects the
 * combat objects to HUD objects (AbilityIcons, BuffPanel, UIManager, TopPanel) that it reads from
 * BaseScene. The Combat helpers at the end are shared factories. CombatPrefab puts templates under
 * the inactive Prefabs object, CombatFx makes non-looping particle children, CombatSprite adds a
 * sprite by name, CombatFloat adds a SpaceFloat, and CombatAim computes a facing rotation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The play field: the player ship with its parts and turrets, the fleet, the enemy ship and its manager
/// with the sector skeletons (registered as bundle assets), the pools, the coin and crystal spawners, the
/// abilities, the QTE comets, the warp drive and the scrolling background. Ships fire straight at the enemy
/// at (0, 2.75): the player ship sits below it at (0, -2.5), the fleet ships on both sides turned towards it.
/// </summary>
public static partial class BaseScene
{
    /// <summary>
    /// Each of these stays null until BuildCombat has assigned it.
    /// </summary>
    public static PlayerShip PlayerShip;
    public static WarpDrive WarpDrive;
    public static FleetManager FleetManager;
    public static List<FleetShip> FleetShips;
    public static EnemyShipManager EnemyShipManager;
    public static EnemyShip EnemyShip;
    public static AbilityManager AbilityManager;
    public static Laser Laser;
    public static MissileSalvo MissileSalvo;
    public static Buff Buff;
    public static Debuff Debuff;
    public static DoubleAttack DoubleAttack;
    public static SpiritBomb SpiritBomb;
    public static GoldenEnemy GoldenEnemy;
    public static AutoTapper AutoTapper;
    public static SuperLaser SuperLaser;
    public static QTEManager QTEManager;
    public static CoinSpawner CoinSpawner;
    public static CrystalSpawner CrystalSpawner;
    public static BGManager BGManager;
    public static DPSCalculator DPSCalculator;
    public static PlayerModuleUpgrade PlayerModuleUpgrade;
    /// <summary>
    /// The five configs are loaded by name at the start of BuildCombat, before any builder reads
    /// them.
    /// </summary>
    public static EnemyConfig EnemyConfig;
    public static PlayerConfig PlayerConfig;
    public static FleetShipConfig FleetShipConfig;
    public static AbilityConfig AbilityConfig;
    public static QTEConfig QTEConfig;

    /// <summary>
    /// EnemyTarget is the aim point for CombatAim and also the position of the Debuff field.
    /// </summary>
    static readonly Vector3 EnemyTarget = new Vector3(0f, 2.75f, 0f);

    /// <summary>
    /// Set first in BuildCombat; every Combat helper that parents objects relies on these two.
    /// </summary>
    static Transform combatRoot;
    static Transform combatPrefabs;

    static void BuildCombat()
    {
        combatRoot = SceneKit.Obj("Combat", null).transform;
        combatPrefabs = SceneKit.Obj("Prefabs", combatRoot).transform;
        // The Prefabs parent is switched off, so every template created under it is inactive in
        // the hierarchy and does not run in place.
        combatPrefabs.gameObject.SetActive(false);

        // The pools are created before the builders, under combatRoot.
        SceneKit.Pool("Coins", combatRoot);
        SceneKit.Pool("Projectiles", combatRoot);
        SceneKit.Pool("Particles", combatRoot);
        SceneKit.Pool("QTE", combatRoot);

        EnemyConfig = SceneKit.Config<EnemyConfig>("EnemyConfig");
        PlayerConfig = SceneKit.Config<PlayerConfig>("PlayerConfig");
        FleetShipConfig = SceneKit.Config<FleetShipConfig>("FleetShipConfig");
        AbilityConfig = SceneKit.Config<AbilityConfig>("AbilityConfig");
        QTEConfig = SceneKit.Config<QTEConfig>("QTEConfig");

        // The order matters. BuildEnemy's mega boss counts PlayerShip.parts, so the player ship
        // comes first. BuildAbilities reuses CoinSpawner.coinPrefab, so the spawners come before
        // it. BuildWarpDrive takes PlayerShip and FleetManager, so it comes last.
        BuildBackground();
        BuildPlayerShip();
        BuildEnemy();
        BuildFleet();
        BuildSpawners();
        BuildAbilities();
        BuildQTE();
        BuildWarpDrive();

        // Canvas must already exist when BuildCombat runs.
        DPSCalculator = SceneKit.Ui<DPSCalculator>("DPSDisplay", Canvas.transform);
        DPSCalculator.DPSText = SceneKit.Text("DPSText", DPSCalculator.transform);

        RectTransform choose = SceneKit.Ui("ChooseModulePanel", Canvas.transform);
        // The component is added to the panel, and the two buttons are then wired to its
        // ModuleAPressed and ModuleBPressed methods.
        PlayerModuleUpgrade = choose.gameObject.AddComponent<PlayerModuleUpgrade>();
        PlayerModuleUpgrade.ChooseModulePanel = choose;
        SceneKit.Button("ModuleA", choose, PlayerModuleUpgrade.ModuleAPressed);
        SceneKit.Button("ModuleB", choose, PlayerModuleUpgrade.ModuleBPressed);
        choose.gameObject.SetActive(false);
    }

    static void LinkCombat()
    {
        AbilityBase[] abilities = { Laser, MissileSalvo, Buff, Debuff, DoubleAttack, SpiritBomb, GoldenEnemy, AutoTapper };
        // Icons are paired with abilities by index, in the order of the array above. If
        // AbilityIcons is null or has fewer than eight entries, the remaining abilities get no
        // ButtonPanel, and extra icons are ignored.
        for (int i = 0; i < abilities.Length && AbilityIcons != null && i < AbilityIcons.Count; i++)
        {
            abilities[i].ButtonPanel = AbilityIcons[i];
        }
        // BuffPanel is assigned without a null check; the two UI targets below are set only when
        // their source exists.
        AbilityManager.buffPanel = BuffPanel;

        if (UIManager != null)
        {
            CoinSpawner.uiEffectTarget = UIManager.coinImage;
        }
        if (TopPanel != null)
        {
            CrystalSpawner.uiEffectTarget = TopPanel.transform;
        }
    }

    static void BuildPlayerShip()
    {
        PlayerShip = SceneKit.Obj<PlayerShip>("PlayerShip", combatRoot);
        // The ship is created at y = -12, below the field.
        PlayerShip.transform.position = new Vector3(0f, -12f, 0f);
        // An amplitude of 0.1 and a speed of 0.15 make CombatFloat store 1.5 as the speed on each
        // axis.
        CombatFloat(PlayerShip.gameObject, 0.1f, 0.15f);
        PlayerShip.config = PlayerConfig;
        PlayerShip.LevelData = new AllyLevelInfo();

        Transform partsParent = SceneKit.Obj("Parts", PlayerShip.transform).transform;
        PlayerShip.partsParent = partsParent.gameObject;
        // Four parts with 1, 2, 2 and 1 muzzles. Its length sizes parts, turretProjectilePrefabs
        // and ShipStates, so index i refers to the same part in all three.
        Vector2[][] muzzles =
        {
            new[] { new Vector2(0f, 0.9f) },
            new[] { new Vector2(-0.6f, 0.6f), new Vector2(0.6f, 0.6f) },
            new[] { new Vector2(-1f, 0.3f), new Vector2(1f, 0.3f) },
            new[] { new Vector2(0f, 1.2f) },
        };
        PlayerShip.parts = new PlayerShipPart[muzzles.Length];
        PlayerShip.turretProjectilePrefabs = new GameObject[muzzles.Length];
        PlayerShip.ShipStates = new Sprite[muzzles.Length];
        for (int i = 0; i < muzzles.Length; i++)
        {
            PlayerShipPart part = SceneKit.Obj<PlayerShipPart>("Part" + i, partsParent);
            part.sprRenderer = CombatSprite(part.gameObject, "PlayerShipPart" + i);
            part.shootingPositions = new GameObject[muzzles[i].Length];
            for (int m = 0; m < muzzles[i].Length; m++)
            {
                part.shootingPositions[m] = SceneKit.Obj("Muzzle" + m, part.transform);
                part.shootingPositions[m].transform.localPosition = muzzles[i][m];
            }
            // Only part 0 gets an exhaust, and it is created active; the other parts get an empty
            // array.
            part.exhausts = i == 0 ? new[] { CombatFx("Exhaust", part.transform, true) } : new ParticleSystem[0];
            PlayerShip.parts[i] = part;
            // Gives PlayerProjectile0 to PlayerProjectile3, one template per part.
            PlayerShip.turretProjectilePrefabs[i] = CombatProjectile("PlayerProjectile" + i);
            PlayerShip.ShipStates[i] = SceneKit.Sprite("PlayerShipState" + i);
        }
        PlayerShip.doubleAtkProjectilePrefab = CombatProjectile("AntimatterProjectile");
        PlayerShip.exhausts = new[]
        {
            CombatFx("ExhaustLeft", PlayerShip.transform, true).gameObject,
            CombatFx("ExhaustRight", PlayerShip.transform, true).gameObject,
        };
        PlayerShip.ResearchEffect = CombatFx("ResearchEffect", PlayerShip.transform);
        PlayerShip.AdvancedResearchEffect = CombatFx("AdvancedResearchEffect", PlayerShip.transform);
    }

    static void BuildFleet()
    {
        FleetManager = SceneKit.Obj<FleetManager>("FleetManager", combatRoot);
        FleetManager.config = FleetShipConfig;
        FleetManager.DPSCalculationInterval = 1f;
        FleetManager.VoidColor = new Color(0.3f, 0.6f, 1f);
        FleetManager.ArcaneColor = new Color(0.7f, 0.3f, 1f);
        FleetManager.InfernalColor = new Color(1f, 0.4f, 0.2f);
        FleetManager.perkMarker_Black = SceneKit.Sprite("PerkMarkerBlack");
        FleetManager.perkMarker_White = SceneKit.Sprite("PerkMarkerWhite");
        Transform entryStart = SceneKit.Obj("ShipEntryStart", FleetManager.transform).transform;
        // Fleet ships enter from (0, -8).
        entryStart.position = new Vector3(0f, -8f, 0f);
        SceneKit.Set(FleetManager, "exhaustSpawnInterval", 1.5f);
        SceneKit.Set(FleetManager, "ShipEntryStartPosition", entryStart);
        SceneKit.Set(FleetManager, "ShipEntryEasCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
        // For "void" this fills voidExhaustPrefab, voidExhaustLoopPrefab and voidShipEntryEffect
        // from the templates voidExhaust, voidExhaustLoop and voidShipEntry. The same pattern
        // applies to arcane and infernal.
        foreach (string cls in new[] { "void", "arcane", "infernal" })
        {
            SceneKit.Set(FleetManager, cls + "ExhaustPrefab", CombatFx(cls + "Exhaust", combatPrefabs, true).gameObject);
            SceneKit.Set(FleetManager, cls + "ExhaustLoopPrefab", CombatFx(cls + "ExhaustLoop", combatPrefabs, true).gameObject);
            SceneKit.Set(FleetManager, cls + "ShipEntryEffect", CombatFx(cls + "ShipEntry", combatPrefabs, true, 1.5f));
        }

        // The array has four slots, but only three are filled; an empty slot is caught by the
        // fallback at the ShootingData line.
        GameObject[] classProjectiles = new GameObject[4];
        classProjectiles[(int)ShipClass.Arcane] = CombatProjectile("ArcaneProjectile");
        classProjectiles[(int)ShipClass.Void] = CombatProjectile("VoidProjectile");
        classProjectiles[(int)ShipClass.Infernal] = CombatProjectile("InfernalProjectile");

        // Two columns of slots on each side, the upper ones first; ship n goes to side n % 2.
        FleetShips = new List<FleetShip>();
        FleetManager.Ships = FleetShips;
        for (int i = 0; i < FleetShipConfig.shipData.Count; i++)
        {
            FleetShipData data = FleetShipConfig.shipData[i];
            // Worked case: ship 0 gets slot 0 on the left at (-2.2, -1.2). Ship 3 gets slot 1 on
            // the right at (3.3, -2.1). Ship 4 gets slot 2 back at x = -2.2 at (-2.2, -3.0). Odd
            // slots sit 1.1 further out, and each slot is 0.9 lower.
            int slot = i / 2;
            float side = i % 2 == 0 ? -1f : 1f;
            Vector3 position = new Vector3(side * (2.2f + 1.1f * (slot % 2)), -1.2f - 0.9f * slot, 0f);

            FleetShip ship = SceneKit.Obj<FleetShip>("FleetShip" + data.shipIndex, FleetManager.transform);
            ship.transform.position = position;
            // This turns the ship's up axis towards the enemy target; see the worked case in
            // CombatAim.
            ship.transform.rotation = CombatAim(position);
            ship.transform.localScale = Vector3.one * 0.6f;
            CombatFloat(ship.gameObject, 0.08f, 0.12f);
            ship.ShipIndex = data.shipIndex;
            ship.RenderData = CombatSprite(ship.gameObject, "FleetShip" + data.shipIndex);
            // The sprite renderer starts disabled, so a built fleet ship does not show.
            ship.RenderData.enabled = false;
            ship.LevelData = new AllyLevelInfo();
            ship.Perks = new List<FleetShipUpgradePerk>();
            ship.ShootingData = new ShootingInfo();
            // A class whose slot holds no projectile falls back to the Void projectile.
            ship.ShootingData.ProjectilePrefab = classProjectiles[(int)data.Class] ?? classProjectiles[(int)ShipClass.Void];
            GameObject muzzle = SceneKit.Obj("Muzzle", ship.transform);
            // The muzzle sits 0.6 above the ship's centre and the exhaust point 0.6 below it,
            // before the 0.6 scale.
            muzzle.transform.localPosition = new Vector3(0f, 0.6f, 0f);
            ship.ShootingData.ShootingPositions = new[] { muzzle };
            Transform exhaust = SceneKit.Obj("ExhaustPosition", ship.transform).transform;
            exhaust.localPosition = new Vector3(0f, -0.6f, 0f);
            SceneKit.Set(ship, "_exhaustPosition", exhaust);
            SceneKit.Set(ship, "darkTexture", SceneKit.Sprite("FleetShip" + data.shipIndex + "Dark"));
            FleetShips.Add(ship);
        }
    }

    static void BuildSpawners()
    {
        CoinSpawner = SceneKit.Obj<CoinSpawner>("CoinSpawner", combatRoot);
        CoinCollectible coin = CombatPrefab<CoinCollectible>("Coin");
        CombatSprite(coin.gameObject, "Coin");
        // The coin drifts down at 0.2 units per second and is collected within 1 unit.
        coin.CollectionDistance = 1f;
        coin.worldDriftingVelocity = Vector3.down * 0.2f;
        coin.motionDriftSpeed = 0.2f;
        SceneKit.Set(coin, "ps", CombatFx("CoinSparkle", coin.transform, true));
        CoinSpawner.coinPrefab = coin.gameObject;
        CoinSpawner.sprites = new[] { SceneKit.Sprite("Coin") };
        CoinSpawner.XDistanceLimits = new Vector2(-1.5f, 1.5f);
        CoinSpawner.YDistanceLimits = new Vector2(-1.5f, 0.5f);
        CoinSpawner.UICollectionEffect = CombatFx("CoinCollectEffect", combatPrefabs, true);

        CrystalSpawner = SceneKit.Obj<CrystalSpawner>("CrystalSpawner", combatRoot);
        // The crystal template is a plain object with only a sprite, created under the inactive
        // Prefabs parent.
        CrystalSpawner.crystalPrefab = SceneKit.Obj("Crystal", combatPrefabs);
        CombatSprite(CrystalSpawner.crystalPrefab, "Crystal");
    }

    static void BuildQTE()
    {
        QTEManager = SceneKit.Obj<QTEManager>("QTEManager", combatRoot);
        QTEManager.Config = QTEConfig;
        QTEManager.ActiveQTES = new List<QTE>();
        QTEManager.goldIcon = SceneKit.Sprite("GoldIcon");
        QTEManager.crystalIcon = SceneKit.Sprite("CrystalIcon");

        QTE comet = CombatPrefab<QTE>("QTEComet");
        CombatSprite(comet.gameObject, "Comet");
        comet.CollectionDistance = 1.2f;
        // The comet's path runs across the field from x = -7 to x = 7 through two inner points,
        // between y 0.5 and 2.
        comet.SplinePoints = new List<Vector3>
        {
            new Vector3(-7f, 0.5f, 0f), new Vector3(-2.5f, 1.8f, 0f), new Vector3(2.5f, 0.8f, 0f), new Vector3(7f, 2f, 0f),
        };
        comet.PremiumFX = CombatFx("PremiumFX", comet.transform, true).transform;
        comet.FreeFX = CombatFx("FreeFX", comet.transform, true).transform;
        QTEManager.QTEPrefab = comet.transform;
    }

    static void BuildWarpDrive()
    {
        WarpDrive = SceneKit.Obj<WarpDrive>("WarpDrive", combatRoot);
        // Each string is used both as the effect object's name and as the WarpDrive member it is
        // stored in.
        foreach (string effect in new[] { "warpDrive", "warpHole", "warpDrive_bot", "researchWarpDrive" })
        {
            SceneKit.Set(WarpDrive, effect, CombatFx(effect, WarpDrive.transform));
        }
        SceneKit.Set(WarpDrive, "playerShip", PlayerShip);
        SceneKit.Set(WarpDrive, "fleetShips", FleetManager);
        WarpDrive.stars = CombatFx("Stars", WarpDrive.transform, true).gameObject;

        // The fade and loading images start as transparent white and inactive.
        Image fade = SceneKit.Image("WarpFade", Canvas.transform);
        fade.color = new Color(1f, 1f, 1f, 0f);
        fade.gameObject.SetActive(false);
        Image loading = SceneKit.Image("WarpLoading", Canvas.transform);
        loading.color = new Color(1f, 1f, 1f, 0f);
        loading.gameObject.SetActive(false);
        SceneKit.Set(WarpDrive, "fadePanel", fade);
        SceneKit.Set(WarpDrive, "loadingImg", loading);
    }

    /// <summary>A rotation that turns the object's up axis from position towards the enemy.</summary>
    static Quaternion CombatAim(Vector3 position)
    {
        // Worked case: from (-2.2, -1.2), d = (2.2, 3.95), so Atan2(-2.2, 3.95) gives about -29°.
        // Rotating up by -29° points it at (0.49, 0.87), the direction of d.
        Vector3 d = EnemyTarget - position;
        return Quaternion.Euler(0f, 0f, Mathf.Atan2(-d.x, d.y) * Mathf.Rad2Deg);
    }

    /// <summary>A pooled shot: a trigger circle the enemy's collider meets, its trail, muzzle flash and impact.</summary>
    static GameObject CombatProjectile(string name)
    {
        // The collider is a 0.25-radius trigger. The muzzle flash (0.3 s) and impact (0.5 s)
        // templates go under Prefabs, named from the projectile, for example
        // PlayerProjectile0Muzzle.
        Projectile projectile = CombatPrefab<Projectile>(name);
        CombatSprite(projectile.gameObject, name);
        CircleCollider2D collider = projectile.gameObject.AddComponent<CircleCollider2D>();
        collider.isTrigger = true;
        collider.radius = 0.25f;
        SceneKit.Set(projectile, "projectileParticle", CombatFx("Trail", projectile.transform, true));
        SceneKit.Set(projectile, "MuzzleVFXPrefabs", new[] { CombatFx(name + "Muzzle", combatPrefabs, true, 0.3f).gameObject });
        SceneKit.Set(projectile, "DestructionVFXPrefab", CombatFx(name + "Impact", combatPrefabs, true, 0.5f).gameObject);
        SceneKit.Set(projectile, "impactSoundName", string.Empty);
        return projectile.gameObject;
    }

    /// <summary>
    /// Every template built through this helper lands under the inactive combatPrefabs object.
    /// </summary>
    static T CombatPrefab<T>(string name) where T : Component
    {
        return SceneKit.Obj<T>(name, combatPrefabs);
    }

    static SpriteRenderer CombatSprite(GameObject obj, string spriteName)
    {
        // Adds a SpriteRenderer to obj and fills it with the sprite looked up by name.
        SpriteRenderer renderer = obj.AddComponent<SpriteRenderer>();
        renderer.sprite = SceneKit.Sprite(spriteName);
        return renderer;
    }

    /// <summary>A particle effect as a child object, hidden unless active (the game shows and plays it).</summary>
    static ParticleSystem CombatFx(string name, Transform parent, bool active = false, float duration = 1f)
    {
        // Sets the effect's duration and turns looping off. The object's active state comes from
        // the active flag, which is false by default.
        ParticleSystem fx = SceneKit.Obj<ParticleSystem>(name, parent);
        ParticleSystem.MainModule main = fx.main;
        main.duration = duration;
        main.loop = false;
        fx.gameObject.SetActive(active);
        return fx;
    }

    static void CombatFloat(GameObject obj, float amplitude, float speed)
    {
        // The speed argument is multiplied by 10 for both axes, so 0.1 becomes 1, while the
        // amplitude is used as given.
        SpaceFloat floater = obj.AddComponent<SpaceFloat>();
        SceneKit.Set(floater, "amplitudeX", amplitude);
        SceneKit.Set(floater, "amplitudeY", amplitude);
        SceneKit.Set(floater, "speedX", speed * 10f);
        SceneKit.Set(floater, "speedY", speed * 10f);
    }
}
