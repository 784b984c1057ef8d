/*
 * Creates eight player abilities as children of the AbilityManager object. Each is stored both in
 * a BaseScene field and in the matching AbilityManager slot, along with the particle objects,
 * sprite renderer or coin spawner it drives. CombatAbility is the shared factory that gives each
 * ability its colours. The super laser is built separately. BuildAbilities reads
 * CoinSpawner.coinPrefab and the AbilityConfig field, so BuildCombat calls it after the configs
 * are loaded and after BuildSpawners.
 */
using UnityEngine;

/// <summary>
/// The player's abilities with their effects, the super laser of the shop's one-shot kill, and the
/// AbilityManager holding them. Icons (hud) and upgrade strips (menu) are set in the Link steps.
/// </summary>
public static partial class BaseScene
{
    static void BuildAbilities()
    {
        // The manager hangs under combatRoot, and its transform becomes the holder that every
        // ability below is parented to.
        AbilityManager = SceneKit.Obj<AbilityManager>("AbilityManager", combatRoot);
        AbilityManager.Config = AbilityConfig;
        AbilityManager.activeColor = new Color(0.2f, 0.8f, 1f);
        AbilityManager.cooldownColor = new Color(0.4f, 0.4f, 0.4f);
        AbilityManager.availableColor = Color.white;
        AbilityManager.IconAvailableColor = Color.white;
        AbilityManager.IconUnavailableColor = new Color(0.5f, 0.5f, 0.5f);
        Transform holder = AbilityManager.transform;

        Laser = CombatAbility<Laser>("Laser", holder, new Color(1f, 0.2f, 0.2f));
        // The beam is parented to the laser object, then moved to world position (0, 0, 0), so it
        // ignores where its parent sits.
        Laser.LaserParticle = CombatFx("LaserBeam", Laser.transform, false, 2f);
        Laser.LaserParticle.transform.position = new Vector3(0f, 0f, 0f);
        AbilityManager.LaserAbility = Laser;

        MissileSalvo = CombatAbility<MissileSalvo>("MissileSalvo", holder, new Color(1f, 0.6f, 0.1f));
        // The salvo object gets one ParticleSystem of its own. The Rockets child gets a second
        // one, which is the one configured to fly and collide.
        MissileSalvo.SalvoSystem = SceneKit.Obj<SalvoParticleSystem>("Salvo", MissileSalvo.transform);
        MissileSalvo.SalvoSystem.gameObject.AddComponent<ParticleSystem>();
        ParticleCollideListener rockets = SceneKit.Obj<ParticleCollideListener>("Rockets", MissileSalvo.SalvoSystem.transform);
        rockets.SelfParticleSystem = rockets.gameObject.AddComponent<ParticleSystem>();
        ParticleSystem.MainModule flight = rockets.SelfParticleSystem.main;
        // At 8 units per second over a 2 s life, a rocket can travel 16 units, well over the 5.75
        // units between the salvo's launch height (y = -3) and the enemy target (y = 2.75).
        flight.startSpeed = 8f;
        flight.startLifetime = 2f;
        ParticleSystem.CollisionModule collision = rockets.SelfParticleSystem.collision;
        collision.enabled = true;
        // Only the layer named EnemyShip is hit, which is the layer BuildEnemy puts on the enemy
        // ship, so the rockets ignore every other layer.
        collision.collidesWith = 1 << LayerMask.NameToLayer("EnemyShip");
        MissileSalvo.SalvoSystem.Listener = rockets;
        MissileSalvo.SalvoSystem.transform.position = new Vector3(0f, -3f, 0f);
        MissileSalvo.SalvoSystem.gameObject.SetActive(false);
        AbilityManager.MissileSalvoAbility = MissileSalvo;

        Buff = CombatAbility<Buff>("Buff", holder, new Color(1f, 0.9f, 0.2f));
        Buff.BuffParticle = CombatFx("Overdrive", Buff.transform, false, 2f);
        AbilityManager.BuffAbility = Buff;

        Debuff = CombatAbility<Debuff>("Debuff", holder, new Color(0.6f, 0.2f, 1f));
        // The disruptor field is centred on the enemy target at (0, 2.75) and is built with zero
        // scale and inactive, so it is invisible as created.
        SpriteRenderer field = SceneKit.Obj("DisruptorField", Debuff.transform).AddComponent<SpriteRenderer>();
        field.transform.position = EnemyTarget;
        field.transform.localScale = Vector3.zero;
        field.gameObject.SetActive(false);
        SceneKit.Set(Debuff, "debuffSpriteRenderer", field);
        AbilityManager.DebuffAbility = Debuff;

        DoubleAttack = CombatAbility<DoubleAttack>("DoubleAttack", holder, new Color(0.2f, 1f, 0.6f));
        AbilityManager.DoubleAttackAbility = DoubleAttack;

        SpiritBomb = CombatAbility<SpiritBomb>("SpiritBomb", holder, new Color(1f, 0.8f, 0.3f));
        // The nova sits at (0, 0.5). Its spirit ball is created active and its blast inactive, but
        // the whole nova object is then switched off, which hides both.
        SpiritBombEffect nova = SceneKit.Obj<SpiritBombEffect>("GoldenNova", SpiritBomb.transform);
        nova.transform.position = new Vector3(0f, 0.5f, 0f);
        SceneKit.Set(nova, "spiritBallEffect", CombatFx("SpiritBall", nova.transform, true));
        SceneKit.Set(nova, "bombBlast", CombatFx("Blast", nova.transform));
        nova.gameObject.SetActive(false);
        SpiritBombCoinSpawner novaCoins = SceneKit.Obj<SpiritBombCoinSpawner>("NovaCoins", SpiritBomb.transform);
        // This reuses CoinSpawner's coin template, which is why BuildSpawners must run before this
        // method. The scatter range set here (x -2..2, y -2..1) is wider than the main spawner's
        // (x -1.5..1.5, y -1.5..0.5).
        novaCoins.coinPrefab = CoinSpawner.coinPrefab;
        novaCoins.XDistanceLimits = new Vector2(-2f, 2f);
        novaCoins.YDistanceLimits = new Vector2(-2f, 1f);
        novaCoins.minScale = 0.8f;
        novaCoins.maxScale = 1.2f;
        SceneKit.Set(SpiritBomb, "sBombEffect", nova);
        SceneKit.Set(SpiritBomb, "coinSpawner", novaCoins);
        AbilityManager.SpiritBombAbility = SpiritBomb;

        GoldenEnemy = CombatAbility<GoldenEnemy>("GoldenEnemy", holder, new Color(1f, 0.85f, 0f));
        AbilityManager.GoldenEnemyAbility = GoldenEnemy;

        AutoTapper = CombatAbility<AutoTapper>("AutoTapper", holder, new Color(0.3f, 1f, 1f));
        SceneKit.Set(AutoTapper, "autoTapEffect", CombatFx("AutoTap", AutoTapper.transform));
        AbilityManager.AutoTapperAbility = AutoTapper;

        // Unlike the eight abilities, the super laser goes under combatRoot rather than the
        // holder, and it fills no AbilityManager slot. Its beam lasts 2 s.
        SuperLaser = SceneKit.Obj<SuperLaser>("SuperLaser", combatRoot);
        SceneKit.Set(SuperLaser, "particleEffect", CombatFx("SuperLaserBeam", SuperLaser.transform, false, 2f));
    }

    /// <summary>
    /// Creates a child object with component T under the parent and stores the given tint as
    /// AbilityColor and white as AbilityTxtColor through SceneKit.Set. It returns the typed
    /// component so each caller can fill in that ability's own members.
    /// </summary>
    static T CombatAbility<T>(string name, Transform parent, Color color) where T : AbilityBase
    {
        T ability = SceneKit.Obj<T>(name, parent);
        SceneKit.Set(ability, "AbilityColor", color);
        SceneKit.Set(ability, "AbilityTxtColor", Color.white);
        return ability;
    }
}
