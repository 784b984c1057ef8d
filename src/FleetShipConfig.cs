/*
 * Fleet ship asset: a list of per-ship entries (display data, class, captain, and value data with
 * perks) plus one CommonFleetData block of coefficients that every ship shares.
 */
using System.Collections.Generic;
using UnityEngine;

public class FleetShipConfig : ScriptableObject
{
	public List<FleetShipData> shipData;
	public CommonFleetData CommonData;
}

[System.Serializable]
public class FleetShipValueData
{
	public double BaseDamage;
	public double BaseCost;
	/// <summary>
	/// Perks starts as an empty list rather than null, so code can iterate it on a newly created
	/// entry.
	/// </summary>
	public List<FleetShipPerkData> Perks = new List<FleetShipPerkData>();
}

[System.Serializable]
public class CommonFleetData
{
	public float DamageIncrementCoefficient = 1.0175f;
	public float UpgradeCostCoefficient = 1.075f;
	public float BaseCriticalRate = 0.01f;
	public float BaseCriticalDamageMultiplier = 2.0f;
	public float ProjectileSpeed = 10.0f;
	public float BaseAttacksPerSecond = 0.4375f;
}

[System.Serializable]
public class FleetShipData
{
	public string Name = "FleetShip";
	public string Description = "Ship Description";
	public int shipIndex = 1;
	public Sprite UIIcon;
	public ShipClass Class;
	public string CaptainName = "Captain";
	public Sprite CaptainIcon;
	public FleetShipValueData Data;
}

[System.Serializable]
public class FleetShipPerkData
{
	/// <summary>
	/// A new perk defaults to the None stat with an amount of 5.
	/// </summary>
	public FleetShipUpgradeStats StatType = FleetShipUpgradeStats.None;
	public float Amount = 5;
}
