using UnityEngine;

/// <summary>
/// A module upgrade icon looked up by name.
/// </summary>
[System.Serializable]
public class ModuleUpgraderIcon
{
    public string iconName;
    public Sprite icon;
}
