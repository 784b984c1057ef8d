/*
 * Save record for enemy progress: an encrypted level starting at 1, plus a boss-avoid flag and
 * boss part and skeleton indices, which are kept plain.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

[System.Serializable]
public class EnemyShipSaveData
{
    public int CurrentLevel;
    public bool IsAvoidingBoss;
    public List<int> bossPartIndices;
    public int bossSkeletonIndex;
    
    public long LastDailyBossHP;

    public EnemyShipSaveData()
    {
        this.CurrentLevel = ObscuredInt.Encrypt(1);
        this.IsAvoidingBoss = false;

        bossPartIndices = new List<int>();
        bossSkeletonIndex = 0;
        // This is a double encoding, so decrypt it with ObscuredDouble.
        this.LastDailyBossHP = ObscuredDouble.Encrypt(0d);

    }
}
