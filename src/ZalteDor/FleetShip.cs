/*
 * Computes a fleet ship's combat numbers and upgrade prices by combining its own base fields with
 * global multipliers read from Game.Instance. Damage, critical rate and critical multiplier each
 * add the ship's own bonus to global and class terms. GetProjectileDamage rolls a critical hit
 * from these terms, and GetShipDPS multiplies attack rate by non-critical damage. Activate and
 * Deactivate forward to every perk in FleetShipUpgradePerks, and those perks add to or subtract
 * from this ship's bonus fields and the global ones, so the two calls have to come in matched
 * pairs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace ZalteDor
{
    public class FleetShip : Ship
    {
        public float BaseAttacksPerSecond; // base attack speed.
        public float BonusAttackSpeed;
        public float IdleGoldPerSecond;

        public List<FleetShipUpgradePerk> FleetShipUpgradePerks;


        public float AttacksPerSecond
        {
            get
            {
                // The multiplier is a sum, not a product: for example base 2, bonus 1, class 0.5
                // and global 0.5 give 2 × 2 = 4 attacks per second.
                float attackSpeedMultiplier = BonusAttackSpeed;

                // Ship classes other than the three listed get no class term.
                switch (shipClass)
                {
                    case ShipClass.ARCANE:
                        attackSpeedMultiplier += Game.Instance.ClassASMultiplierArcane;
                        break;
                    case ShipClass.VOID:
                        attackSpeedMultiplier += Game.Instance.ClassASMultiplierVoid;
                        break;
                    case ShipClass.INFERNAL:
                        attackSpeedMultiplier += Game.Instance.ClassASMultiplierInfernal;
                        break;
                }

                attackSpeedMultiplier += Game.Instance.AllASMultiplier;

                return BaseAttacksPerSecond * attackSpeedMultiplier;
            }
        }

        public void Activate()
        {
            foreach (FleetShipUpgradePerk perk in FleetShipUpgradePerks)
            {
                perk.Activate();
            }
        }

        public void Deactivate()
        {
            foreach (FleetShipUpgradePerk perk in FleetShipUpgradePerks)
            {
                perk.Deactivate();
            }
        }

        public override float GetProjectileDamage()
        {
            // Range(0, 100) with ints yields 0 to 99, so a rate of 25 crits on 25 of the 100
            // values. The rate is capped at 100, which always crits, and a rate of 0 or below
            // never does.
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
            return Mathf.Min(100,BaseCriticalRate + Game.Instance.AllCriticalRateFromAbility + Game.Instance.GetClassCriticalRate(shipClass) + Game.Instance.AllCriticalRate);
        }

        public override float GetDamage()
        {
            return Game.Instance.GetCompoundedValue(BaseDamage, ShipDamageIncrementCoefficient, Level) * (BonusDamageMultiplier + Game.Instance.AllDamageMultiplier + Game.Instance.GetClassBonusDamage(shipClass));
        }

        public override float GetShipCriticalDamageMultiplier()
        {
            return BaseCriticalDamageMultiplier + Game.Instance.AllCriticalDamageMultiplier + Game.Instance.GetClassCriticalDamageMultiplier(shipClass) + Game.Instance.AllCriticalDamageMultiplierFromAbility;
        }

        public float GetMilestoneUpgradeCost(int milestoneIndex)
        {
            // Prices the level stored in FleetUpgradeMilestones at milestoneIndex, scaled by the
            // milestone cost multiplier; the index must lie within that list.
            return GetUpgradeCost(Game.Instance.FleetUpgradeMilestones[milestoneIndex]) * Game.Instance.FleetUpgradeMilestoneCostMultiplier;
        }

        public override float GetNextUpgradeCost()
        {
            return GetUpgradeCost(Level);
        }

        private float GetUpgradeCost(int specificLevel)
        {
            // Multiplying by the reciprocal divides by UpgradeDiscount, so a discount of 2 halves
            // the cost.
            return Game.Instance.GetCompoundedValue (BaseShipCost, ShipUpgradeCostCoefficient, specificLevel) * (1f/Game.Instance.UpgradeDiscount);
        }



        public override float GetShipDPS()
        {
            // Uses GetDamage rather than GetProjectileDamage, so critical hits are not part of
            // this figure.
            return AttacksPerSecond * GetDamage();
        }
    }
}
