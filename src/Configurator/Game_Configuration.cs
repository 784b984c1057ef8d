/*
 * Holds the tunable game values and the formulas that turn them into costs, damage and critical
 * hits. Percent-scale values such as crit rate and crit damage are summed from ship, class,
 * ability and global terms before use. Fleet damage feeds into player ship damage through
 * FleetDmgToPlayerShipDmg, and projectile damage rolls a critical hit once per call. The plain
 * classes after it are the data these formulas read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Configurator
{
    public class GameConfige : ScriptableObject {
        #region Variables

        #region Parents
        public List<string> Scales;
        public Player player;
        public List<FleetShip> fleetShips;
        #endregion
        #region Metagame
        /// <summary>
        /// Used as the divisor in CurrentArea.
        /// </summary>
        public float CurrentAreaSize = 0;
        public int TotalTechnologiesResearched = 0;
        public int TimeSinceLastLogin = 0;

        public float CurrentDistance = 0;
        #endregion

        #region Current Values
        public float QTESpawnRate = 0;
        public float DoubleQTESpawnRate = 0;
        public float PearlDropRate = 0;
        public float AllAbilityDurationMultiplier = 0;
        public float AllAbilityCooldownMultiplier = 0;
        public float BossDamageBonusMultiplier = 0;
        public float BossTimerMultiplier = 0;
        public float FleetDmgToPlayerShipDmg = 0;
        public float AbilityBonusCriticalRate = 0;
        public float AbilityBonusCriticalDamageMultiplier = 0;
        public float AllDamageMultiplier = 0;
        public float ClassDamageMultiplierArcane = 0;
        public float ClassDamageMultiplierVoid = 0;
        public float ClassDamageMultiplierInfernal = 0;
        public float ClassCriticalRateArcane = 0;
        public float ClassCriticalRateVoid = 0;
        public float ClassCriticalRateInfernal = 0;
        public float ClassCriticalDamageArcane = 0;
        public float ClassCriticalDamageVoid = 0;
        public float ClassCriticalDamageInfernal = 0;
        public float AllCriticalRate = 0;
        public float AllCriticalDamageMultiplier = 0;
        public float TechnologyDamageBonusMultiplier = 0;
        public float ButterflySkillDurationMultiplier = 0;
        public float CoreShardMultiplier = 0;
        public float DamageAmplificationMultipler = 0;
        #endregion

        #region ScriptableObject Configs
        public float BasePlayerShipCost = 5;
        public float PlayerShipBaseDamage = 1;
        public float PlayerShipDamageIncrementCoefficient = 1.07f;
        public float FleetShipDamageIncrementCoefficient = 1.07f;
        public float BaseTechnologyResearchCost = 1;
        public float TechnologyResearchCoefficient = 1.25f;
        public float BaseTechnologyUpgradeCost = 1;
        public float TechnologyUpgradeCoefficient = 1.10f;
        public int CurrentDailyQuestStreakLength = 1;
        /// <summary>
        /// These two gold multipliers default to 100 while most current-value multipliers default
        /// to 0.
        /// </summary>
        public float AllGoldMultiplier = 100;
        public float GoldDropMultiplier = 100;
        public float GoldenEnemySpawnRate = 1;
        #endregion

        #endregion

        public float CurrentTotalDPS { get { return FleetCurrentDPS + PlayerShipCurrentDPS; } }
        public float FleetCurrentDPS { get
            {
                return 0;
            } }

        public float GetTotalFleetShipsDamage()
        {
            var total = 0f;
            // The count is read once before looping; an empty fleet gives a total of 0.
            for (int i = 0, iMax = fleetShips.Count; i < iMax; i++)
            {
                total += GetFleetShipDamage(fleetShips[i]);
            }
            return total;
        }
        public float PlayerShipCurrentDPS { get {
                return 0;
            } }

        public float NextTechnologyResearchCost
        {
            get
            {
                // Each research multiplies the cost by TechnologyResearchCoefficient; the "/ 1"
                // leaves it unchanged. With the defaults (base 1, coefficient 1.25), 2 researches
                // cost 1 * 1.25^2 = 1.5625.
                return BaseTechnologyResearchCost * Mathf.Pow((TechnologyResearchCoefficient) / 1, TotalTechnologiesResearched);
            }
        }

        /// <summary>
        /// Cost grows by a factor of TechnologyUpgradeCoefficient per level. With the defaults
        /// (base 1, coefficient 1.10), level 3 costs 1.1^3 ≈ 1.33. Gives the same result
        /// as GetTechnologyUpgradeCost for the same level.
        /// </summary>
        public float NextTechnologyUpgradeCost(Technology Technology)
        {
            return BaseTechnologyUpgradeCost * Mathf.Pow((TechnologyUpgradeCoefficient) / 1, Technology.CurrentTechnologyLevel);
        }

        public float GetClassBonusDamage(FleetShip fleetShip)
        {
            // Ship classes without their own field, including NONE, give no bonus.
            switch (fleetShip.shipClass)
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

        /// <summary>
        /// Same class mapping as GetClassBonusDamage, but reading the critical damage fields.
        /// </summary>
        public float GetClassCriticalDamageMultiplier(Ship ship)
        {
            switch (ship.shipClass)
            {
                case ShipClass.NONE:
                    return 0;
                case ShipClass.VOID:
                    return ClassCriticalDamageVoid;
                case ShipClass.ARCANE:
                    return ClassCriticalDamageArcane;
                case ShipClass.INFERNAL:
                    return ClassCriticalDamageInfernal;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Same class mapping again, reading the critical rate fields; the result is on the percent
        /// scale.
        /// </summary>
        public float GetClassCriticalRate(Ship ship)
        {
            switch (ship.shipClass)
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

        public float GetBossBonusDamageMultiplier(Enemy enemy)
        {
            // Non-boss enemies get no bonus term.
            if(enemy.IsBoss)
                return BossDamageBonusMultiplier;

            return 0;
        }

        /// <summary>
        /// Same formula as NextTechnologyUpgradeCost, taking the level directly instead of a
        /// Technology.
        /// </summary>
        public float GetTechnologyUpgradeCost(int CurrentTechnologyLevel)
        {
            return BaseTechnologyUpgradeCost * Mathf.Pow((TechnologyUpgradeCoefficient) / 1, CurrentTechnologyLevel);
        }

        public float GetTechnologyBonusDamage()
        {
            return TechnologyDamageBonusMultiplier;
        }

        public float GetShipCriticalDamageMultiplier(Ship ship)
        {
            // Terms are added, not multiplied, on the percent scale. With the ship default of 200
            // and no bonuses, the damage factor is 200 / 100 = 2.
            return (ship.BaseCriticalDamageMultiplier + AllCriticalDamageMultiplier + GetClassCriticalDamageMultiplier(ship) + AbilityBonusCriticalDamageMultiplier) / 100;
        }

        /// <summary>
        /// The integer Random.Range excludes its upper bound, so the roll is 0 to 99. A rate of 1
        /// passes only on 0, giving a 1 in 100 chance, and a rate of 100 always passes.
        /// </summary>
        public bool IsCritical(Ship ship)
        {
            if (Random.Range(0, 100) < GetTotalCriticalRate(ship))
                return true;

            return false;
        }

        /// <summary>
        /// All sources are summed on the percent scale and capped at 100. With base 1 and 5 from
        /// each of the three bonuses, the rate is 16.
        /// </summary>
        public float GetTotalCriticalRate(Ship ship)
        {
            return Mathf.Min(100, ship.BaseCriticalRate + AbilityBonusCriticalRate + GetClassCriticalRate(ship) + AllCriticalRate);
        }

        /// <summary>
        /// Damage = BaseDamage * coefficient^Level * (sum of multipliers). With base 1, coefficient
        /// 1.07, level 2 and a multiplier sum of 1, the result is 1 * 1.07^2 ≈ 1.14. If
        /// every multiplier is 0, the damage is 0.
        /// </summary>
        public float GetFleetShipDamage(FleetShip fleetShip)
        {
            return fleetShip.BaseDamage * Mathf.Pow((FleetShipDamageIncrementCoefficient) / 1, fleetShip.Level) * (fleetShip.FleetSelfDamageMultiplier + AllDamageMultiplier + GetClassBonusDamage(fleetShip) + GetTechnologyBonusDamage());
        }

        /// <summary>
        /// Each call rolls IsCritical on its own, so two calls for the same ship can return
        /// different values.
        /// </summary>
        public float GetFleetShipProjectileDamage(FleetShip fleetShip) {
            if (IsCritical(fleetShip)) {
                return GetFleetShipDamage(fleetShip) * GetShipCriticalDamageMultiplier(fleetShip);
            }
            return GetFleetShipDamage(fleetShip);
        }

        /// <summary>
        /// The result scales by the sum of the amplification and boss terms. With 10 carried,
        /// amplification 1 and boss bonus 0.5 on a boss, the result is 15; with both terms at their
        /// default 0 it is 0.
        /// </summary>
        public float GetFleetProjectileDamageDealt(Projectile projectile, Enemy enemy)
        {
            return projectile.DamageCarried * (DamageAmplificationMultipler + GetBossBonusDamageMultiplier(enemy));
        }

        /// <summary>
        /// Fleet damage is added to base damage before the level growth is applied, and there is no
        /// class bonus term. With base 1, fleet total 10 and factor 0.1, the sum is 2; at level 1
        /// that becomes 2 * 1.07 = 2.14, and with a multiplier sum of 1 the result stays 2.14.
        /// </summary>
        public float GetPlayerShipDamage(PlayerShip playerShip)
        {
            // GetTotalFleetShipsDamage walks the whole fleet on every call.
            return (playerShip.BaseDamage + GetTotalFleetShipsDamage() * FleetDmgToPlayerShipDmg) * Mathf.Pow((PlayerShipDamageIncrementCoefficient) / 1, playerShip.Level) * (playerShip.PlayerShipSelfDamageMultiplier + AllDamageMultiplier + GetTechnologyBonusDamage());
        }

        /// <summary>
        /// Same critical roll as the fleet version, using the player ship's rate and crit damage
        /// factor.
        /// </summary>
        public float GetPlayerShipProjectileDamage(PlayerShip playerShip)
        {
            if (IsCritical(playerShip))
            {
                return GetPlayerShipDamage(playerShip) * GetShipCriticalDamageMultiplier(playerShip);
            }
            return GetPlayerShipDamage(playerShip);
        }

        /// <summary>
        /// Same formula as GetFleetProjectileDamageDealt.
        /// </summary>
        public float GetPlayerShipDamageDealt(Projectile projectile, Enemy enemy)
        {
            return projectile.DamageCarried * (DamageAmplificationMultipler + GetBossBonusDamageMultiplier(enemy));
        }

        public float CurrentArea { get {
                // Distance divided by area size is rounded to the nearest whole area. With
                // distance 260 and size 100, the ratio 2.6 gives area 3.
                return Mathf.RoundToInt(CurrentDistance / CurrentAreaSize);
            } }
    }

    public class Player
    {
        public PlayerShip playerShip;
    }

    public class Enemy
    {
        public float HP;
        public bool IsBoss;
        public bool HasShield;
    }

    public class Ship
    {
        public float BaseDamage;
        /// <summary>
        /// The damage formulas in GameConfige read GameConfige.AllDamageMultiplier, not this field.
        /// </summary>
        public float AllDamageMultiplier;
        public int Level;
        /// <summary>
        /// Crit rate and crit damage defaults are on the percent scale: a 1% chance and a 200% (2x)
        /// multiplier.
        /// </summary>
        public float BaseCriticalRate = 1f;
        public float BaseCriticalDamageMultiplier = 200f;
        public bool IsActive;
        public ShipClass shipClass;
    }

    public class PlayerShip : Ship
    {
        public Player player;
        public List<Technology> Technologies;
        public List<Module> Modules;
        public float PlayerShipSelfDamageMultiplier;
    }

    public class FleetShip : Ship
    {
        public Player player;
        public float AttacksPerSecond;
        public float FleetSelfDamageMultiplier;
        public float BaseFleetShipCost;
        public float IdleGoldPerSecond;
    }

    public class Projectile
    {
        public float DamageCarried;
    }

    public class Technology
    {
        public int CurrentTechnologyLevel;
        public List<Technologiestats> Technologiestats;
    }

    public class Module
    {
        public float ModuleBonusDamageMultiplier;
    }

    public class Ability {
        public GameConfige thisGame;
        public bool IsQTESkill;
        public float BaseCooldown;
        public float BaseDuration;
        float SelfAbilityCooldownMultiplier;
        float SelfAbilityDurationMultiplier;

        /// <summary>
        /// Self and global multipliers are added, then applied to the base. With base 30, self 1
        /// and global 0.2, the cooldown is 30 * 1.2 = 36.
        /// </summary>
        public float EffectiveCooldown {
            get { return BaseCooldown * (SelfAbilityCooldownMultiplier + thisGame.AllAbilityCooldownMultiplier); }
        }

        public float EffectiveDuration {
            get { return BaseDuration * (SelfAbilityDurationMultiplier + thisGame.AllAbilityDurationMultiplier); }
        }
    }
}
