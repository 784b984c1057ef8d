/*
 * Four obscured float bonus values for a ship: critical rate, critical damage multiplier, damage
 * multiplier and attack speed.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public class ShipSpecificBonuses
{
    public ObscuredFloat BonusCriticalRate;
    public ObscuredFloat BonusCriticalDamageMultiplier;
    public ObscuredFloat BonusDamageMultiplier;
    public ObscuredFloat BonusAttackSpeed;
}
