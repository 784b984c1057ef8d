/// <summary>
/// Localization key of the description of one module perk stat.
/// </summary>
[System.Serializable]
public class ModulePerkStrings
{
    public ModuleUpgradeStats Stat;
    public string strValue;
}
