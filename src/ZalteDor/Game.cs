/*
 * Holds the live run state (player, fleet ships, abilities, current enemy, distance) and the
 * tuning numbers, and derives balance figures from them on demand. Each stat is a Base field plus
 * a Bonus field summed by a read-only property, and the enemy and gold functions chain from
 * CurrentDistance: distance gives the area, the area gives compounded enemy HP, HP gives gold, and
 * gold gives QTE and burst payouts. PlayerShip reaches back through Game.Instance for global
 * multipliers and fleet damage, so player, fleetShips and CurrentDistance need to be set before
 * ship figures are requested. Nothing is cached; each call recomputes from the current fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace ZalteDor
{
    /// <summary>
    /// PlayerShip reads this instance through Game.Instance for multipliers, critical rates and
    /// fleet damage, so those values are shared by every player ship.
    /// </summary>
    public class Game : Singleton<Game>
    {
        public Player player;
        public List<FleetShip> fleetShips;
        public List<Ability> abilities;
        public Enemy currentEnemy;

        /// <summary>
        /// Base values declared without an initializer start at 0. In the additive sums below, that
        /// leaves stats such as AllDamageMultiplier at 0 until a bonus or an assignment raises
        /// them, and PlayerShip.GetDamage multiplies by a sum that includes it.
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
        public float BaseIdleGoldMultiplier;
        public float BaseGoldDropMultiplier;
        public float BaseDoubleQTESpawnRate;
        public float BaseCrystalDropRate;
        public int BaseAreaSizeReduction;
        public float BaseStartingDistanceReduction;

        /// <summary>
        /// Added to the Base field of the same name by the properties in Calculation Variables; a
        /// bonus of 0 leaves the stat at its base.
        /// </summary>
        public float BonusAllASMultiplier;
        public float BonusClassASMultiplierArcane;
        public float BonusClassASMultiplierVoid;
        public float BonusClassASMultiplierInfernal;
        public float BonusPlayerShipBossDamageMultiplier;
        public float BonusAllDamageMultiplier;
        public float BonusClassDamageMultiplierArcane;
        public float BonusClassDamageMultiplierVoid;
        public float BonusClassDamageMultiplierInfernal;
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
        public float BonusGoldenEnemyGoldDropMultiplier;
        public float BonusBossGoldDropMultiplier;
        public float BonusGoldenEnemySpawnRate;
        public float BonusQTESpawnRate;
        public float BonusDoubleQTESpawnRate;
        public float BonusCrystalDropRate;
        public float BonusBossTimerMultiplier; //keep separate as base is already quite low; 
        public int BonusAreaSizeReduction;
        public float BonusCreditPayoutMultiplier;
        public float BonusBossHPReduction;
        public float BonusUpgradeDiscount;
        public float BonusStartingDistanceReduction;

        public float DamageAmplificationMultipler = 0;
        /// <summary>
        /// GetIdleGold multiplies the fleet's per-second idle gold by this value, so it is treated
        /// as the number of seconds over which idle gold is paid.
        /// </summary>
        public int TimeSinceLastLogin;
        /// <summary>
        /// Drives the area number, boss and mega-boss checks, enemy HP and starting distance; each
        /// of them reads it at call time.
        /// </summary>
        public int CurrentDistance;

        #region Balancing Variables
        public float BasePlayerShipCost = 5;
        public float BaseEnemyHP = 37;
        public float PlayerShipBaseDamage = 1;
        public int BaseAreaSize = 10;
        public float PlayerShipUpgradeCostCoefficient = 1.02f;
        public float PlayerShipDamageIncrementCoefficient = 1.07f;
        public float FleetShipUpgradeCostCoefficient = 1.07f;
        public float FleetShipDamageIncrementCoefficient = 1.07f;
        public float EnemyHealthCoefficient = 1.07f;
        public float AbilityUpgradeCostCoefficient = 1.05f;
        public float BaseTechnologyUnlockCost = 1;
        public float TechnologyUnlockCoefficient = 1.25f;
        public float EnemyHealthToGold = 0.02f;
        /// <summary>
        /// GetEnemyHP indexes this from 0 to 3 for the first four bosses of each five-area cycle;
        /// the fifth boss uses MegaBossHPMultiplier.
        /// </summary>
        public float[] BossHPMultiplier = new float[] { 1.6f, 3.2f, 4.8f, 6.4f };
        public float MegaBossHPMultiplier = 8;
        public float DailyBeastHPMultiplier = 10;
        public float QTEGoldPayoutWithADMultiplier = 40;
        public float QTEGoldPayoutWithoutADMultiplier = 8;
        public int QTEPremiumBasePayout = 1;
        public float AdWatchedIdleGoldMultiplier = 1.5f;
        public int QTEPremiumPayoutWithADMultiplier = 5;
        public int QTEPremiumPayoutWithoutADMultiplier = 1;
        public float QTETapGoldPayoutMultiplier = 0.5f;
        public float CooldownSecondsResetPerCrystal = 2;
        public int MaximumCooldownResetCost = 300;
        public int MinimumCooldownResetCost = 25;
        public int MinimumResearchDistance = 700;
        public int ResearchDistanceMileStones = 150;
        public float CreditsPayoutCoefficient = 1.9f;
        public int BaseCreditsExtractionCost = 55;
        public float CreditsExtractionCostMultiplier = 5;
        public float[] FleetDmgToPlayerShipDmgTable = new float[30] {
                            0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f,//10% flat
							0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f,//20% flat
							0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.75f, 0.75f, 0.75f, 0.75f};
        public int[] ModuleUnlockMilestones = new int[30] {
                            5, 10, 15, 20, 25,
                            40, 50, 60, 75, 90,
                            100, 110, 125, 140, 150,
                            160, 175, 190, 200, 400,
                            800, 850, 900, 1000, 1100,
                            1196, 1197, 1198, 1199, 1200
                            };
        public int[] FleetUpgradeMilestones = new int[8] { 5, 10, 25, 50, 100, 200, 400, 800 };
        public float FleetUpgradeMilestoneCostMultiplier = 5;


        public int[] AbilityUnlockMilestones = new int[6] { 75, 150, 250, 350, 450, 550 };
        public float CreditPayoutPerSetMultiplier = 0.3f;

        public float BaseBossTimer = 30;
        public float BaseAllGoldMultiplier = 1;
        public float BaseGoldenEnemyGoldDropMultiplier = 10;
        public float BaseBossGoldDropMultiplier = 5;
        public float BaseGoldenEnemySpawnRate = 0.01f;
        public float BaseQTESpawnRate = 0.3f;
        public float BasePremiumQTESpawnRate = 0.1f;
        public float BaseBossTimerMultiplier = 1; //keep separate as base is already quite low; 
        public float BaseAllAbilityDurationMultiplier = 1;
        public float BaseAllAbilityCooldownMultiplier = 1;
        public float BaseAllAbilityEffectivenessMultiplier = 1;
        public float GoldBurstMultiplier = 5000;
        public float BaseCreditPayoutMultiplier = 1;
        /// <summary>
        /// Divisor in GetEnemyHP: 1 plus a bonus of 0.25 divides boss HP by 1.25, leaving 80
        /// percent; a total of 0 would make HP infinite.
        /// </summary>
        public float BaseBossHPReduction = 1;
        /// <summary>
        /// Divisor in PlayerShip.GetNextUpgradeCost: with a bonus of 1 the total is 2, and every
        /// upgrade costs half.
        /// </summary>
        public float BaseUpgradeDiscount = 1;
        public int CurrentDailyQuestStreakLength = 1;
        #endregion

        #region Calculation Variables
        /// <summary>
        /// Each property adds Base and Bonus again on every read, so changing either field takes
        /// effect on the next calculation with nothing to refresh.
        /// </summary>
        public float AllASMultiplier { get { return BaseAllASMultiplier + BonusAllASMultiplier; } }
        public float ClassASMultiplierArcane { get { return BaseClassASMultiplierArcane + BonusClassASMultiplierArcane; } }
        public float ClassASMultiplierVoid { get { return BaseClassASMultiplierVoid + BonusClassASMultiplierVoid; } }
        public float ClassASMultiplierInfernal { get { return BaseClassASMultiplierInfernal + BonusClassASMultiplierInfernal; } }
        public float PlayerShipBossDamageMultiplier { get { return BasePlayerShipBossDamageMultiplier + BonusPlayerShipBossDamageMultiplier; } }
        public float AllDamageMultiplier { get { return BaseAllDamageMultiplier + BonusAllDamageMultiplier; } }
        public float ClassDamageMultiplierArcane { get { return BaseClassDamageMultiplierArcane + BonusClassDamageMultiplierArcane; } }
        public float ClassDamageMultiplierVoid { get { return BaseClassDamageMultiplierVoid + BonusClassDamageMultiplierVoid; } }
        public float ClassDamageMultiplierInfernal { get { return BaseClassDamageMultiplierInfernal + BonusClassDamageMultiplierInfernal; } }
        public float FleetToPlayerShipDamageMultiplier { get { return BaseFleetToPlayerShipDamageMultiplier + BonusFleetToPlayerShipDamageMultiplier; } }
        public float AllCriticalRate { get { return BaseAllCriticalRate + BonusAllCriticalRate; } }
        public float ClassCriticalRateArcane { get { return BaseClassCriticalRateArcane + BonusClassCriticalRateArcane; } }
        public float ClassCriticalRateVoid { get { return BaseClassCriticalRateVoid + BonusClassCriticalRateVoid; } }
        public float ClassCriticalRateInfernal { get { return BaseClassCriticalRateInfernal + BonusClassCriticalRateInfernal; } }
        public float AllCriticalRateFromAbility { get { return BaseAllCriticalRateFromAbility + BonusAllCriticalRateFromAbility; } }
        public float AllCriticalDamageMultiplier { get { return BaseAllCriticalDamageMultiplier + BonusAllCriticalDamageMultiplier; } }
        public float ClassCriticalDamageMultiplierArcane { get { return BaseClassCriticalDamageMultiplierArcane + BonusClassCriticalDamageMultiplierArcane; } }
        public float ClassCriticalDamageMultiplierVoid { get { return BaseClassCriticalDamageMultiplierVoid + BonusClassCriticalDamageMultiplierVoid; } }
        public float ClassCriticalDamageMultiplierInfernal { get { return BaseClassCriticalDamageMultiplierInfernal + BonusClassCriticalDamageMultiplierInfernal; } }
        public float AllCriticalDamageMultiplierFromAbility { get { return BaseAllCriticalDamageMultiplierFromAbility + BonusAllCriticalDamageMultiplierFromAbility; } }
        public float AllGoldMultiplier { get { return BaseAllGoldMultiplier + BonusAllGoldMultiplier; } }
        public float IdleGoldMultiplier { get { return BaseIdleGoldMultiplier + BonusIdleGoldMultiplier; } }
        public float GoldDropMultiplier { get { return BaseGoldDropMultiplier + BonusGoldDropMultiplier; } }
        public float GoldenEnemyGoldDropMultiplier { get { return BaseGoldenEnemyGoldDropMultiplier + BonusGoldenEnemyGoldDropMultiplier; } }
        public float BossGoldDropMultiplier { get { return BaseBossGoldDropMultiplier + BonusBossGoldDropMultiplier; } }
        public float GoldenEnemySpawnRate { get { return BaseGoldenEnemySpawnRate + BonusGoldenEnemySpawnRate; } }
        public float QTESpawnRate { get { return BaseQTESpawnRate + BonusQTESpawnRate; } }
        public float DoubleQTESpawnRate { get { return BaseDoubleQTESpawnRate + BonusDoubleQTESpawnRate; } }
        public float CrystalDropRate { get { return BaseCrystalDropRate + BonusCrystalDropRate; } }
        public float BossTimerMultiplier { get { return BaseBossTimerMultiplier + BonusBossTimerMultiplier; } }
        public int AreaSizeReduction { get { return BaseAreaSizeReduction + BonusAreaSizeReduction; } }
        public float CreditPayoutMultiplier { get { return BaseCreditPayoutMultiplier + BonusCreditPayoutMultiplier; } }
        public float BossHPReduction { get { return BaseBossHPReduction + BonusBossHPReduction; } }
        public float UpgradeDiscount { get { return BaseUpgradeDiscount + BonusUpgradeDiscount; } }
        /// <summary>
        /// GetStartingDistance uses this as a fraction of CurrentDistance; it is not subtracted
        /// from it.
        /// </summary>
        public float StartingDistanceReduction { get { return BaseStartingDistanceReduction + BonusStartingDistanceReduction; } }
        #endregion

        #region Pure Functions
        /// <summary>
        /// Area size shrinks by the combined reduction. When the reduction reaches BaseAreaSize the
        /// result is 0, and the integer division and modulo in GetCurrentArea, IsBoss and
        /// IsMegaBoss then throw DivideByZeroException.
        /// </summary>
        public int GetAreaSize()
        {
            return BaseAreaSize - AreaSizeReduction;
        }

        public float GetCurrentTotalDPS()
        {
            return GetFleetCurrentDPS() + GetPlayerShipCurrentDPS();
        }

        public float GetFleetCurrentDPS()
        {
            float res = 0;

            // Sums every ship in the list, active or not, whereas GetIdleGold skips inactive
            // ships.
            foreach (FleetShip fs in fleetShips)
            {
                res += fs.GetShipDPS();
            }

            return res;
        }

        /// <summary>
        /// Feeds PlayerShip.GetDamage, which adds this total times
        /// FleetToPlayerShipDamageMultiplier to the player ship's base damage.
        /// </summary>
        public float GetFleetDamage()
        {
            float res = 0;

            foreach (FleetShip fs in fleetShips)
            {
                res += fs.GetDamage();
            }

            return res;

        }

        public float GetPlayerShipCurrentDPS()
        {
            return player.playerShip.GetShipDPS();
        }

        public int GetStartingDistance()
        {
            // Distance 200 with a total reduction of 0.25 starts at 50; the base is 0, so without
            // a bonus the result is 0.
            return Mathf.RoundToInt(CurrentDistance * StartingDistanceReduction);
        }

        /// <summary>
        /// Gold is a fixed share of the HP computed for the current distance, scaled by a sum of
        /// multipliers. The boss test comes first, so a golden boss gets only the boss bonus. With
        /// HP 1000, EnemyHealthToGold 0.02 and default multipliers (all gold 1, drop 0), 1000 ×
        /// 0.02 / 100 = 0.2 gold, 0.2 × 11 = 2.2 for a golden enemy and 0.2 × 6 = 1.2 for a boss.
        /// </summary>
        public float GetEnemyGold(bool isGolden, bool isBoss)
        {
            if (isBoss)
            {
                return GetEnemyHP() * EnemyHealthToGold / 100 * (AllGoldMultiplier + GoldDropMultiplier + BossGoldDropMultiplier);
            }

            if (isGolden)
            {
                return GetEnemyHP() * EnemyHealthToGold / 100 * (AllGoldMultiplier + GoldDropMultiplier + GoldenEnemyGoldDropMultiplier);
            }
            else
            {
                return GetEnemyHP() * EnemyHealthToGold / 100 * (AllGoldMultiplier + GoldDropMultiplier);
            }
        }

        public int GetCurrentArea()
        {
            // Integer division truncates before RoundToInt sees the value: distance 25 with an
            // area size of 10 gives area 2, and distance 30 gives area 3.
            return Mathf.RoundToInt(CurrentDistance / GetAreaSize());
        }

        /// <summary>
        /// NONE and any value outside the three classes add no class damage; the two Class getters
        /// below follow the same mapping.
        /// </summary>
        public float GetClassBonusDamage(ShipClass type)
        {
            switch (type)
            {
                case ShipClass.NONE:
                    return 0;
                case ShipClass.VOID:
                    return ClassDamageMultiplierVoid;
                case ShipClass.ARCANE:
                    return ClassDamageMultiplierArcane;
                case ShipClass.INFERNAL:
                    return ClassDamageMultiplierInfernal;
                default:
                    return 0;
            }
        }

        public float GetClassCriticalDamageMultiplier(ShipClass type)
        {
            switch (type)
            {
                case ShipClass.NONE:
                    return 0;
                case ShipClass.VOID:
                    return ClassCriticalDamageMultiplierVoid;
                case ShipClass.ARCANE:
                    return ClassCriticalDamageMultiplierArcane;
                case ShipClass.INFERNAL:
                    return ClassCriticalDamageMultiplierInfernal;
                default:
                    return 0;
            }
        }

        public float GetClassCriticalRate(ShipClass type)
        {
            switch (type)
            {
                case ShipClass.NONE:
                    return 0;
                case ShipClass.VOID:
                    return ClassCriticalRateVoid;
                case ShipClass.ARCANE:
                    return ClassCriticalRateArcane;
                case ShipClass.INFERNAL:
                    return ClassCriticalRateInfernal;
                default:
                    return 0;
            }
        }

        public bool IsBoss()
        {
            // True at every multiple of the area size, including distance 0.
            return CurrentDistance % GetAreaSize() == 0;
        }

        public bool IsMegaBoss()
        {
            // Every fifth boss. Any distance that passes this also passes IsBoss, which is why
            // GetEnemyHP tests it only inside the boss branch.
            return CurrentDistance % (5 * GetAreaSize()) == 0;
        }

        /// <summary>
        /// The level passed in is the current area, so enemy HP compounds once per area as the
        /// player progresses. Boss factors are then applied on top.
        /// </summary>
        public float GetEnemyHP()
        {
            // At distance 30 with area size 10 the area is 3, so HP is 37 × 1.07³ ≈ 45.3 before
            // any boss factors.
            float res = GetCompoundedValue(BaseEnemyHP, EnemyHealthCoefficient, GetCurrentArea());

            if (IsBoss())
            {
                // Applied before the boss-type multiplier; with the default reduction of 1, HP is
                // unchanged.
                res *= 1 / BossHPReduction;

                if (IsMegaBoss())
                {
                    res *= MegaBossHPMultiplier;
                }
                else
                {
                    // Finds the position within the five-area cycle: distance 30 gives 30 % 50 =
                    // 30, index 30 / 10 = 3 and BossHPMultiplier[2] = 4.8, so HP becomes about
                    // 217.6. Non-mega bosses give index 1 to 4, matching the four array entries.
                    int tmp = CurrentDistance % (5 * GetAreaSize());
                    int index = tmp / GetAreaSize();
                    res *= BossHPMultiplier[index - 1];
                }
            }

            return res;
        }


        /// <summary>
        /// Only active ships count. Ships earning 2 gold per second in total over 3600 seconds,
        /// with multipliers summing to 1, yield 7200 gold, or 10800 with the ad factor of 1.5. The
        /// idle base is 0, so the default sum comes from AllGoldMultiplier alone.
        /// </summary>
        public float GetIdleGold(bool adWatched)
        {
            float res = 0;

            foreach (FleetShip fs in fleetShips)
            {
                if (fs.IsActive)
                {
                    res += fs.IdleGoldPerSecond;
                }
            }

            if (adWatched)
            {
                return res * TimeSinceLastLogin * (IdleGoldMultiplier + AllGoldMultiplier) * AdWatchedIdleGoldMultiplier;
            }
            else
            {
                return res * TimeSinceLastLogin * (IdleGoldMultiplier + AllGoldMultiplier);
            }

        }

        /// <summary>
        /// Computes baseValue × coefficient^level. With a coefficient of 1.05 and level 2, this is
        /// 1 × 1.05² ≈ 1.10.
        /// </summary>
        public float GetCompoundedValue(float baseValue, float coefficient, float level)
        {
            return baseValue * Mathf.Pow(coefficient, level);
        }


        public float GetAbilityCooldownResetCost()
        {
            float abilityCooldownsInSeconds = 0;

            foreach (Ability ability in abilities)
            {
                abilityCooldownsInSeconds += ability.Cooldown;
            }


            // Cost equals total seconds squared over CooldownSecondsResetPerCrystal, clamped to
            // the range 25 to 300: 5 seconds gives 12.5, raised to 25; 20 seconds gives 200; 30
            // seconds gives 450, capped at 300. With no abilities the total is 0, and the minimum
            // of 25 applies.
            int cost = Mathf.RoundToInt(Mathf.Max(abilityCooldownsInSeconds * GetAbilityCooldownResetCostMultiplier(abilityCooldownsInSeconds), MinimumCooldownResetCost));
            cost = Mathf.Min(cost, MaximumCooldownResetCost);

            return cost;
        }

        /// <summary>
        /// Returns the crystals that would buy back the cooldowns at CooldownSecondsResetPerCrystal
        /// seconds each; GetAbilityCooldownResetCost uses it as a per-second price, hence the
        /// squared cost.
        /// </summary>
        public float GetAbilityCooldownResetCostMultiplier(float totalSeconds)
        {
            return totalSeconds / CooldownSecondsResetPerCrystal;
        }

        /// <summary>
        /// Scales the current enemy HP linearly by day number and by 10. The boss reduction is
        /// applied here only when GetEnemyHP has not already applied it for a boss distance.
        /// </summary>
        public float GetDailyBossHP(int dayNumber)
        {
            // At a non-boss distance with HP 100, day 3 and the default multiplier of 10, the
            // result is 3000 divided by BossHPReduction; day 0 gives 0.
            return GetEnemyHP() * dayNumber * DailyBeastHPMultiplier * (IsBoss() ? 1 : 1 / BossHPReduction);
        }

        /// <summary>
        /// Reads only the flags from currentEnemy, which must be set; the gold itself comes from
        /// the HP at CurrentDistance, not from currentEnemy.HP. Enemy gold of 0.2 pays 8 times
        /// that, or 40 times with an ad: 1.6 or 8.
        /// </summary>
        public float GetQTEGoldPayout(bool adWatched)
        {
            if (adWatched)
            {
                return QTEGoldPayoutWithADMultiplier * GetEnemyGold(currentEnemy.IsGolden, currentEnemy.IsBoss);
            }
            else
            {
                return QTEGoldPayoutWithoutADMultiplier * GetEnemyGold(currentEnemy.IsGolden, currentEnemy.IsBoss);
            }
        }

        /// <summary>
        /// Independent of distance and enemy: with the defaults it pays 5 with an ad and 1 without.
        /// </summary>
        public int GetQTEPremiumCurrencyPayout(bool adWatched)
        {
            if (adWatched)
            {
                return QTEPremiumPayoutWithADMultiplier * QTEPremiumBasePayout;
            }
            else
            {
                return QTEPremiumPayoutWithoutADMultiplier * QTEPremiumBasePayout;
            }
        }

        public float GetQTETapGold()
        {
            float baseValue = GetEnemyGold(currentEnemy.IsGolden, currentEnemy.IsBoss);
            // The multiplier is a percentage: 0.5 / 100 makes each tap worth 0.5 percent of the
            // enemy's gold, so 200 gold pays 1 per tap.
            return baseValue * (QTETapGoldPayoutMultiplier / 100);
        }

        public float GetGoldBurstPayout()
        {
            // AllGoldMultiplier is already inside GetEnemyGold's sum and is applied again here as
            // a factor. With the defaults, 0.2 enemy gold bursts to 0.2 × 5000 × 1 = 1000.
            return GetEnemyGold(currentEnemy.IsGolden, currentEnemy.IsBoss) * GoldBurstMultiplier * AllGoldMultiplier;
        }

        public int GetBaseCredits(int currentDistance)
        {
            // Both operands are integers, so the quotient is truncated before Pow. Distance 1004
            // gives 304 / 151 = 2, and 2^1.9 ≈ 3.73 rounds to 4; distances from 550 to 850 give a
            // quotient of 0 and no credits.
            return Mathf.RoundToInt(Mathf.Pow((currentDistance - MinimumResearchDistance) / (1 + ResearchDistanceMileStones), CreditsPayoutCoefficient));
        }

        public int GetResearchCreditsPayout(int currentDistance)
        {
            // Scales base credits by a base of 1 plus the bonus and rounds again: 4 credits with a
            // bonus of 0.5 gives 6.
            return Mathf.RoundToInt(GetBaseCredits(currentDistance) * CreditPayoutMultiplier);
        }

        public void GetRandomQTEOffer()
        {
        }

        #endregion

    }

    #region Player
    /// <summary>
    /// Groups the player's name, ship and two handler objects; Game reads only playerShip from it.
    /// </summary>
    public class Player
    {
        public string name;
        public PlayerShip playerShip;
        public TechnologyHandler TechnologyHandlerObject;
        public ModuleHandler ModuleHandlerObject;
    }
    #endregion

    #region Ships
    /// <summary>
    /// Game's QTE and gold-burst payouts read IsGolden and IsBoss from the current enemy; Game's
    /// gold formulas do not use HP from here.
    /// </summary>
    public class Enemy
    {
        public float HP;
        public bool IsBoss;
        public bool IsGolden;
        public bool HasShield;
    }

    /// <summary>
    /// Common per-ship stats. The PlayerShip formulas add Game's global and class values to these
    /// fields on every call, with Level as the exponent of compounded damage and cost.
    /// </summary>
    public abstract class Ship
    {
        public float BaseDamage;
        public float BonusDamageMultiplier;
        public float BaseCriticalRate = 0.01f;
        public float BonusCritRate;
        /// <summary>
        /// Critical multipliers are additive: this 2 plus a global bonus of 0.5 makes critical hits
        /// deal 2.5 times damage.
        /// </summary>
        public float BaseCriticalDamageMultiplier = 2f;
        public float BonusCritDamageMultiplier;
        public float BaseShipCost;
        public float ShipUpgradeCostCoefficient;
        public float ShipDamageIncrementCoefficient;
        public int Level;
        public bool IsActive;
        public ShipClass shipClass;

        //Methods
        public abstract float GetShipDPS();
        public abstract float GetProjectileDamage();
        public abstract float GetTotalCriticalRate();
        public abstract float GetDamage();
        public abstract float GetShipCriticalDamageMultiplier();
        public abstract float GetNextUpgradeCost();
    }

    public class PlayerShip : Ship
    {

        public override float GetProjectileDamage()
        {
            // Random.Range with int arguments returns 0 to 99, and a roll below the rate crits. A
            // rate of 5.5 crits on rolls 0 to 5, 6 times in 100, and the base rate of 0.01 crits
            // only on a roll of 0.
            if (UnityEngine.Random.Range(0, 100) < GetTotalCriticalRate())
            {
                return GetDamage() * GetShipCriticalDamageMultiplier();
            }
            else
            {
                return GetDamage();
            }
        }

        public override float GetTotalCriticalRate()
        {
            // Sums base, ability, class and global rates and caps the total at 100, so a combined
            // rate above 100 still crits on every roll.
            return Mathf.Min(100, BaseCriticalRate + Game.Instance.AllCriticalRateFromAbility + Game.Instance.GetClassCriticalRate(shipClass) + Game.Instance.AllCriticalRate);
        }

        public override float GetDamage()
        {
            // Fleet damage is folded into the base before compounding, and the result is then
            // scaled by the sum of ship, global and class multipliers. Base 1 plus fleet damage 50
            // × 0.1 gives 6; at level 10, 6 × 1.07^10 ≈ 11.8; a multiplier sum of 1.5 gives about
            // 17.7. If that sum is 0, damage is 0.
            return Game.Instance.GetCompoundedValue(BaseDamage + Game.Instance.GetFleetDamage() * Game.Instance.FleetToPlayerShipDamageMultiplier, ShipDamageIncrementCoefficient, Level)
                * (BonusDamageMultiplier + Game.Instance.AllDamageMultiplier + Game.Instance.GetClassBonusDamage(shipClass));
        }

        public override float GetShipCriticalDamageMultiplier()
        {
            return BaseCriticalDamageMultiplier + Game.Instance.AllCriticalDamageMultiplier + Game.Instance.GetClassCriticalDamageMultiplier(shipClass) + Game.Instance.AllCriticalDamageMultiplierFromAbility;
        }

        public override float GetNextUpgradeCost()
        {
            // Base 5, coefficient 1.02 and level 10 give 5 × 1.219 ≈ 6.09; a total discount of 2
            // halves that to about 3.05.
            return Game.Instance.GetCompoundedValue(BaseShipCost, ShipUpgradeCostCoefficient, Level) * (1 / Game.Instance.UpgradeDiscount);
        }

        public override float GetShipDPS()
        {
            return 0;
        }
    }
    #endregion
}
