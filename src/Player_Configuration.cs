/*
 * Defines the player ship config asset and the module set, module and perk records it holds.
 * Module sets carry an unlock level and contain modules, which in turn list stat perks with
 * amounts.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerConfig : ScriptableObject
{
	public double BaseDamage;
    public double BaseCost;
    public List<ModuleSetData> ModuleSets;
    public float DamageIncrementCoefficient = 1.07f;
	public float UpgradeCostCoefficient = 1.02f;
	/// <summary>
	/// These defaults are written as fractions (0.01 and 2), while Configurator.Ship uses
	/// percent-scale defaults (1 and 200).
	/// </summary>
	public float BaseCriticalRate = 0.01f;
    public float BaseCriticalDamageMultiplier = 2f;
	public float ProjectileSpeed = 10f;
}

[System.Serializable]
public class ModuleSetData {
    public string Name = "ModuleSet";
    public int RequiredUnlockLevel;
    public float FleetDPSToDamage;
    public bool DoesTransformation;
    public List<ModuleData> Modules;
    public int VisualUpgradeNumber;
}

[System.Serializable]
public class ModuleData {
    public string Name = "Module";
    public string Description = "Description";
    public Sprite BG_Sprite;
    public Sprite Icon;
    public List<ModulePerkData> Perks;
}

[System.Serializable]
public class ModulePerkData {
    public ModuleUpgradeStats StatType;
    public float Amount;

    /// <summary>
    /// The only constructor, so a perk is built with both its stat and amount.
    /// </summary>
    public ModulePerkData(ModuleUpgradeStats stat, float amt) {
        StatType = stat;
        Amount = amt;
    }
}
