/*
 * Names, as plain enums, the ship classes of the ZalteDor model, the stats that fleet ship perks,
 * module perks and unique and common technologies raise, and the six abilities. Each enum numbers
 * its members from 0 in the order written. So the first member (NONE, or None in the common
 * technology stats) is also what an unset field of that type holds. Adding a member anywhere but
 * the end renumbers every member after it for anything that stores or indexes by the int.
 */
namespace ZalteDor
{
    /// <summary>Fleet ship class in the ZalteDor model.</summary>
    public enum ShipClass
    {
        /// <summary>
        /// NONE is 0, so a field of this type that is never set reads as no class.
        /// </summary>
        NONE,
        /// <summary>
        /// ARCANE, VOID and INFERNAL are 1, 2 and 3, and the per-class stats in the enums below
        /// list the classes in this same order.
        /// </summary>
        ARCANE,
        VOID,
        INFERNAL
    }

    /// <summary>Stat raised by a ZalteDor fleet ship perk.</summary>
    public enum FleetShipUpgradeStats
    {
        NONE,
        SelfDamageMultiplier,
        AllDamageMultiplier,
        ClassDamageMultiplierArcane,
        ClassDamageMultiplierVoid,
        ClassDamageMultiplierInfernal,
        ClassCriticalRateArcane,
        ClassCriticalRateVoid,
        ClassCriticalRateInfernal,
        ClassCriticalDamageMultiplierArcane,
        ClassCriticalDamageMultiplierVoid,
        ClassCriticalDamageMultiplierInfernal,
        GoldDroppedMultiplier,
        AttackSpeed
    }

    /// <summary>Stat raised by a ZalteDor module perk.</summary>
    public enum ModuleUpgradeStats
    {
        NONE,
        SelfDamageMultiplier,
        SelfCriticalRate,
        SelfCriticalDamageMultiplier,
        GoldDroppedMultiplier,
        DamageToBoss
    }

    /// <summary>Unique technology stat in the ZalteDor model.</summary>
    public enum Technologiestats
    {
        NONE,
        PlayerShipDamageMultiplier,
        ClassCriticalRateArcane,
        ClassCriticalRateVoid,
        ClassCriticalRateInfernal,
        ClassCriticalDamageMultiplierArcane,
        ClassCriticalDamageMultiplierVoid,
        ClassCriticalDamageMultiplierInfernal,
        AllCriticalRate,
        AllCriticalDamageMultiplier,
        AllASMultiplier,
        ClassASMultiplierArcane,
        ClassASMultiplierVoid,
        ClassASMultiplierInfernal,
        LaserCooldownReductionMultiplier,
        SalvoCooldownReductionMultiplier,
        BuffCooldownReductionMultiplier,
        DebuffCooldownReductionMultiplier,
        DoubleAtkCooldownReductionMultiplier,
        SpiritBombCooldownReductionMultiplier,
        LaserDurationMultiplier,
        SalvoDurationMultiplier,
        BuffDurationMultiplier,
        DebuffDurationMultiplier,
        DoubleAtkDurationMultiplier,
        SpiritBombDurationMultiplier,
        BossHPReduction,
        GoldDropMultiplier,
        DoubleQTESpawnRate,
        BossTimerIncrement,
        AllGoldMultiplier,
        UpgradeDiscount,
        QTESpawnRate,
        BossGoldDrop,
        GoldenEnemySpawnRate,
        AreaSizeReduction,
        GoldenEnemyGoldDropMultiplier,
        StartDistanceReduction,
        FleetDmgToPlayerShipDmg,
        IdleGoldMultiplier,
        CrystalsDropRate,
        CreditPayoutMultiplier
    }

    /// <summary>Common technology stat in the ZalteDor model.</summary>
    public enum CommonTechnologiestats
    {
        None,
        AllDamageMultiplier,
        ClassDamageMultiplierArcane,
        ClassDamageMultiplierVoid,
        ClassDamageMultiplierInfernal
    }

    /// <summary>The abilities; the int is the Ability.id.</summary>
    public enum thisAbility
    {
        /// <summary>
        /// Laser is 0 and SpiritBomb is 5, and the cooldown and duration stats in Technologiestats
        /// list the abilities in this same order.
        /// </summary>
        Laser,
        Salvo,
        Buff,
        Debuff,
        DoubleAtk,
        SpiritBomb
    }
}
