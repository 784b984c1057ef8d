/*
 * Holds the bonus amounts a session accumulates: one ShipSpecificBonuses record for the player
 * ship, one per fleet ship keyed by the FleetShip, and a flat set of global bonuses split by
 * effect and, for attack speed, damage and critical values, by ship class. Every numeric field
 * starts at zero. ResetAllBonuses returns them to zero in place, so new totals can be built up
 * again without reallocating anything.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;


[System.Serializable]
public class Bonuses
{
    /// <summary>
    /// Created with the object, so it is non-null unless reassigned; ResetAllBonuses zeroes its
    /// fields rather than assigning a new instance.
    /// </summary>
    public ShipSpecificBonuses PlayerShipBonus = new ShipSpecificBonuses();
    /// <summary>
    /// Starts empty, and ResetAllBonuses only zeroes values already present. A ship therefore has
    /// to be added here before its per-ship bonuses can be read through the indexer (a missing key
    /// throws KeyNotFoundException) or reset.
    /// </summary>
    public Dictionary<FleetShip, ShipSpecificBonuses> FleetShipBonus = new Dictionary<FleetShip, ShipSpecificBonuses>();
    public float BonusAllASMultiplier;
    public float BonusClassASMultiplierArcane;
    public float BonusClassASMultiplierVoid;
    public float BonusClassASMultiplierInfernal;
    public float BonusPlayerShipBossDamageMultiplier;
    public float BonusAllDamageMultiplier;
    public float BonusClassDamageMultiplierArcane;
    public float BonusClassDamageMultiplierVoid;
    public float BonusClassDamageMultiplierInfernal;
    public float TechAllDamageMultiplier;
    public float TechClassDamageMultiplierArcane;
    public float TechClassDamageMultiplierVoid;
    public float TechClassDamageMultiplierInfernal;
    public float BonusFleetToPlayerShipDamageMultiplier;
    public float BonusAllCriticalRate;
    public float BonusClassCriticalRateArcane;
    public float BonusClassCriticalRateVoid;
    public float BonusClassCriticalRateInfernal;
    public float BonusAllCriticalRateFromAbility;
    public float BonusAllCriticalDamageMultiplier;
    public float BonusClassCriticalDamageMultiplierArcane;
    public float BonusClassCriticalDamageMultiplierVoid;
    public float BonusClassCriticalDamageMultiplierInfernal;
    public float BonusAllCriticalDamageMultiplierFromAbility;
    public float BonusAllGoldMultiplier;
    public float BonusIdleGoldMultiplier;
    public float BonusGoldDropMultiplier;
    public float BonusGoldBuffMultiplier;
    public float BonusGoldenEnemyGoldDropMultiplier;
    public float BonusBossGoldDropMultiplier;
    public float BonusGoldenEnemySpawnRate;
    public float BonusQTESpawnRate;
    public float BonusDoubleQTESpawnRate;
    public float BonusCrystalDropRate;
    public float BonusBossTimerMultiplier; //keep separate as base is already quite low; 
    /// <summary>
    /// Integer, unlike most bonuses. In Game the same-named field is subtracted from BaseAreaSize,
    /// so with the default base of 10 a reduction of 3 gives an area size of 7.
    /// </summary>
    public int BonusAreaSizeReduction;
    public float BonusCreditPayoutMultiplier;
    /// <summary>
    /// Game adds its same-named field to a base of 1 and divides boss HP by the sum, so 0.25 here
    /// would cut boss HP to 1/1.25 of its value, that is 80 percent.
    /// </summary>
    public float BonusBossHPReduction;
    public float BonusUpgradeDiscount;
    public int BonusStartingDistanceReduction;

    /// <summary>
    /// Zeroes the values rather than replacing the objects or clearing the dictionary. Code holding
    /// a ShipSpecificBonuses reference keeps seeing the same object, and fleet ships stay
    /// registered. The gold buff is left to GoldBuffHandler, which sets it for the buff's time.
    /// </summary>
    public void ResetAllBonuses()
    {
        PlayerShipBonus.BonusAttackSpeed = 0;
        PlayerShipBonus.BonusCriticalDamageMultiplier = 0;
        PlayerShipBonus.BonusCriticalRate = 0;
        PlayerShipBonus.BonusDamageMultiplier = 0;


        // Writing through entry.Value compiles only because ShipSpecificBonuses is a reference
        // type. The dictionary itself is not changed, so zeroing values while enumerating it does
        // not throw.
        foreach (KeyValuePair<FleetShip, ShipSpecificBonuses> entry in FleetShipBonus)
        {
            entry.Value.BonusAttackSpeed = 0;
            entry.Value.BonusCriticalDamageMultiplier = 0;
            entry.Value.BonusCriticalRate = 0;
            entry.Value.BonusDamageMultiplier = 0;
        }


        // Each flat bonus goes back to 0, the neutral value for an additive bonus: a base of 1
        // plus 0 stays 1.
        BonusAllASMultiplier = 0;
        BonusClassASMultiplierArcane = 0;
        BonusClassASMultiplierVoid = 0;
        BonusClassASMultiplierInfernal = 0;
        BonusPlayerShipBossDamageMultiplier = 0;
        BonusAllDamageMultiplier = 0;
        BonusClassDamageMultiplierArcane = 0;
        BonusClassDamageMultiplierVoid = 0;
        BonusClassDamageMultiplierInfernal = 0;
        TechAllDamageMultiplier = 0;
        TechClassDamageMultiplierArcane = 0;
        TechClassDamageMultiplierVoid = 0;
        TechClassDamageMultiplierInfernal = 0;
        BonusFleetToPlayerShipDamageMultiplier = 0;
        BonusAllCriticalRate = 0;
        BonusClassCriticalRateArcane = 0;
        BonusClassCriticalRateVoid = 0;
        BonusClassCriticalRateInfernal = 0;
        BonusAllCriticalRateFromAbility = 0;
        BonusAllCriticalDamageMultiplier = 0;
        BonusClassCriticalDamageMultiplierArcane = 0;
        BonusClassCriticalDamageMultiplierVoid = 0;
        BonusClassCriticalDamageMultiplierInfernal = 0;
        BonusAllCriticalDamageMultiplierFromAbility = 0;
        BonusAllGoldMultiplier = 0;
        BonusIdleGoldMultiplier = 0;
        BonusGoldDropMultiplier = 0;
        BonusGoldenEnemyGoldDropMultiplier = 0;
        BonusBossGoldDropMultiplier = 0;
        BonusGoldenEnemySpawnRate = 0;
        BonusQTESpawnRate = 0;
        BonusDoubleQTESpawnRate = 0;
        BonusCrystalDropRate = 0;
        BonusBossTimerMultiplier = 0;
        BonusAreaSizeReduction = 0;
        BonusCreditPayoutMultiplier = 0;
        BonusBossHPReduction = 0;
        BonusUpgradeDiscount = 0;
        BonusStartingDistanceReduction = 0;
    }
}
