/*
 * Per-fleet-ship save record whose level starts at an encrypted -1 and whose perks start at an
 * encrypted 0.
 */
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class FleetShipSaveData
{
    public int ShipLevel;
    public int PerksUnlocked;
    
    public FleetShipSaveData()
    {
        ShipLevel = ObscuredInt.Encrypt(-1);
        PerksUnlocked = ObscuredInt.Encrypt(0);
    }
}
