/*
 * Encrypted store for game-wide values such as currencies, play time, login count and timestamps.
 * Each numeric field holds an obscured encoding, and currencies and play time are encoded as
 * doubles inside long fields. DGameSaveData decrypts these values and encrypts them again. Flags
 * and the store choice stay plain.
 */
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class GameSaveData
{
    public long Gold;
    public long UncollectedGold;
    public long Crystals;
    public long Credits;

    public long TotalPlayTime;
    public int DailyBossDaysInARow;

    public bool HasRecievedIdleGold;

    public long LastSaveTime;
    public long LastDailyBossTime;
    public long LastPremiumQTESpawnTime;
    public long LastGoldBuffActivation;

    public TargetStore TargettedStore;

    public bool fightButtonShown = false;
    
    public bool firstQuestTabShown = false;
    
    public int NumberOfLogins;

    public GameSaveData()
    {
        this.Gold = ObscuredDouble.Encrypt(0d);
        this.UncollectedGold = ObscuredDouble.Encrypt(0d);
        this.Crystals = ObscuredDouble.Encrypt(0d);
        this.Credits = ObscuredDouble.Encrypt(0d);

        this.TotalPlayTime = ObscuredDouble.Encrypt(0d);
        this.DailyBossDaysInARow = ObscuredInt.Encrypt(0);

        this.HasRecievedIdleGold = false;

        // Only LastSaveTime starts at the creation time; the other timestamps start at
        // DateTime.MinValue.
        this.LastSaveTime = ObscuredLong.Encrypt(System.DateTime.Now.ToBinary());
        this.LastDailyBossTime = ObscuredLong.Encrypt(System.DateTime.MinValue.ToBinary());
        this.LastPremiumQTESpawnTime = ObscuredLong.Encrypt(System.DateTime.MinValue.ToBinary());
        this.LastGoldBuffActivation = ObscuredLong.Encrypt(System.DateTime.MinValue.ToBinary());

        this.TargettedStore = TargetStore.None;
        this.NumberOfLogins = ObscuredInt.Encrypt(0);
    }
}
