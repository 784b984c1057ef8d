using UnityEngine;

/// <summary>
/// Name and description localization keys and the icon of one fleet perk stat.
/// </summary>
[System.Serializable]
public class FleetStatData
{
    public FleetShipUpgradeStats StatType;
    public string StatName;
    public string StatDescription;
    public Sprite Icon;
}
