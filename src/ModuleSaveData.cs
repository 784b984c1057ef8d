/*
 * Save slot that stores an unlocked module index, encrypted and starting at -1.
 */
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class ModuleSaveData
{
    public int UnlockedModuleIndex;

    public ModuleSaveData()
    {
        UnlockedModuleIndex = ObscuredInt.Encrypt(-1);
    }
}
