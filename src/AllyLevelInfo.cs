/*
 * Holds an ally ship's base damage, cost and critical stats and derives its damage at the current
 * and next level. Init stores the stats, then sets level 0; through LevelInfo.SetLevel that runs
 * ProcessLevels and fires the level-changed event, so both derived damage fields are filled when
 * Init returns.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


[System.Serializable]
public class AllyLevelInfo : LevelInfo
{
    public ShipClass Class;
    public ObscuredDouble BaseDamage;
    public ObscuredFloat DamageIncrementCoefficient;
    public ObscuredDouble BaseCost;
    public ObscuredFloat UpgradeCostCoefficient;
    public ObscuredFloat BaseCriticalRate;
    public ObscuredFloat BaseCriticalDamageMultiplier;
    public ObscuredDouble CurrentLevelDamage;
    public ObscuredDouble NextLevelDamage;

    public void Init(ShipClass shipClass, double baseDmg, float dmgCoEff, double baseCost, float upgradeCoEff,
        float baseCritChance, float baseCritMult)
    {
        Class = shipClass;

        BaseDamage = baseDmg;
        DamageIncrementCoefficient = dmgCoEff;
        BaseCost = baseCost;
        UpgradeCostCoefficient = upgradeCoEff;
        BaseCriticalRate = baseCritChance;
        BaseCriticalDamageMultiplier = baseCritMult;
        
        SetLevel(0); //also processes levels
    }
    
    public override void ProcessLevels()
    {
        if (Class == ShipClass.None)
        {
            // Current damage passes CurrentLevel - 1 and next damage passes CurrentLevel to
            // GetCompoundedValueSummated, so level 3 uses 2 and 3, and level 0 right after Init
            // uses -1 and 0. Both branches compute the same values, so Class does not change the
            // result.
            CurrentLevelDamage = ((double) BaseDamage).GetCompoundedValueSummated(DamageIncrementCoefficient, CurrentLevel - 1);
            NextLevelDamage = ((double) BaseDamage).GetCompoundedValueSummated(DamageIncrementCoefficient, CurrentLevel);
        }
        else
        {
            CurrentLevelDamage = ((double) BaseDamage).GetCompoundedValueSummated(DamageIncrementCoefficient, CurrentLevel - 1);
            NextLevelDamage = ((double) BaseDamage).GetCompoundedValueSummated(DamageIncrementCoefficient, CurrentLevel);
        }
    }
}
