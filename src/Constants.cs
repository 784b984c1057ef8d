/*
 * Plain serializable container of tuning numbers: base prices and stats, growth coefficients for
 * compounding costs, damage and enemy health, distance thresholds, QTE and ad payouts,
 * cooldown-reset pricing, research credit parameters, idle gold tables and the base side of each
 * base-plus-bonus stat. It has no behaviour of its own; Game declares most of the same names with
 * default values, and its formulas show how each number is read.
 */
using UnityEngine;
using System.Collections.Generic;




[System.Serializable]
public class Constants
{
    public float BasePlayerShipCost;
    public float BaseEnemyHP;
    public float PlayerShipBaseDamage;
    public int BaseAreaSize;
    /// <summary>
    /// Coefficients from here on are bases of exponential growth: Game raises them to the level or
    /// area, so 1.07 over 10 levels multiplies a value by about 1.97.
    /// </summary>
    public float PlayerShipUpgradeCostCoefficient;
    public float PlayerShipDamageIncrementCoefficient;
    public float FleetShipUpgradeCostCoefficient;
    public float FleetShipDamageIncrementCoefficient;
    public float EnemyHealthCoefficient; //Enemy health contributes to both areasize, as well as scaling enemy durability.
    public float AbilityUpgradeCostCoefficient;
    public float GoldDropCoefficient;
    public int BaseTechnologyUnlockCost;
    public float TechnologyUnlockCoefficient;
    public float EnemyHealthToGold;
    /// <summary>
    /// Game's same-named array is read at indexes 0 to 3, by the boss's position within each
    /// five-area cycle; the fifth boss uses MegaBossHPMultiplier instead.
    /// </summary>
    public float[] BossHPMultiplier;
    public float[] BossScaleMultiplier;
    public float[] SectorScaleMultiplier;
    public float MegaBossHPMultiplier;
    public int GoldBuffMinimumDistanceRequirement;
    public int GoldenEnemyMinimumDistanceRequirement;
    public List<int> GuarenteedGoldenEnemySpawns;
    public int DailyBeastMinimumDistanceRequirement;
    public float DailyBeastHPMultiplier;
    public float QTEGoldPayoutWithADMultiplier;
    public float QTEGoldPayoutWithoutADMultiplier;
    public int QTEPremiumBasePayout;
    public float AdWatchedIdleGoldMultiplier;
    public int QTEPremiumPayoutWithADMultiplier;
    public int QTEPremiumPayoutWithoutADMultiplier;
    /// <summary>
    /// In Game the same-named value is divided by 100 before use, so 0.5 pays 0.5 percent of the
    /// current enemy's gold.
    /// </summary>
    public float QTETapGoldPayoutMultiplier; //percentage of killing blow that is paid out
    public float QTESpawnInterval;
    public float QTEMinimumSpawnTime;
    public float QTEPremiumChance;
    public float QTEAdChance;
    public float QTEPremiumCooldown;
    public int QTEPremiumMinimumDistance;
    public int QTEAdMinimumDistance;
    /// <summary>
    /// Game divides the summed ability cooldowns by this and multiplies by the sum again, so the
    /// crystal cost grows with the square of the total: 20 seconds at 2 per crystal costs 200.
    /// </summary>
    public float CooldownSecondsResetPerCrystal;
    public int MaximumCooldownResetCost;
    public int MinimumCooldownResetCost;
    public int MinimumResearchDistance;
    public int ResearchDistanceMileStones;
    public float CreditsPayoutCoefficient;
    public int BaseCreditsExtractionCost;
    public float CreditsExtractionCostMultiplier;
    public int[] AbilityUnlockMilestones;
    public int[] FleetUpgradeMilestones;
    public float FleetUpgradeMilestoneCostMultiplier;
    public float CreditPayoutPerSetMultiplier;
    public float BaseBossTimer;
    public float[] IdleGoldModifier; //gold per second
    public int[] IdleGoldProgressLimits;
    public float IdleGoldOfflineHoursLimit;

    /// <summary>
    /// Game adds its same-named values to their Bonus counterparts, so multipliers that start at 1
    /// stay neutral while those left at 0 contribute nothing until a bonus is added.
    /// </summary>
    public float BaseAllASMultiplier;
    public float BaseClassASMultiplierArcane;
    public float BaseClassASMultiplierVoid;
    public float BaseClassASMultiplierInfernal;
    public float BasePlayerShipBossDamageMultiplier;
    public float BaseAllDamageMultiplier;
    public float BaseClassDamageMultiplierArcane;
    public float BaseClassDamageMultiplierVoid;
    public float BaseClassDamageMultiplierInfernal;
    public float BaseFleetToPlayerShipDamageMultiplier;
    public float BaseAllCriticalRate;
    public float BaseClassCriticalRateArcane;
    public float BaseClassCriticalRateVoid;
    public float BaseClassCriticalRateInfernal;
    public float BaseAllCriticalRateFromAbility;
    public float BaseAllCriticalDamageMultiplier;
    public float BaseClassCriticalDamageMultiplierArcane;
    public float BaseClassCriticalDamageMultiplierVoid;
    public float BaseClassCriticalDamageMultiplierInfernal;
    public float BaseAllCriticalDamageMultiplierFromAbility;
    public float BaseAllGoldMultiplier;
    public float BaseGoldenEnemyGoldDropMultiplier;
    public float BaseIdleGoldMultiplier;
    public float BaseGoldDropMultiplier;
    public float[] BaseBossGoldDropMultiplier;
    public float BaseMegaBossGoldDropMultiplier;
    public float BaseGoldenEnemySpawnRate;
    public float BaseQTESpawnRate;
    public float BaseDoubleQTESpawnRate;
    public float BaseCrystalDropRate;
    public float BaseBossTimerMultiplier; //keep separate as base is already quite low;
    public float BaseAllAbilityDurationMultiplier;
    public float BaseAllAbilityCooldownMultiplier;
    public float BaseAllAbilityEffectivenessMultiplier;
    public float GoldBurstMultiplier;
    public int BaseAreaSizeReduction;
    public float BaseCreditPayoutMultiplier;
    /// <summary>
    /// Game divides boss HP by base-plus-bonus BossHPReduction and upgrade cost by UpgradeDiscount,
    /// so 1 means no change and 2 halves the value.
    /// </summary>
    public float BaseBossHPReduction;
    public float BaseUpgradeDiscount;
    public int BaseStartingDistanceReduction;
}
