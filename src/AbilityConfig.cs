/*
 * Serialized data asset that groups per-ability tuning: one shared AbilityData shape (name, cost,
 * unlock level, cooldown and effect time) that subclasses extend with each ability's base value
 * and its increase per level.
 */
using UnityEngine;

public class AbilityConfig : ScriptableObject
{
	public LaserData laser;
	public SalvoData salvo;
	public BuffData buff;
	public DebuffData debuff;
	public DoubleAtkData doubleAttack;
	public SpiritBombData spiritBomb;
	/// <summary>
	/// GoldenEnemy and AutoTapper use the base AbilityData only, so they carry no ability-specific
	/// scaling fields.
	/// </summary>
	public AbilityData GoldenEnemy;
	public AbilityData AutoTapper;
}

[System.Serializable]
public class AbilityData
{
	public string Name = "Ability";
	public string Description = "Ship Description";
	public int index;
	public Sprite AbilityIcon;
	public int unlockLevel;
	public double BaseCost;
	public int UpgradeCostCoefficient;
	public float CooldownTime;
	public float EffectTime;
}

[System.Serializable]
public class LaserData : AbilityData
{
	public int BaseMultiplier;
	public int MultiplierIncreasePerLevel;
}

[System.Serializable]
public class SalvoData : AbilityData
{
	public float BaseDamagePercentage;
	public float PercentageIncreasePerLevel;
}

[System.Serializable]
public class BuffData : AbilityData
{
	public float BaseCritDamageIncreaseMultiplier;
	public float CritDamageIncreaseMultiplierPerLevel;
	public float AttackSpeedIncreasePercentage;
}

[System.Serializable]
public class DebuffData : AbilityData
{
	public float BaseCritRatePercentage;
	public float CritRatePercentageIncreasePerLevel;
	public float DamageAmplificationPercentage;
}

[System.Serializable]
public class DoubleAtkData : AbilityData
{
	public float BasePlayerShipDamagePercentage;
	public float PlayerShipDamagePercentagePerLevel;
}

[System.Serializable]
public class SpiritBombData : AbilityData
{
	public float BaseEnemyGoldPercentagePerTap;
	public float EnemyGoldPercentagePerTapIncreasePerLevel;
}
