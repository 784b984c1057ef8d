/*
 * Stores the player ship's level encrypted, starting at 1.
 */
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class PlayerShipSaveData
{
    public int PlayerShipLevel;
    public PlayerShipSaveData()
    {
        PlayerShipLevel = ObscuredInt.Encrypt(1);
    }
}
