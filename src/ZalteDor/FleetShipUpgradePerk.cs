/*
 * Applies one stat bonus of a fleet ship upgrade: Activate adds Amount to the field chosen by
 * statType, and Deactivate subtracts the same Amount from that same field. Two stat types change
 * fields on FleetShipObject, which FleetShip.AttacksPerSecond and GetDamage read directly; the
 * rest change bonus fields on Game.Instance. Nothing records whether a perk is active, so each
 * Activate must be matched by exactly one Deactivate, and calling Activate twice applies the bonus
 * twice.
 */
namespace ZalteDor
{
    public class FleetShipUpgradePerk
    {
        public string name;
        /// <summary>
        /// Only read for SelfDamageMultiplier and AttackSpeed, so it must be set for those stat
        /// types; the other stat types never touch it.
        /// </summary>
        public FleetShip FleetShipObject;
        /// <summary>
        /// Selects which field Activate and Deactivate touch; NONE, and any value not listed in the
        /// switch, changes nothing.
        /// </summary>
        public FleetShipUpgradeStats statType;
        /// <summary>
        /// Added on Activate and subtracted on Deactivate; a negative value turns the perk into a
        /// penalty.
        /// </summary>
        public float Amount;

        public void Activate()
        {
            switch (statType)
            {
                case FleetShipUpgradeStats.NONE:
                    break;
                // Raises only the owning ship's multiplier, which FleetShip.GetDamage adds to the
                // global and class damage terms.
                case FleetShipUpgradeStats.SelfDamageMultiplier:
                    FleetShipObject.BonusDamageMultiplier += Amount;
                    break;
                case FleetShipUpgradeStats.AllDamageMultiplier:
                    Game.Instance.BonusAllDamageMultiplier += Amount;
                    break;
                case FleetShipUpgradeStats.ClassDamageMultiplierArcane:
                    Game.Instance.BonusClassDamageMultiplierArcane += Amount;
                    break;
                case FleetShipUpgradeStats.ClassDamageMultiplierVoid:
                    Game.Instance.BonusClassDamageMultiplierVoid += Amount;
                    break;
                case FleetShipUpgradeStats.ClassDamageMultiplierInfernal:
                    Game.Instance.BonusClassDamageMultiplierInfernal += Amount;
                    break;
                case FleetShipUpgradeStats.ClassCriticalRateArcane:
                    Game.Instance.BonusClassCriticalRateArcane += Amount;
                    break;
                case FleetShipUpgradeStats.ClassCriticalRateVoid:
                    Game.Instance.BonusClassCriticalRateVoid += Amount;
                    break;
                case FleetShipUpgradeStats.ClassCriticalRateInfernal:
                    Game.Instance.BonusClassCriticalRateInfernal += Amount;
                    break;
                case FleetShipUpgradeStats.ClassCriticalDamageMultiplierArcane:
                    Game.Instance.BonusClassCriticalDamageMultiplierArcane += Amount;
                    break;
                case FleetShipUpgradeStats.ClassCriticalDamageMultiplierVoid:
                    Game.Instance.BonusClassCriticalDamageMultiplierVoid += Amount;
                    break;
                case FleetShipUpgradeStats.ClassCriticalDamageMultiplierInfernal:
                    Game.Instance.BonusClassCriticalDamageMultiplierInfernal += Amount;
                    break;
                case FleetShipUpgradeStats.GoldDroppedMultiplier:
                    Game.Instance.BonusGoldDropMultiplier += Amount;
                    break;
                // Feeds the additive multiplier in FleetShip.AttacksPerSecond; for example Amount
                // 0.25 on a ship with base 2 raises its rate by 0.5 attacks per second.
                case FleetShipUpgradeStats.AttackSpeed:
                    FleetShipObject.BonusAttackSpeed += Amount;
                    break;
            }
        }

        /// <summary>
        /// Mirrors Activate case for case; a case added to one switch must be added to the other
        /// with the opposite sign, or activating and then deactivating leaves the stat changed.
        /// </summary>
        public void Deactivate()
        {
            switch (statType)
            {
                case FleetShipUpgradeStats.NONE:
                    break;
                case FleetShipUpgradeStats.SelfDamageMultiplier:
                    FleetShipObject.BonusDamageMultiplier -= Amount;
                    break;
                case FleetShipUpgradeStats.AllDamageMultiplier:
                    Game.Instance.BonusAllDamageMultiplier -= Amount;
                    break;
                case FleetShipUpgradeStats.ClassDamageMultiplierArcane:
                    Game.Instance.BonusClassDamageMultiplierArcane -= Amount;
                    break;
                case FleetShipUpgradeStats.ClassDamageMultiplierVoid:
                    Game.Instance.BonusClassDamageMultiplierVoid -= Amount;
                    break;
                case FleetShipUpgradeStats.ClassDamageMultiplierInfernal:
                    Game.Instance.BonusClassDamageMultiplierInfernal -= Amount;
                    break;
                case FleetShipUpgradeStats.ClassCriticalRateArcane:
                    Game.Instance.BonusClassCriticalRateArcane -= Amount;
                    break;
                case FleetShipUpgradeStats.ClassCriticalRateVoid:
                    Game.Instance.BonusClassCriticalRateVoid -= Amount;
                    break;
                case FleetShipUpgradeStats.ClassCriticalRateInfernal:
                    Game.Instance.BonusClassCriticalRateInfernal -= Amount;
                    break;
                case FleetShipUpgradeStats.ClassCriticalDamageMultiplierArcane:
                    Game.Instance.BonusClassCriticalDamageMultiplierArcane -= Amount;
                    break;
                case FleetShipUpgradeStats.ClassCriticalDamageMultiplierVoid:
                    Game.Instance.BonusClassCriticalDamageMultiplierVoid -= Amount;
                    break;
                case FleetShipUpgradeStats.ClassCriticalDamageMultiplierInfernal:
                    Game.Instance.BonusClassCriticalDamageMultiplierInfernal -= Amount;
                    break;
                case FleetShipUpgradeStats.GoldDroppedMultiplier:
                    Game.Instance.BonusGoldDropMultiplier -= Amount;
                    break;
                case FleetShipUpgradeStats.AttackSpeed:
                    FleetShipObject.BonusAttackSpeed -= Amount;
                    break;
            }
        }
    }
}
