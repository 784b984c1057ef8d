/*
 * Builds the enemy side of the field. The enemy ship and its manager come first, then three boss
 * abilities. Next, for every sector entry in EnemyConfig, a normal and a mini-boss skeleton plus a
 * prefab for each of their head, wing and turret names are built. The daily boss, golden enemy and
 * mega boss follow, and last one scrolling background per sector. Prefabs are built by
 * CombatPrefab under the inactive Prefabs object and registered with AssetBundle.Register under
 * their names. CombatMegaBoss reads PlayerShip.parts and BuildBackground reads EnemyConfig, so the
 * player ship and the configs must exist before these run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The enemy side of the play field: the enemy ship (a trigger circle on layer "EnemyShip" that the shots
/// meet), its manager with the boss abilities, the skeletons and parts of every sector and of the special
/// enemies, and the background layers. Sector assets are registered under the names EnemyConfig and the
/// background table give, as the asset bundles would hold them.
/// </summary>
public static partial class BaseScene
{
    static void BuildEnemy()
    {
        EnemyShipManager = SceneKit.Obj<EnemyShipManager>("EnemyShipManager", combatRoot);
        EnemyShipManager.config = EnemyConfig;
        EnemyShipManager.HealthData = new HealthInfo();
        EnemyShipManager.LevelData = new EnemyLevelInfo();
        SceneKit.Set(EnemyShipManager, "DelayBetweenTwoShipSpawns", 1.5f);
        // The explosion and spark templates are marked active themselves but sit under the
        // inactive Prefabs object. The boss explosion lasts 1.5 s against the default 1 s, and the
        // sparks 0.5 s.
        SceneKit.Set(EnemyShipManager, "EnemyExplosionVFX", CombatFx("EnemyExplosion", combatPrefabs, true).gameObject);
        SceneKit.Set(EnemyShipManager, "BossExplosionVFX", CombatFx("BossExplosion", combatPrefabs, true, 1.5f).gameObject);
        EnemyShipManager.joiningSpark_up = CombatFx("JoiningSparkUp", combatPrefabs, true, 0.5f).transform;
        EnemyShipManager.joiningSpark_down = CombatFx("JoiningSparkDown", combatPrefabs, true, 0.5f).transform;

        EnemyShip = SceneKit.Obj<EnemyShip>("EnemyShip", EnemyShipManager.transform);
        // The ship starts at y = 7, above the target point y = 2.75 that every ally ship aims at.
        // The EnemyShip layer set here is the one the missile salvo's rockets collide with.
        EnemyShip.transform.position = new Vector3(0f, 7f, 0f);
        EnemyShip.gameObject.layer = LayerMask.NameToLayer("EnemyShip");
        // The hull is a trigger circle of radius 1.4 that is disabled as built, so projectile
        // triggers meet nothing until it is enabled.
        CircleCollider2D hull = EnemyShip.gameObject.AddComponent<CircleCollider2D>();
        hull.isTrigger = true;
        hull.radius = 1.4f;
        hull.enabled = false;
        // CombatFloat must add the SpaceFloat before GetComponent looks it up for the floater
        // field, so these two lines keep this order.
        CombatFloat(EnemyShip.gameObject, 0.1f, 0.1f);
        SceneKit.Set(EnemyShip, "floater", EnemyShip.GetComponent<SpaceFloat>());
        Shaker shaker = EnemyShip.gameObject.AddComponent<Shaker>();
        SceneKit.Set(shaker, "intensity", 20f);
        SceneKit.Set(shaker, "amplitude", 0.05f);
        SceneKit.Set(shaker, "shakeDuration", 0.15f);
        EnemyShip.exhaust = CombatFx("Exhaust", EnemyShip.transform);
        SceneKit.Set(EnemyShip, "megaBossEntryEffect", CombatFx("MegaBossEntry", EnemyShip.transform));
        SceneKit.Set(EnemyShip, "megaBossAssemblyEffect", CombatFx("MegaBossAssembly", EnemyShip.transform));
        SceneKit.Set(EnemyShip, "scanEffect", CombatFx("Scan", EnemyShip.transform));
        SceneKit.Set(EnemyShip, "cinematicBossIndices", new List<int> { 0, 0, 1, 0 });
        SceneKit.Set(EnemyShip, "cinematicBossIndices_2Heads", new List<int> { 0, 1, 0, 1, 0 });
        EnemyShipManager.EnemyShipObject = EnemyShip;

        // The abilities array holds black hole, cloak and EMP in that order. The cloak is typed
        // BossAbilityType.Regenerative and is the only one of the three built without a collider.
        BlackHole blackHole = CombatBossAbility<BlackHole>("BlackHole", BossAbilityType.BlackHole, new Vector3(0f, 0.5f, 0f));
        SceneKit.Set(blackHole, "blackHoleCollider", CombatAbilityCollider(blackHole.gameObject, 1f));
        Cloak cloak = CombatBossAbility<Cloak>("Cloak", BossAbilityType.Regenerative, EnemyTarget);
        EMP emp = CombatBossAbility<EMP>("EMP", BossAbilityType.EMP, EnemyTarget);
        SceneKit.Set(emp, "empCollider", CombatAbilityCollider(emp.gameObject, 0.5f));
        // The EMP collider is created at radius 0.5, equal to startRadius, and targetRadius is 3.
        SceneKit.Set(emp, "startRadius", 0.5f);
        SceneKit.Set(emp, "targetRadius", 3f);
        SceneKit.Set(EnemyShipManager, "abilities", new BossAbility[] { blackHole, cloak, emp });

        // The SpecialParts pool is created here because the three special skeletons below name it
        // as their poolName. Each sector yields two registered skeletons: the normal one with a
        // single turret holder, and the mini-boss one with the turret pair.
        SceneKit.Pool("SpecialParts", EnemyShip.transform);
        foreach (SectorSkeletonBundle sector in EnemyConfig.skeletonBundleData)
        {
            CombatSkeletonAssets(sector.normalSkeleton, false);
            CombatSkeletonAssets(sector.miniBossSkeleton, true);
        }
        EnemyConfig.dailyBoss = CombatSpecialSkeleton("DailyBoss", true);
        EnemyConfig.goldenEnemy = CombatSpecialSkeleton("GoldenEnemy", false);
        EnemyConfig.megaBoss = CombatMegaBoss();
    }

    /// <summary>
    /// Creates the ability under the manager at the given world position, types it through
    /// _abilityType, and gives it an inactive Effect child lasting 3 s.
    /// </summary>
    static T CombatBossAbility<T>(string name, BossAbilityType type, Vector3 position) where T : BossAbility
    {
        T ability = SceneKit.Obj<T>(name, EnemyShipManager.transform);
        ability.transform.position = position;
        SceneKit.Set(ability, "_abilityType", type);
        SceneKit.Set(ability, "effect", CombatFx("Effect", ability.transform, false, 3f));
        return ability;
    }

    /// <summary>
    /// Moves the whole ability object, not just the collider, onto the BossAbility layer. It
    /// returns a disabled trigger circle, so the ability detects nothing until it enables it.
    /// </summary>
    static CircleCollider2D CombatAbilityCollider(GameObject obj, float radius)
    {
        obj.layer = LayerMask.NameToLayer("BossAbility");
        CircleCollider2D collider = obj.AddComponent<CircleCollider2D>();
        collider.isTrigger = true;
        collider.radius = radius;
        collider.enabled = false;
        return collider;
    }

    /// <summary>
    /// A skeleton: a head on top, a pair of wings, and one turret (a pair on bosses); each holder's children
    /// are the poses of the copies of one part.
    /// </summary>
    static Transform CombatSkeleton(string name, bool boss)
    {
        Skeleton skeleton = CombatPrefab<Skeleton>(name);
        skeleton.allowDuplicates = true;
        // Worked case: the head holder sits at (0, 0.6) with no pose children. For a boss, the
        // turret holder sits at (0, -0.5) with Pose0 at (-0.4, -0.6) and Pose1 at (0.4, -0.6). A
        // normal enemy's turret holder sits at (0, -0.6) with no poses.
        CombatHolder(skeleton.transform, PartName.Head, new Vector3(0f, 0.6f, 0f));
        CombatHolder(skeleton.transform, PartName.Wing, Vector3.zero, new Vector3(-0.9f, 0f, 0f), new Vector3(0.9f, 0f, 0f));
        if (boss)
        {
            CombatHolder(skeleton.transform, PartName.Turret, new Vector3(0f, -0.5f, 0f), new Vector3(-0.4f, -0.6f, 0f), new Vector3(0.4f, -0.6f, 0f));
        }
        else
        {
            CombatHolder(skeleton.transform, PartName.Turret, new Vector3(0f, -0.6f, 0f));
        }
        return skeleton.transform;
    }

    static void CombatHolder(Transform skeleton, PartName part, Vector3 position, params Vector3[] copies)
    {
        // The holder is named from the enum value, so PartName.Wing gives WingHolder. Each extra
        // position becomes a child Pose0, Pose1, ... at that local position.
        SkeletonPartHolder holder = SceneKit.Obj<SkeletonPartHolder>(part + "Holder", skeleton);
        holder.partName = part;
        holder.transform.localPosition = position;
        for (int i = 0; i < copies.Length; i++)
        {
            SceneKit.Obj("Pose" + i, holder.transform).transform.localPosition = copies[i];
        }
    }

    static GameObject CombatShipPart(string name)
    {
        ShipPart part = CombatPrefab<ShipPart>(name);
        CombatSprite(part.gameObject, name);
        // Both 2dxFX components are added disabled, so as built the part just draws its sprite.
        part.gameObject.AddComponent<_2dxFX_DestroyedFX>().enabled = false;
        part.gameObject.AddComponent<_2dxFX_PlasmaShield>().enabled = false;
        return part.gameObject;
    }

    static void CombatSkeletonAssets(SkeletonBundleData data, bool boss)
    {
        // The skeleton is registered under the string in data.skeleton. Every name in heads, wings
        // and turrets becomes its own part prefab, registered under that name. The inner loop
        // walks each array, so none of the three may be null.
        AssetBundle.Register(data.skeleton, CombatSkeleton(data.skeleton, boss).gameObject);
        foreach (string[] names in new[] { data.heads, data.wings, data.turrets })
        {
            foreach (string partName in names)
            {
                AssetBundle.Register(partName, CombatShipPart(partName));
            }
        }
    }

    static SkeletonData CombatSpecialSkeleton(string name, bool boss)
    {
        SkeletonData data = new SkeletonData();
        // Names derive from the prefix: "DailyBoss" gives DailyBossSkeleton, DailyBossHead,
        // DailyBossWing and DailyBossTurret. That is one part of each kind, all with poolName
        // SpecialParts.
        data.skeleton = CombatSkeleton(name + "Skeleton", boss);
        data.poolName = "SpecialParts";
        data.heads = new[] { CombatShipPart(name + "Head") };
        data.wings = new[] { CombatShipPart(name + "Wing") };
        data.turrets = new[] { CombatShipPart(name + "Turret") };
        return data;
    }

    /// <summary>
    /// The mega boss: one head part whose children are the segments that fly in and join, one for each
    /// transformation the player ship has taken.
    /// </summary>
    static SkeletonData CombatMegaBoss()
    {
        SkeletonData data = new SkeletonData();
        // This skeleton is built directly rather than through CombatSkeleton. It has only a head
        // holder at its origin, which is why wings and turrets are left as empty arrays below.
        Skeleton skeleton = CombatPrefab<Skeleton>("MegaBossSkeleton");
        CombatHolder(skeleton.transform, PartName.Head, Vector3.zero);
        data.skeleton = skeleton.transform;
        data.poolName = "SpecialParts";

        GameObject head = CombatShipPart("MegaBossHead");
        MegaBossParentPart parent = head.AddComponent<MegaBossParentPart>();
        // The segments are the first children, one for each transformation of the player ship; the
        // children from parts.Length - 1 on are always shown.
        for (int i = 0; i < PlayerShip.parts.Length - 1; i++)
        {
            MegaBossPart segment = SceneKit.Obj<MegaBossPart>("Segment" + i, head.transform);
            // BuildPlayerShip makes four parts, so this loop makes three segments: Segment0 at
            // (-3, 2) with an Up spark, Segment1 at (3, 3) Down, and Segment2 at (-3, 4) Up. The
            // side alternates and each segment sits one unit higher than the last.
            segment.transform.localPosition = new Vector3(i % 2 == 0 ? -3f : 3f, 2f + i, 0f);
            SceneKit.Set(segment, "sprRenderer", CombatSprite(segment.gameObject, "MegaBossSegment" + i));
            SceneKit.Set(segment, "sparkType", i % 2 == 0 ? MegaBossPart.SparkType.Up : MegaBossPart.SparkType.Down);
            SceneKit.Set(segment, "_bossScale", 1f);
            SceneKit.Set(segment, "_bossPosition", new Vector3(0f, -1f, 0f));
        }
        // The base exhaust is created active. The flow map renderer is added with no sprite
        // assigned.
        parent.baseExhaust = CombatFx("BaseExhaust", head.transform, true).gameObject;
        SpriteRenderer flow = SceneKit.Obj("FlowMap", head.transform).AddComponent<SpriteRenderer>();
        SceneKit.Set(parent, "flowMap", flow);
        data.heads = new[] { head };
        data.wings = new GameObject[0];
        data.turrets = new GameObject[0];
        return data;
    }

    /// <summary>One background per sector: a scrolling layer of two tiles and two drifting objects.</summary>
    static void BuildBackground()
    {
        BGManager = SceneKit.Obj<BGManager>("BGManager", combatRoot);
        // Both overlays are fully transparent black and inactive as built.
        SpriteRenderer hide = SceneKit.Obj("HideOverlay", BGManager.transform).AddComponent<SpriteRenderer>();
        hide.color = new Color(0f, 0f, 0f, 0f);
        hide.gameObject.SetActive(false);
        SpriteRenderer black = SceneKit.Obj("SuperBlackOverlay", BGManager.transform).AddComponent<SpriteRenderer>();
        black.color = new Color(0f, 0f, 0f, 0f);
        black.gameObject.SetActive(false);
        SceneKit.Set(BGManager, "hideOverlay", hide);
        SceneKit.Set(BGManager, "superBlackOverlay", black);
        BGManager.boostSlowCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

        // There is one background per sector entry in EnemyConfig. With no sectors the table is
        // empty and nothing is registered.
        int sectors = EnemyConfig.skeletonBundleData.Count;
        BGBundleConfig[] table = new BGBundleConfig[sectors];
        for (int s = 0; s < sectors; s++)
        {
            // Worked case for s = 0: the prefix is Sector1, the bundles are bg_sector1 and
            // bg_sector1_low, the layer is Sector1_BGLayer, and the drifting objects are
            // Sector1_Planet and Sector1_Nebula.
            string prefix = "Sector" + (s + 1);
            BGBundleConfig entry = new BGBundleConfig();
            entry.bundleName = "bg_sector" + (s + 1);
            entry.lowQuality_bundleName = "bg_sector" + (s + 1) + "_low";
            entry.bgLayerName = prefix + "_BGLayer";
            entry.bgObjectNames = new[] { prefix + "_Planet", prefix + "_Nebula" };
            table[s] = entry;

            ScrollingLayer layer = CombatPrefab<ScrollingLayer>(entry.bgLayerName);
            SpriteRenderer[] tiles = new SpriteRenderer[2];
            for (int t = 0; t < tiles.Length; t++)
            {
                // The two tiles are stacked 19.2 units apart (local y 0 and 19.2) at z 10, and
                // draw the sprites Sector1_Tile0 and Sector1_Tile1 for the first sector.
                tiles[t] = SceneKit.Obj("Tile" + t, layer.transform).AddComponent<SpriteRenderer>();
                tiles[t].sprite = SceneKit.Sprite(prefix + "_Tile" + t);
                tiles[t].transform.localPosition = new Vector3(0f, 19.2f * t, 10f);
            }
            SceneKit.Set(layer, "tiles", tiles);
            AssetBundle.Register(entry.bgLayerName, layer.gameObject);
            foreach (string objectName in entry.bgObjectNames)
            {
                ScrollingObject drifter = CombatPrefab<ScrollingObject>(objectName);
                CombatSprite(drifter.gameObject, objectName);
                // Each drifter starts at (0, 12, 5), above the visible field, and is registered
                // under its own object name.
                drifter.transform.position = new Vector3(0f, 12f, 5f);
                AssetBundle.Register(objectName, drifter.gameObject);
            }
        }
        // The table is handed over only after the loop has filled every index.
        SceneKit.Set(BGManager, "bundleConfigData", table);
    }
}
