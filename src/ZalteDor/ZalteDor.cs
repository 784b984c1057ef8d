/*
 * Applies and removes stat bonuses on the shared Game singleton, the player's ship and individual
 * abilities. TechnologyPerk computes an amount from a level and adds it to, or subtracts it from,
 * one common stat and one unique stat. ModuleHandler passes activation requests to a Module, which
 * keeps one ModulePerk active at a time, and then recomputes a fleet-to-player-ship bonus from how
 * many modules are active. Every bonus is a running total, so each addition needs a matching
 * subtraction of the same value to undo it. Ability reads those totals when it computes its
 * cooldown and duration, and asks Game for its upgrade cost.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalteDor
{
    /// <summary>
    /// Holds one technology's two stat targets and its level-based amount. LevelUp and LevelDown
    /// use the same formula and switch on the same stats; one adds and the other subtracts.
    /// </summary>
    public class TechnologyPerk
    {
        /// <summary>
        /// Second target, applied after CommonStat with the same Amount; NONE or a value without a
        /// case changes nothing.
        /// </summary>
        public Technologiestats UniqueStat;
        /// <summary>
        /// First target; None or a value without a case changes nothing.
        /// </summary>
        public CommonTechnologiestats CommonStat;

        bool IsActivated = false;

        /// <summary>
        /// Result of the most recent LevelUp or LevelDown call, overwritten on every call, so it
        /// reflects only the level last passed in.
        /// </summary>
        public float Amount;
        /// <summary>
        /// Value at level 0. With BaseAmount 0.1 and IncrementAmount 0.05, level 0 gives 0.1 and
        /// level 2 gives 0.2.
        /// </summary>
        public float BaseAmount;
        /// <summary>
        /// Added once per level on top of BaseAmount. A negative value can make Amount negative,
        /// which turns the additions below into decreases.
        /// </summary>
        public float IncrementAmount;

        /// <summary>
        /// Recomputes Amount for curLevel and adds the whole value to each targeted total. It adds
        /// the level's full Amount, not the step from the previous level, so the running total
        /// depends on which curLevel the caller passes. With base 0.1 and increment 0.05,
        /// LevelUp(2) adds 0.2.
        /// </summary>
        public void LevelUp (int curLevel)
        {
            Amount = BaseAmount + curLevel * IncrementAmount;

            // Both switches run on every call, so a perk with both stats set moves two totals by
            // the same Amount.
            switch (CommonStat)
            {
                case CommonTechnologiestats.None:
                    break;
                case CommonTechnologiestats.AllDamageMultiplier:
                    Singleton<Game>.Instance.BonusAllDamageMultiplier += Amount;
                    break;
                case CommonTechnologiestats.ClassDamageMultiplierArcane:
                    Singleton<Game>.Instance.BonusClassDamageMultiplierArcane += Amount;
                    break;
                case CommonTechnologiestats.ClassDamageMultiplierVoid:
                    Singleton<Game>.Instance.BonusClassDamageMultiplierVoid += Amount;
                    break;
                case CommonTechnologiestats.ClassDamageMultiplierInfernal:
                    Singleton<Game>.Instance.BonusClassDamageMultiplierInfernal += Amount;
                    break;
                default:
                    break;
            }

            // Each case feeds exactly one running total; values without a case fall to default and
            // change nothing.
            switch (UniqueStat)
            {
                case Technologiestats.NONE:
                    break;
                case Technologiestats.PlayerShipDamageMultiplier:
                    // Writes to the player's ship instead of Game, so Game.player and its
                    // playerShip must already exist when this runs.
                    Singleton<Game>.Instance.player.playerShip.BonusDamageMultiplier += Amount;
                    break;
                case Technologiestats.ClassCriticalRateArcane:
                    Singleton<Game>.Instance.BonusClassCriticalRateArcane += Amount;
                    break;
                case Technologiestats.ClassCriticalRateVoid:
                    Singleton<Game>.Instance.BonusClassCriticalRateVoid += Amount;
                    break;
                case Technologiestats.ClassCriticalRateInfernal:
                    Singleton<Game>.Instance.BonusClassCriticalRateInfernal += Amount;
                    break;
                case Technologiestats.ClassCriticalDamageMultiplierArcane:
                    Singleton<Game>.Instance.BonusClassCriticalDamageMultiplierArcane += Amount;
                    break;
                case Technologiestats.ClassCriticalDamageMultiplierVoid:
                    Singleton<Game>.Instance.BonusClassCriticalDamageMultiplierVoid += Amount;
                    break;
                case Technologiestats.ClassCriticalDamageMultiplierInfernal:
                    Singleton<Game>.Instance.BonusClassCriticalDamageMultiplierInfernal += Amount;
                    break;
                case Technologiestats.AllCriticalRate:
                    Singleton<Game>.Instance.BonusAllCriticalRate += Amount;
                    break;
                case Technologiestats.AllCriticalDamageMultiplier:
                    Singleton<Game>.Instance.BonusAllCriticalDamageMultiplier += Amount;
                    break;
                case Technologiestats.AllASMultiplier:
                    Singleton<Game>.Instance.BonusAllASMultiplier += Amount;
                    break;
                case Technologiestats.ClassASMultiplierArcane:
                    Singleton<Game>.Instance.BonusClassASMultiplierArcane += Amount;
                    break;
                case Technologiestats.ClassASMultiplierVoid:
                    Singleton<Game>.Instance.BonusClassASMultiplierVoid += Amount;
                    break;
                case Technologiestats.ClassASMultiplierInfernal:
                    Singleton<Game>.Instance.BonusClassASMultiplierInfernal += Amount;
                    break;
                case Technologiestats.LaserCooldownReductionMultiplier:
                    // Abilities are located by id with List.Find, which returns null when no
                    // ability has that id; the member access would then throw
                    // NullReferenceException. If ids repeat, the first match gets the bonus.
                    // Ability.Cooldown scales its base by one minus this total.
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.Laser).BonusCooldownReductionMultiplier += Amount;
                    break;
                case Technologiestats.SalvoCooldownReductionMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.Salvo).BonusCooldownReductionMultiplier += Amount;
                    break;
                case Technologiestats.BuffCooldownReductionMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.Buff).BonusCooldownReductionMultiplier += Amount;
                    break;
                case Technologiestats.DebuffCooldownReductionMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.Debuff).BonusCooldownReductionMultiplier += Amount;
                    break;
                case Technologiestats.DoubleAtkCooldownReductionMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.DoubleAtk).BonusCooldownReductionMultiplier += Amount;
                    break;
                case Technologiestats.SpiritBombCooldownReductionMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.SpiritBomb).BonusCooldownReductionMultiplier += Amount;
                    break;
                case Technologiestats.LaserDurationMultiplier:
                    // Duration bonuses go to the same ability objects; Ability.Duration scales its
                    // base by one plus this total.
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.Laser).BonusDurationMultiplier += Amount;
                    break;
                case Technologiestats.SalvoDurationMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.Salvo).BonusDurationMultiplier += Amount;
                    break;
                case Technologiestats.BuffDurationMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.Buff).BonusDurationMultiplier += Amount;
                    break;
                case Technologiestats.DebuffDurationMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.Debuff).BonusDurationMultiplier += Amount;
                    break;
                case Technologiestats.DoubleAtkDurationMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.DoubleAtk).BonusDurationMultiplier += Amount;
                    break;
                case Technologiestats.SpiritBombDurationMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.SpiritBomb).BonusDurationMultiplier += Amount;
                    break;
                case Technologiestats.BossHPReduction:
                    Singleton<Game>.Instance.BonusBossHPReduction += Amount;
                    break;
                case Technologiestats.GoldDropMultiplier:
                    Singleton<Game>.Instance.BonusGoldDropMultiplier += Amount;
                    break;
                case Technologiestats.DoubleQTESpawnRate:
                    Singleton<Game>.Instance.BonusDoubleQTESpawnRate += Amount;
                    break;
                case Technologiestats.BossTimerIncrement:
                    Singleton<Game>.Instance.BonusBossTimerMultiplier += Amount;
                    break;
                case Technologiestats.AllGoldMultiplier:
                    Singleton<Game>.Instance.BonusAllGoldMultiplier += Amount;
                    break;
                case Technologiestats.UpgradeDiscount:
                    Singleton<Game>.Instance.BonusUpgradeDiscount += Amount;
                    break;
                case Technologiestats.QTESpawnRate:
                    Singleton<Game>.Instance.BonusQTESpawnRate += Amount;
                    break;
                case Technologiestats.BossGoldDrop:
                    Singleton<Game>.Instance.BonusBossGoldDropMultiplier += Amount;
                    break;
                case Technologiestats.GoldenEnemySpawnRate:
                    Singleton<Game>.Instance.BonusGoldenEnemySpawnRate += Amount;
                    break;
                case Technologiestats.AreaSizeReduction:
                    // Rounded to a whole number before it is added. Unity rounds halves to the
                    // even integer, so an Amount of 2.5 adds 2 and 3.5 adds 4.
                    Singleton<Game>.Instance.BonusAreaSizeReduction += Mathf.RoundToInt(Amount);
                    break;
                case Technologiestats.GoldenEnemyGoldDropMultiplier:
                    Singleton<Game>.Instance.BonusGoldenEnemyGoldDropMultiplier += Amount;
                    break;
                case Technologiestats.StartDistanceReduction:
                    Singleton<Game>.Instance.BonusStartingDistanceReduction += Amount;
                    break;
                case Technologiestats.FleetDmgToPlayerShipDmg:
                    // ModuleHandler.CalculateFleetToPlayerDamage writes to this same total but
                    // removes only its own share, so this perk's contribution stays in place.
                    Singleton<Game>.Instance.BonusFleetToPlayerShipDamageMultiplier += Amount;
                    break;
                case Technologiestats.IdleGoldMultiplier:
                    Singleton<Game>.Instance.BonusIdleGoldMultiplier += Amount;
                    break;
                case Technologiestats.CrystalsDropRate:
                    Singleton<Game>.Instance.BonusCrystalDropRate += Amount;
                    break;
                case Technologiestats.CreditPayoutMultiplier:
                    Singleton<Game>.Instance.BonusCreditPayoutMultiplier += Amount;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Mirror of LevelUp: recomputes Amount from its own curLevel and subtracts it from the
        /// same targets. To return a total to its earlier value, pass the curLevel that LevelUp
        /// received. LevelUp(2) followed by LevelDown(2), with base 0.1 and increment 0.05, adds
        /// 0.2 and then removes 0.2.
        /// </summary>
        public void LevelDown (int curLevel)
        {
            // Replaces whatever Amount LevelUp left behind, so no value carries over between the
            // two calls.
            Amount = BaseAmount + curLevel * IncrementAmount;

            switch (CommonStat)
            {
                case CommonTechnologiestats.None:
                    break;
                case CommonTechnologiestats.AllDamageMultiplier:
                    Singleton<Game>.Instance.BonusAllDamageMultiplier -= Amount;
                    break;
                case CommonTechnologiestats.ClassDamageMultiplierArcane:
                    Singleton<Game>.Instance.BonusClassDamageMultiplierArcane -= Amount;
                    break;
                case CommonTechnologiestats.ClassDamageMultiplierVoid:
                    Singleton<Game>.Instance.BonusClassDamageMultiplierVoid -= Amount;
                    break;
                case CommonTechnologiestats.ClassDamageMultiplierInfernal:
                    Singleton<Game>.Instance.BonusClassDamageMultiplierInfernal -= Amount;
                    break;
                default:
                    break;
            }

            switch (UniqueStat)
            {
                case Technologiestats.NONE:
                    break;
                case Technologiestats.PlayerShipDamageMultiplier:
                    // Needs player and playerShip to exist, as in LevelUp.
                    Singleton<Game>.Instance.player.playerShip.BonusDamageMultiplier -= Amount;
                    break;
                case Technologiestats.ClassCriticalRateArcane:
                    Singleton<Game>.Instance.BonusClassCriticalRateArcane -= Amount;
                    break;
                case Technologiestats.ClassCriticalRateVoid:
                    Singleton<Game>.Instance.BonusClassCriticalRateVoid -= Amount;
                    break;
                case Technologiestats.ClassCriticalRateInfernal:
                    Singleton<Game>.Instance.BonusClassCriticalRateInfernal -= Amount;
                    break;
                case Technologiestats.ClassCriticalDamageMultiplierArcane:
                    Singleton<Game>.Instance.BonusClassCriticalDamageMultiplierArcane -= Amount;
                    break;
                case Technologiestats.ClassCriticalDamageMultiplierVoid:
                    Singleton<Game>.Instance.BonusClassCriticalDamageMultiplierVoid -= Amount;
                    break;
                case Technologiestats.ClassCriticalDamageMultiplierInfernal:
                    Singleton<Game>.Instance.BonusClassCriticalDamageMultiplierInfernal -= Amount;
                    break;
                case Technologiestats.AllCriticalRate:
                    Singleton<Game>.Instance.BonusAllCriticalRate -= Amount;
                    break;
                case Technologiestats.AllCriticalDamageMultiplier:
                    Singleton<Game>.Instance.BonusAllCriticalDamageMultiplier -= Amount;
                    break;
                case Technologiestats.AllASMultiplier:
                    Singleton<Game>.Instance.BonusAllASMultiplier -= Amount;
                    break;
                case Technologiestats.ClassASMultiplierArcane:
                    Singleton<Game>.Instance.BonusClassASMultiplierArcane -= Amount;
                    break;
                case Technologiestats.ClassASMultiplierVoid:
                    Singleton<Game>.Instance.BonusClassASMultiplierVoid -= Amount;
                    break;
                case Technologiestats.ClassASMultiplierInfernal:
                    Singleton<Game>.Instance.BonusClassASMultiplierInfernal -= Amount;
                    break;
                case Technologiestats.LaserCooldownReductionMultiplier:
                    // Needs an ability with this id in Game.abilities, as in LevelUp; the first
                    // match is changed.
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.Laser).BonusCooldownReductionMultiplier -= Amount;
                    break;
                case Technologiestats.SalvoCooldownReductionMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.Salvo).BonusCooldownReductionMultiplier -= Amount;
                    break;
                case Technologiestats.BuffCooldownReductionMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.Buff).BonusCooldownReductionMultiplier -= Amount;
                    break;
                case Technologiestats.DebuffCooldownReductionMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.Debuff).BonusCooldownReductionMultiplier -= Amount;
                    break;
                case Technologiestats.DoubleAtkCooldownReductionMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.DoubleAtk).BonusCooldownReductionMultiplier -= Amount;
                    break;
                case Technologiestats.SpiritBombCooldownReductionMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.SpiritBomb).BonusCooldownReductionMultiplier -= Amount;
                    break;
                case Technologiestats.LaserDurationMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.Laser).BonusDurationMultiplier -= Amount;
                    break;
                case Technologiestats.SalvoDurationMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.Salvo).BonusDurationMultiplier -= Amount;
                    break;
                case Technologiestats.BuffDurationMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.Buff).BonusDurationMultiplier -= Amount;
                    break;
                case Technologiestats.DebuffDurationMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.Debuff).BonusDurationMultiplier -= Amount;
                    break;
                case Technologiestats.DoubleAtkDurationMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.DoubleAtk).BonusDurationMultiplier -= Amount;
                    break;
                case Technologiestats.SpiritBombDurationMultiplier:
                    Singleton<Game>.Instance.abilities.Find(item => item.id == (int)thisAbility.SpiritBomb).BonusDurationMultiplier -= Amount;
                    break;
                case Technologiestats.BossHPReduction:
                    Singleton<Game>.Instance.BonusBossHPReduction -= Amount;
                    break;
                case Technologiestats.GoldDropMultiplier:
                    Singleton<Game>.Instance.BonusGoldDropMultiplier -= Amount;
                    break;
                case Technologiestats.DoubleQTESpawnRate:
                    Singleton<Game>.Instance.BonusDoubleQTESpawnRate -= Amount;
                    break;
                case Technologiestats.BossTimerIncrement:
                    Singleton<Game>.Instance.BonusBossTimerMultiplier -= Amount;
                    break;
                case Technologiestats.AllGoldMultiplier:
                    Singleton<Game>.Instance.BonusAllGoldMultiplier -= Amount;
                    break;
                case Technologiestats.UpgradeDiscount:
                    Singleton<Game>.Instance.BonusUpgradeDiscount -= Amount;
                    break;
                case Technologiestats.QTESpawnRate:
                    Singleton<Game>.Instance.BonusQTESpawnRate -= Amount;
                    break;
                case Technologiestats.BossGoldDrop:
                    Singleton<Game>.Instance.BonusBossGoldDropMultiplier -= Amount;
                    break;
                case Technologiestats.GoldenEnemySpawnRate:
                    Singleton<Game>.Instance.BonusGoldenEnemySpawnRate -= Amount;
                    break;
                case Technologiestats.AreaSizeReduction:
                    // Rounds its own Amount separately, so the same curLevel rounds to the same
                    // integer LevelUp added.
                    Singleton<Game>.Instance.BonusAreaSizeReduction -= Mathf.RoundToInt(Amount);
                    break;
                case Technologiestats.GoldenEnemyGoldDropMultiplier:
                    Singleton<Game>.Instance.BonusGoldenEnemyGoldDropMultiplier -= Amount;
                    break;
                case Technologiestats.StartDistanceReduction:
                    Singleton<Game>.Instance.BonusStartingDistanceReduction -= Amount;
                    break;
                case Technologiestats.FleetDmgToPlayerShipDmg:
                    Singleton<Game>.Instance.BonusFleetToPlayerShipDamageMultiplier -= Amount;
                    break;
                case Technologiestats.IdleGoldMultiplier:
                    Singleton<Game>.Instance.BonusIdleGoldMultiplier -= Amount;
                    break;
                case Technologiestats.CrystalsDropRate:
                    Singleton<Game>.Instance.BonusCrystalDropRate -= Amount;
                    break;
                case Technologiestats.CreditPayoutMultiplier:
                    Singleton<Game>.Instance.BonusCreditPayoutMultiplier -= Amount;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Owns the module list and a count of successful activations. The count drives the fleet
    /// bonus, so it changes only when a module reports success.
    /// </summary>
    public class ModuleHandler
    {
        /// <summary>
        /// Indexed directly by ActivateModule and DectivateModule; an index outside the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public List<Module> Modules;

        /// <summary>
        /// Goes up only when Module.Activate returns true and down only when Module.Deactivate
        /// returns true. CalculateFleetToPlayerDamage uses it as the number of table entries to
        /// sum.
        /// </summary>
        public int ActivatedModules = 0;

        /// <summary>
        /// The fleet bonus this handler last added to Game. It is kept so the next recalculation
        /// can remove exactly that amount and leave other contributions alone.
        /// </summary>
        public float CurrentDamageAdded = 0;

        /// <summary>
        /// index picks the module and perkIndex picks the perk inside it. The bonus is recomputed
        /// even when activation fails; because the count is unchanged then, the total stays the
        /// same.
        /// </summary>
        public void ActivateModule (int index, int perkIndex)
        {
            if (Modules[index].Activate(perkIndex))
            {
                ActivatedModules++;
            }

            CalculateFleetToPlayerDamage();
        }

        /// <summary>
        /// Reverses ActivateModule for the module at index; the module itself remembers which perk
        /// to turn off.
        /// </summary>
        public void DectivateModule(int index)
        {
            if (Modules[index].Deactivate())
            {
                ActivatedModules--;
            }

            CalculateFleetToPlayerDamage();
        }

        /// <summary>
        /// Sums the first ActivatedModules entries of Game's table, so each extra active module
        /// adds the next entry, not a fixed step. With a table of 0.1, 0.2, 0.3 and two active
        /// modules, the sum is 0.3; if 0.1 was added before, the total rises by 0.2. The table
        /// needs at least ActivatedModules entries. With no active modules the sum is 0 and any
        /// earlier share is removed.
        /// </summary>
        public void CalculateFleetToPlayerDamage ()
        {
            float newDamageAdded = 0;

            for (int i = 0; i < ActivatedModules; i++)
            {
                newDamageAdded += Singleton<Game>.Instance.FleetDmgToPlayerShipDmgTable[i];
            }

            // Removing the old share before adding the new one makes repeated calls replace this
            // handler's contribution instead of stacking it.
            Singleton<Game>.Instance.BonusFleetToPlayerShipDamageMultiplier -= CurrentDamageAdded;
            Singleton<Game>.Instance.BonusFleetToPlayerShipDamageMultiplier += newDamageAdded;
            // Saved so the next call knows what to take back out.
            CurrentDamageAdded = newDamageAdded;
        }
    }

    /// <summary>
    /// Keeps at most one perk active, tracked by a flag and by the perk's index.
    /// </summary>
    public class Module
    {
        public string name;
        bool IsActivated = false;
        /// <summary>
        /// -1 means no perk is active; any other value is the position in ModulePerks that
        /// Deactivate will turn off.
        /// </summary>
        int ActivatedPerkIndex = -1;
        public List<ModulePerk> ModulePerks;

        /// <summary>
        /// Logs an error and returns false when the module or a perk is already active. Otherwise
        /// it records perkIndex and returns the result of the perk's own Activate.
        /// </summary>
        public bool Activate(int perkIndex)
        {
            if (IsActivated)
            {
                Debug.LogError("Module was already activated");
                return false;
            }

            if (ActivatedPerkIndex != -1)
            {
                Debug.LogError("A perk was already activated");
                return false;
            }

            IsActivated = true;
            // Stored so Deactivate can later reach the same perk.
            ActivatedPerkIndex = perkIndex;
            return ModulePerks[perkIndex].Activate();
        }

        /// <summary>
        /// Logs an error and returns false when nothing is active. Otherwise it clears the module
        /// and returns whether the perk itself deactivated.
        /// </summary>
        public bool Deactivate()
        {
            if (!IsActivated)
            {
                Debug.LogError("Module was never activated");
                return false;
            }

            if (ActivatedPerkIndex == -1)
            {
                Debug.LogError("No perk was ever activated");
                return false;
            }

            IsActivated = false;
            // The index is read before it is reset to -1, so the perk turned off is the one that
            // was turned on.
            bool result = ModulePerks[ActivatedPerkIndex].Deactivate();
            ActivatedPerkIndex = -1;
            return result;
        }
    }

    /// <summary>
    /// A single flat bonus that can be switched on and off. The flag stops the same Amount from
    /// being added twice in a row or removed twice in a row.
    /// </summary>
    public class ModulePerk
    {
        public ModuleUpgradeStats statType;
        /// <summary>
        /// Added on activation and subtracted on deactivation. If it changes while the perk is
        /// active, the difference stays in the total after deactivation.
        /// </summary>
        public float Amount;

        bool IsActivated = false;

        public bool Activate()
        {
            if (IsActivated)
            {
                Debug.LogError("This perk was already activated");
                return false;
            }

            // Set before the switch, so NONE and values without a case still count as active and
            // return true.
            IsActivated = true;

            switch (statType)
            {
                case ModuleUpgradeStats.NONE:
                    break;
                case ModuleUpgradeStats.SelfDamageMultiplier:
                    // Needs Game.player.playerShip to exist at activation time.
                    Singleton<Game>.Instance.player.playerShip.BonusDamageMultiplier += Amount;
                    break;
                case ModuleUpgradeStats.SelfCriticalRate:
                    Singleton<Game>.Instance.player.playerShip.BonusCritRate += Amount;
                    break;
                case ModuleUpgradeStats.SelfCriticalDamageMultiplier:
                    Singleton<Game>.Instance.player.playerShip.BonusCritDamageMultiplier += Amount;
                    break;
                case ModuleUpgradeStats.GoldDroppedMultiplier:
                    Singleton<Game>.Instance.BonusGoldDropMultiplier += Amount;
                    break;
                case ModuleUpgradeStats.DamageToBoss:
                    // A separate total from the player ship's own damage multiplier, kept on Game.
                    Singleton<Game>.Instance.BonusPlayerShipBossDamageMultiplier += Amount;
                    break;
                default:
                    break;
            }

            return true;
        }

        public bool Deactivate ()
        {
            // Returns false without touching any total, so a perk that was never activated cannot
            // subtract its Amount.
            if (!IsActivated)
            {
                Debug.LogError("This perk was never activated");
                return false;
            }

            // Cleared before the switch; NONE and values without a case still return true.
            IsActivated = false;

            switch (statType)
            {
                case ModuleUpgradeStats.NONE:
                    break;
                case ModuleUpgradeStats.SelfDamageMultiplier:
                    Singleton<Game>.Instance.player.playerShip.BonusDamageMultiplier -= Amount;
                    break;
                case ModuleUpgradeStats.SelfCriticalRate:
                    Singleton<Game>.Instance.player.playerShip.BonusCritRate -= Amount;
                    break;
                case ModuleUpgradeStats.SelfCriticalDamageMultiplier:
                    Singleton<Game>.Instance.player.playerShip.BonusCritDamageMultiplier -= Amount;
                    break;
                case ModuleUpgradeStats.GoldDroppedMultiplier:
                    Singleton<Game>.Instance.BonusGoldDropMultiplier -= Amount;
                    break;
                case ModuleUpgradeStats.DamageToBoss:
                    Singleton<Game>.Instance.BonusPlayerShipBossDamageMultiplier -= Amount;
                    break;
                default:
                    break;
            }

            return true;
        }
    }

    /// <summary>
    /// Holds an ability's base numbers plus bonus totals that perks write into. Cooldown and
    /// Duration are computed on every read, so bonus changes take effect immediately.
    /// </summary>
    public class Ability
    {
        public Player player;
        public string name;
        /// <summary>
        /// TechnologyPerk compares this with thisAbility values cast to int, so it must equal one
        /// of them for technology bonuses to reach this ability.
        /// </summary>
        public int id;
        public Game thisGame;
        public bool IsQTESkill = false;
        public float BaseCooldown;
        public float BaseDuration;
        public float BaseCost;
        /// <summary>
        /// Passed to Game.GetCompoundedValue, so the upgrade cost follows the current level.
        /// </summary>
        public int level = 0;

        /// <summary>
        /// Subtracted from 1 in Cooldown: 0 leaves the base unchanged, 0.25 turns 8 into 6, 1 gives
        /// 0, and any value above 1 gives a negative cooldown.
        /// </summary>
        public float BonusCooldownReductionMultiplier = 0;
        /// <summary>
        /// A running total from technology perks, added to 1 when Duration is read.
        /// </summary>
        public float BonusDurationMultiplier = 0;

        public float Cooldown
        {
            get
            {
                return BaseCooldown * (1 - BonusCooldownReductionMultiplier);
            }
        }
        public float Duration
        {
            get
            {
                // The bonus is added to 1, so a bonus of 0.2 turns a base of 10 into 12.
                return BaseDuration * (1 + BonusDurationMultiplier);
            }
        }

        /// <summary>
        /// Passes BaseCost, Game's AbilityUpgradeCostCoefficient and the current level to
        /// Game.GetCompoundedValue, which does the compounding; this method does not change level.
        /// </summary>
        public float GetUpgradeCost()
        {
            return Singleton<Game>.Instance.GetCompoundedValue(BaseCost, Singleton<Game>.Instance.AbilityUpgradeCostCoefficient, level);
        }
    }
}
