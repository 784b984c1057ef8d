/*
 * Applies one fleet-ship upgrade stat to the shared bonus totals in GameManager.GameBonuses and
 * removes it again. Activate adds Amount to the total picked by statType, and Deactivate subtracts
 * the same Amount from the same total, so the two switches must stay in step case by case. Self
 * stats go to the owner's own entry in FleetShipBonus; all-ship, class and gold stats go to global
 * totals that other perks also add to. Neither method checks IsActivated, so each Activate must be
 * matched by exactly one Deactivate for a total to return to its earlier value.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[System.Serializable]
public class FleetShipUpgradePerk
{
	public string name;
	/// <summary>
	/// Owner given to the constructor; the Self cases use it as the key into FleetShipBonus, so it
	/// must have an entry there before Activate or Deactivate runs.
	/// </summary>
	public FleetShip FleetShipObject;

	public FleetShipUpgradeStats statType;
	/// <summary>
	/// Added on Activate and subtracted on Deactivate; if it changes in between, the subtraction no
	/// longer cancels the addition. With 0.25 and a total of 1.0, Activate gives 1.25 and
	/// Deactivate gives 1.0 again, give or take float rounding.
	/// </summary>
	public ObscuredFloat Amount;
	/// <summary>
	/// Only recorded here; Activate and Deactivate set it but never read it.
	/// </summary>
	public bool IsActivated;
	
	/// <summary>
	/// Starts inactive, so no bonus is applied until Activate is called.
	/// </summary>
	public FleetShipUpgradePerk(FleetShip owner)
	{
		FleetShipObject = owner;
		IsActivated = false;
	}

	public void Activate()
	{
		IsActivated = true;

		// A statType with no case here, like SelfProjectileSpeed, sets the flag but changes no
		// bonus.
		switch (statType)
		{
			// Changes only this ship's multiplier, not the shared all-ship total.
			case FleetShipUpgradeStats.SelfDamageMultiplier:
				Singleton<GameManager>.Instance.GameBonuses.FleetShipBonus[FleetShipObject].BonusDamageMultiplier += (float)Amount;
				break;
			case FleetShipUpgradeStats.AllDamageMultiplier:
				Singleton<GameManager>.Instance.GameBonuses.BonusAllDamageMultiplier += (float) Amount;
				break;
			// Arcane, Void and Infernal each have their own total, so a class perk affects only
			// ships counted under that class.
			case FleetShipUpgradeStats.ClassDamageMultiplierArcane:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassDamageMultiplierArcane += (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassDamageMultiplierVoid:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassDamageMultiplierVoid += (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassDamageMultiplierInfernal:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassDamageMultiplierInfernal += (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassCriticalRateArcane:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalRateArcane += (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassCriticalRateVoid:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalRateVoid += (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassCriticalRateInfernal:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalRateInfernal += (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassCriticalDamageMultiplierArcane:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalDamageMultiplierArcane += (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassCriticalDamageMultiplierVoid:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalDamageMultiplierVoid += (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassCriticalDamageMultiplierInfernal:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalDamageMultiplierInfernal += (float) Amount;
				break;
			// Gold drop is a single global total, not tied to the owner ship or its class.
			case FleetShipUpgradeStats.GoldDroppedMultiplier:
				Singleton<GameManager>.Instance.GameBonuses.BonusGoldDropMultiplier += (float)Amount;
				break;
			// Attack speed for the owner only, stored in the same per-ship entry as its damage
			// bonus.
			case FleetShipUpgradeStats.SelfASMultiplier:
				Singleton<GameManager>.Instance.GameBonuses.FleetShipBonus[FleetShipObject].BonusAttackSpeed += (float)Amount;
				break;
			case FleetShipUpgradeStats.AllASMultiplier:
				Singleton<GameManager>.Instance.GameBonuses.BonusAllASMultiplier += (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassASMultiplierArcane:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassASMultiplierArcane += (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassASMultiplierVoid:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassASMultiplierVoid += (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassASMultiplierInfernal:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassASMultiplierInfernal += (float) Amount;
				break;
			// Matched in both switches and does nothing in either, so it adds nothing to any
			// total.
			case FleetShipUpgradeStats.SelfProjectileSpeed:
				break;
		}
	}

	public void Deactivate()
	{
		IsActivated = false;

		// Mirrors Activate case by case; any stat added there needs its subtraction here.
		switch (statType)
		{
			case FleetShipUpgradeStats.SelfDamageMultiplier:
				Singleton<GameManager>.Instance.GameBonuses.FleetShipBonus[FleetShipObject].BonusDamageMultiplier -= (float)Amount;
				break;
			case FleetShipUpgradeStats.AllDamageMultiplier:
				Singleton<GameManager>.Instance.GameBonuses.BonusAllDamageMultiplier -= (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassDamageMultiplierArcane:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassDamageMultiplierArcane -= (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassDamageMultiplierVoid:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassDamageMultiplierVoid -= (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassDamageMultiplierInfernal:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassDamageMultiplierInfernal -= (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassCriticalRateArcane:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalRateArcane -= (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassCriticalRateVoid:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalRateVoid -= (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassCriticalRateInfernal:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalRateInfernal -= (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassCriticalDamageMultiplierArcane:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalDamageMultiplierArcane -= (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassCriticalDamageMultiplierVoid:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalDamageMultiplierVoid -= (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassCriticalDamageMultiplierInfernal:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassCriticalDamageMultiplierInfernal -= (float) Amount;
				break;
			case FleetShipUpgradeStats.GoldDroppedMultiplier:
				Singleton<GameManager>.Instance.GameBonuses.BonusGoldDropMultiplier -= (float)Amount;
				break;
			case FleetShipUpgradeStats.SelfASMultiplier:
				Singleton<GameManager>.Instance.GameBonuses.FleetShipBonus[FleetShipObject].BonusAttackSpeed -= (float)Amount;
				break;
			case FleetShipUpgradeStats.AllASMultiplier:
				Singleton<GameManager>.Instance.GameBonuses.BonusAllASMultiplier -= (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassASMultiplierArcane:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassASMultiplierArcane -= (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassASMultiplierVoid:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassASMultiplierVoid -= (float) Amount;
				break;
			case FleetShipUpgradeStats.ClassASMultiplierInfernal:
				Singleton<GameManager>.Instance.GameBonuses.BonusClassASMultiplierInfernal -= (float) Amount;
				break;
			case FleetShipUpgradeStats.SelfProjectileSpeed:
				break;
		}
	}
}
