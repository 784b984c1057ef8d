/*
 * Holds one leveled perk whose current amount is added to exactly one of many bonus fields, chosen
 * by UniqueStat. Most of those fields are in GameManager.Instance.GameBonuses; the ability ones
 * are on abilities held by AbilityManager.Instance. LevelUp first calls RemovePerkBenefits to
 * subtract the old amount and zero it, then recomputes the amount and adds it, so each target
 * field carries only this perk's latest value. The two switches mirror each other case by case,
 * and a change to one must be matched in the other.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class UniqueTechnologyPerk
{
    /// <summary>
    /// If this is changed while Amount is nonzero, RemovePerkBenefits subtracts from the new field
    /// rather than from the one that received the amount.
    /// </summary>
    public UniqueTechnologyType UniqueStat;
    /// <summary>
    /// Per-level step; the amount scales linearly with level.
    /// </summary>
    public ObscuredFloat IncrementAmount;

    /// <summary>
    /// Value currently added to the target field, kept so RemovePerkBenefits can subtract exactly
    /// what LevelUp added.
    /// </summary>
    private ObscuredFloat _amount;

    #region Constructors
    public UniqueTechnologyPerk(UniqueTechnologyPerkData perkData)
    {
        UniqueStat = perkData.UniqueStat;
        IncrementAmount = perkData.IncrementAmount;
        // Starting at zero means the RemovePerkBenefits call inside the first LevelUp subtracts
        // nothing.
        _amount = 0;
    }
    #endregion

    #region Properties
    public ObscuredFloat Amount
    {
        get
        {
            return _amount;
        }
    }
    #endregion
    #region Methods
    /// <summary>
    /// Returns what LevelUp(currentLvl + 1) would set: IncrementAmount 0.1 at currentLvl 3 gives 4
    /// × 0.1 = 0.4. The offset is one less than in CommonTechnologyPerk because level 0 here grants
    /// nothing.
    /// </summary>
    public float GetNextLevelAmount(int currentLvl)
    {
        return (currentLvl + 1) * IncrementAmount;
    }
    /// <summary>
    /// curLevel is the level being applied, not the previous one; calling LevelUp twice with the
    /// same level leaves the field unchanged, since the second call removes and re-adds the same
    /// amount.
    /// </summary>
    public void LevelUp(int curLevel)
    {

        // Removal must come before _amount changes, since it subtracts the old Amount; swapping
        // these lines would subtract the new value and leave the old one in place.
        RemovePerkBenefits();
        // Level 0 grants nothing: IncrementAmount 0.1 at curLevel 3 gives 0.3, and a later
        // LevelUp(4) swaps that 0.3 for 0.4 in the target field.
        _amount = curLevel * IncrementAmount;
        // Enum values with no case leave every field unchanged, yet _amount is still set, so a
        // later RemovePerkBenefits also subtracts nothing for them.
        switch (UniqueStat)
        {
            case UniqueTechnologyType.NONE:
                break;
            // This one target sits on the nested PlayerShipBonus object instead of directly on
            // GameBonuses.
            case UniqueTechnologyType.PlayerShipDamageMultiplier:
                GameManager.Instance.GameBonuses.PlayerShipBonus.BonusDamageMultiplier += Amount;
                break;
            // Critical-rate bonuses come in one field per class, Arcane, Void and Infernal, plus
            // the all-class field further down; each perk type feeds only its own field.
            case UniqueTechnologyType.ClassCriticalRateArcane:
                GameManager.Instance.GameBonuses.BonusClassCriticalRateArcane += Amount;
                break;
            case UniqueTechnologyType.ClassCriticalRateVoid:
                GameManager.Instance.GameBonuses.BonusClassCriticalRateVoid += Amount;
                break;
            case UniqueTechnologyType.ClassCriticalRateInfernal:
                GameManager.Instance.GameBonuses.BonusClassCriticalRateInfernal += Amount;
                break;
            // Same per-class layout for critical damage multipliers; AllCriticalDamageMultiplier
            // below is the all-class counterpart.
            case UniqueTechnologyType.ClassCriticalDamageMultiplierArcane:
                GameManager.Instance.GameBonuses.BonusClassCriticalDamageMultiplierArcane += Amount;
                break;
            case UniqueTechnologyType.ClassCriticalDamageMultiplierVoid:
                GameManager.Instance.GameBonuses.BonusClassCriticalDamageMultiplierVoid += Amount;
                break;
            case UniqueTechnologyType.ClassCriticalDamageMultiplierInfernal:
                GameManager.Instance.GameBonuses.BonusClassCriticalDamageMultiplierInfernal += Amount;
                break;
            // All-class critical rate, separate from the per-class fields above; a perk of one
            // type never touches another type's field.
            case UniqueTechnologyType.AllCriticalRate:
                GameManager.Instance.GameBonuses.BonusAllCriticalRate += Amount;
                break;
            case UniqueTechnologyType.AllCriticalDamageMultiplier:
                GameManager.Instance.GameBonuses.BonusAllCriticalDamageMultiplier += Amount;
                break;
            // The AS multipliers follow the same pattern: one all-class field, then one per class.
            case UniqueTechnologyType.AllASMultiplier:
                GameManager.Instance.GameBonuses.BonusAllASMultiplier += Amount;
                break;
            case UniqueTechnologyType.ClassASMultiplierArcane:
                GameManager.Instance.GameBonuses.BonusClassASMultiplierArcane += Amount;
                break;
            case UniqueTechnologyType.ClassASMultiplierVoid:
                GameManager.Instance.GameBonuses.BonusClassASMultiplierVoid += Amount;
                break;
            case UniqueTechnologyType.ClassASMultiplierInfernal:
                GameManager.Instance.GameBonuses.BonusClassASMultiplierInfernal += Amount;
                break;
            // From here the targets are ability objects on AbilityManager.Instance rather than
            // GameBonuses, so that singleton and each ability must exist whenever LevelUp or
            // RemovePerkBenefits runs.
            case UniqueTechnologyType.LaserCooldownReductionMultiplier:
                AbilityManager.Instance.LaserAbility.PercentageCooldownReduction += Amount;
                break;
            case UniqueTechnologyType.SalvoCooldownReductionMultiplier:
                AbilityManager.Instance.MissileSalvoAbility.PercentageCooldownReduction += Amount;
                break;
            case UniqueTechnologyType.BuffCooldownReductionMultiplier:
                AbilityManager.Instance.BuffAbility.PercentageCooldownReduction += Amount;
                break;
            case UniqueTechnologyType.DebuffCooldownReductionMultiplier:
                AbilityManager.Instance.DebuffAbility.PercentageCooldownReduction += Amount;
                break;
            case UniqueTechnologyType.DoubleAtkCooldownReductionMultiplier:
                AbilityManager.Instance.DoubleAttackAbility.PercentageCooldownReduction += Amount;
                break;
            case UniqueTechnologyType.SpiritBombCooldownReductionMultiplier:
                AbilityManager.Instance.SpiritBombAbility.PercentageCooldownReduction += Amount;
                break;
            // Duration perks add to PercentageEffectTimeIncrease of the same six abilities whose
            // cooldowns the cases above adjust.
            case UniqueTechnologyType.LaserDurationMultiplier:
                AbilityManager.Instance.LaserAbility.PercentageEffectTimeIncrease += Amount;
                break;
            case UniqueTechnologyType.SalvoDurationMultiplier:
                AbilityManager.Instance.MissileSalvoAbility.PercentageEffectTimeIncrease += Amount;
                break;
            case UniqueTechnologyType.BuffDurationMultiplier:
                AbilityManager.Instance.BuffAbility.PercentageEffectTimeIncrease += Amount;
                break;
            case UniqueTechnologyType.DebuffDurationMultiplier:
                AbilityManager.Instance.DebuffAbility.PercentageEffectTimeIncrease += Amount;
                break;
            case UniqueTechnologyType.DoubleAtkDurationMultiplier:
                AbilityManager.Instance.DoubleAttackAbility.PercentageEffectTimeIncrease += Amount;
                break;
            case UniqueTechnologyType.SpiritBombDurationMultiplier:
                AbilityManager.Instance.SpiritBombAbility.PercentageEffectTimeIncrease += Amount;
                break;
            // Unlike the other SpiritBomb cases, this feeds its per-tap bonus percentage instead
            // of a timing value.
            case UniqueTechnologyType.SpiritBombGoldMultiplier:
                AbilityManager.Instance.SpiritBombAbility.BonusPercentageIncreasePerTap += Amount;
                break;
            // The remaining cases return to GameBonuses and cover boss, gold, spawn-rate and
            // payout bonuses, each with its own field.
            case UniqueTechnologyType.BossHPReduction:
                GameManager.Instance.GameBonuses.BonusBossHPReduction += Amount;
                break;
            case UniqueTechnologyType.GoldDropMultiplier:
                GameManager.Instance.GameBonuses.BonusGoldDropMultiplier += Amount;
                break;
            // Double QTE spawn rate and QTE spawn rate further down are separate fields with
            // separate perk types.
            case UniqueTechnologyType.DoubleQTESpawnRate:
                GameManager.Instance.GameBonuses.BonusDoubleQTESpawnRate += Amount;
                break;
            // The enum name and the field name differ here; the field written is
            // BonusBossTimerMultiplier.
            case UniqueTechnologyType.BossTimerIncrement:
                GameManager.Instance.GameBonuses.BonusBossTimerMultiplier += Amount;
                break;
            // BonusAllGoldMultiplier is distinct from the gold drop, boss gold drop, golden enemy
            // gold drop and idle gold fields; each gold perk type writes only its own field.
            case UniqueTechnologyType.AllGoldMultiplier:
                GameManager.Instance.GameBonuses.BonusAllGoldMultiplier += Amount;
                break;
            case UniqueTechnologyType.UpgradeDiscount:
                GameManager.Instance.GameBonuses.BonusUpgradeDiscount += Amount;
                break;
            case UniqueTechnologyType.QTESpawnRate:
                GameManager.Instance.GameBonuses.BonusQTESpawnRate += Amount;
                break;
            case UniqueTechnologyType.BossGoldDrop:
                GameManager.Instance.GameBonuses.BonusBossGoldDropMultiplier += Amount;
                break;
            case UniqueTechnologyType.GoldenEnemySpawnRate:
                GameManager.Instance.GameBonuses.BonusGoldenEnemySpawnRate += Amount;
                break;
            // This field takes whole numbers, so the amount is rounded; Mathf.RoundToInt rounds
            // halves to even, so 2.5 adds 2, 3.5 adds 4 and 0.4 adds nothing. RemovePerkBenefits
            // rounds the same unchanged Amount, so the add and the subtract cancel exactly.
            case UniqueTechnologyType.AreaSizeReduction:
                GameManager.Instance.GameBonuses.BonusAreaSizeReduction += Mathf.RoundToInt(Amount);
                break;
            case UniqueTechnologyType.GoldenEnemyGoldDropMultiplier:
                GameManager.Instance.GameBonuses.BonusGoldenEnemyGoldDropMultiplier += Amount;
                break;
            // Rounded the same way as the area size reduction above.
            case UniqueTechnologyType.StartDistanceReduction:
                GameManager.Instance.GameBonuses.BonusStartingDistanceReduction += Mathf.RoundToInt(Amount);
                break;
            case UniqueTechnologyType.FleetDmgToPlayerShipDmg:
                GameManager.Instance.GameBonuses.BonusFleetToPlayerShipDamageMultiplier += Amount;
                break;
            case UniqueTechnologyType.IdleGoldMultiplier:
                GameManager.Instance.GameBonuses.BonusIdleGoldMultiplier += Amount;
                break;
            case UniqueTechnologyType.CrystalsDropRate:
                GameManager.Instance.GameBonuses.BonusCrystalDropRate += Amount;
                break;
            case UniqueTechnologyType.CreditPayoutMultiplier:
                GameManager.Instance.GameBonuses.BonusCreditPayoutMultiplier += Amount;
                break;
        }
    }

    /// <summary>
    /// Subtracts Amount from the field UniqueStat selects, then zeroes it, so calling it twice in a
    /// row is harmless: the second pass subtracts zero. LevelUp relies on it to clear the previous
    /// level's value; calling it alone switches the perk's bonus off until the next LevelUp.
    /// </summary>
    public void RemovePerkBenefits()
    {
        // Each case must target exactly the field that LevelUp's matching case adds to; a
        // mismatched pair would leave one field growing and another shrinking with every level.
        switch (UniqueStat)
        {
            case UniqueTechnologyType.NONE:
                break;
            case UniqueTechnologyType.PlayerShipDamageMultiplier:
                GameManager.Instance.GameBonuses.PlayerShipBonus.BonusDamageMultiplier -= Amount;
                break;
            case UniqueTechnologyType.ClassCriticalRateArcane:
                GameManager.Instance.GameBonuses.BonusClassCriticalRateArcane -= Amount;
                break;
            case UniqueTechnologyType.ClassCriticalRateVoid:
                GameManager.Instance.GameBonuses.BonusClassCriticalRateVoid -= Amount;
                break;
            case UniqueTechnologyType.ClassCriticalRateInfernal:
                GameManager.Instance.GameBonuses.BonusClassCriticalRateInfernal -= Amount;
                break;
            case UniqueTechnologyType.ClassCriticalDamageMultiplierArcane:
                GameManager.Instance.GameBonuses.BonusClassCriticalDamageMultiplierArcane -= Amount;
                break;
            case UniqueTechnologyType.ClassCriticalDamageMultiplierVoid:
                GameManager.Instance.GameBonuses.BonusClassCriticalDamageMultiplierVoid -= Amount;
                break;
            case UniqueTechnologyType.ClassCriticalDamageMultiplierInfernal:
                GameManager.Instance.GameBonuses.BonusClassCriticalDamageMultiplierInfernal -= Amount;
                break;
            case UniqueTechnologyType.AllCriticalRate:
                GameManager.Instance.GameBonuses.BonusAllCriticalRate -= Amount;
                break;
            case UniqueTechnologyType.AllCriticalDamageMultiplier:
                GameManager.Instance.GameBonuses.BonusAllCriticalDamageMultiplier -= Amount;
                break;
            case UniqueTechnologyType.AllASMultiplier:
                GameManager.Instance.GameBonuses.BonusAllASMultiplier -= Amount;
                break;
            case UniqueTechnologyType.ClassASMultiplierArcane:
                GameManager.Instance.GameBonuses.BonusClassASMultiplierArcane -= Amount;
                break;
            case UniqueTechnologyType.ClassASMultiplierVoid:
                GameManager.Instance.GameBonuses.BonusClassASMultiplierVoid -= Amount;
                break;
            case UniqueTechnologyType.ClassASMultiplierInfernal:
                GameManager.Instance.GameBonuses.BonusClassASMultiplierInfernal -= Amount;
                break;
            // Cooldown and duration cases below subtract from AbilityManager.Instance abilities,
            // matching LevelUp's targets case for case.
            case UniqueTechnologyType.LaserCooldownReductionMultiplier:
                AbilityManager.Instance.LaserAbility.PercentageCooldownReduction -= Amount;
                break;
            case UniqueTechnologyType.SalvoCooldownReductionMultiplier:
                AbilityManager.Instance.MissileSalvoAbility.PercentageCooldownReduction -= Amount;
                break;
            case UniqueTechnologyType.BuffCooldownReductionMultiplier:
                AbilityManager.Instance.BuffAbility.PercentageCooldownReduction -= Amount;
                break;
            case UniqueTechnologyType.DebuffCooldownReductionMultiplier:
                AbilityManager.Instance.DebuffAbility.PercentageCooldownReduction -= Amount;
                break;
            case UniqueTechnologyType.DoubleAtkCooldownReductionMultiplier:
                AbilityManager.Instance.DoubleAttackAbility.PercentageCooldownReduction -= Amount;
                break;
            case UniqueTechnologyType.SpiritBombCooldownReductionMultiplier:
                AbilityManager.Instance.SpiritBombAbility.PercentageCooldownReduction -= Amount;
                break;
            case UniqueTechnologyType.LaserDurationMultiplier:
                AbilityManager.Instance.LaserAbility.PercentageEffectTimeIncrease -= Amount;
                break;
            case UniqueTechnologyType.SalvoDurationMultiplier:
                AbilityManager.Instance.MissileSalvoAbility.PercentageEffectTimeIncrease -= Amount;
                break;
            case UniqueTechnologyType.BuffDurationMultiplier:
                AbilityManager.Instance.BuffAbility.PercentageEffectTimeIncrease -= Amount;
                break;
            case UniqueTechnologyType.DebuffDurationMultiplier:
                AbilityManager.Instance.DebuffAbility.PercentageEffectTimeIncrease -= Amount;
                break;
            case UniqueTechnologyType.DoubleAtkDurationMultiplier:
                AbilityManager.Instance.DoubleAttackAbility.PercentageEffectTimeIncrease -= Amount;
                break;
            case UniqueTechnologyType.SpiritBombDurationMultiplier:
                AbilityManager.Instance.SpiritBombAbility.PercentageEffectTimeIncrease -= Amount;
                break;
            case UniqueTechnologyType.SpiritBombGoldMultiplier:
                AbilityManager.Instance.SpiritBombAbility.BonusPercentageIncreasePerTap -= Amount;
                break;
            // Boss, gold and spawn cases subtract from GameBonuses just as LevelUp added to them.
            case UniqueTechnologyType.BossHPReduction:
                GameManager.Instance.GameBonuses.BonusBossHPReduction -= Amount;
                break;
            case UniqueTechnologyType.GoldDropMultiplier:
                GameManager.Instance.GameBonuses.BonusGoldDropMultiplier -= Amount;
                break;
            case UniqueTechnologyType.DoubleQTESpawnRate:
                GameManager.Instance.GameBonuses.BonusDoubleQTESpawnRate -= Amount;
                break;
            case UniqueTechnologyType.BossTimerIncrement:
                GameManager.Instance.GameBonuses.BonusBossTimerMultiplier -= Amount;
                break;
            case UniqueTechnologyType.AllGoldMultiplier:
                GameManager.Instance.GameBonuses.BonusAllGoldMultiplier -= Amount;
                break;
            case UniqueTechnologyType.UpgradeDiscount:
                GameManager.Instance.GameBonuses.BonusUpgradeDiscount -= Amount;
                break;
            case UniqueTechnologyType.QTESpawnRate:
                GameManager.Instance.GameBonuses.BonusQTESpawnRate -= Amount;
                break;
            case UniqueTechnologyType.BossGoldDrop:
                GameManager.Instance.GameBonuses.BonusBossGoldDropMultiplier -= Amount;
                break;
            case UniqueTechnologyType.GoldenEnemySpawnRate:
                GameManager.Instance.GameBonuses.BonusGoldenEnemySpawnRate -= Amount;
                break;
            // Rounds the same Amount that LevelUp rounded, so the integer field drops by exactly
            // what it gained; 2.5 was added as 2 and is removed as 2.
            case UniqueTechnologyType.AreaSizeReduction:
                GameManager.Instance.GameBonuses.BonusAreaSizeReduction -= Mathf.RoundToInt(Amount);
                break;
            case UniqueTechnologyType.GoldenEnemyGoldDropMultiplier:
                GameManager.Instance.GameBonuses.BonusGoldenEnemyGoldDropMultiplier -= Amount;
                break;
            // Integer field again, rounded exactly as when it was added.
            case UniqueTechnologyType.StartDistanceReduction:
                GameManager.Instance.GameBonuses.BonusStartingDistanceReduction -= Mathf.RoundToInt(Amount);
                break;
            case UniqueTechnologyType.FleetDmgToPlayerShipDmg:
                GameManager.Instance.GameBonuses.BonusFleetToPlayerShipDamageMultiplier -= Amount;
                break;
            case UniqueTechnologyType.IdleGoldMultiplier:
                GameManager.Instance.GameBonuses.BonusIdleGoldMultiplier -= Amount;
                break;
            case UniqueTechnologyType.CrystalsDropRate:
                GameManager.Instance.GameBonuses.BonusCrystalDropRate -= Amount;
                break;
            case UniqueTechnologyType.CreditPayoutMultiplier:
                GameManager.Instance.GameBonuses.BonusCreditPayoutMultiplier -= Amount;
                break;
        }
        // Also makes Amount report zero to any reader until the next LevelUp.
        _amount = 0;
    }
    #endregion
}
