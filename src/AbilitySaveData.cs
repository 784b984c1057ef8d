/*
 * Per-ability save record that stores encrypted values rather than plain numbers.
 */
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class AbilitySaveData
{
    public int CurrentLevel;
    public int Cooldown;

    public AbilitySaveData()
    {
        CurrentLevel = ObscuredInt.Encrypt(0);
        // This is a float encoding, so decrypt it with ObscuredFloat.
        Cooldown = ObscuredFloat.Encrypt(0f);
    }
}
