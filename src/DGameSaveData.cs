/*
 * Plain, decrypted mirror of GameSaveData that converts game-wide save values in both directions.
 * ConvertFrom decrypts each GameSaveData field with the obscured type it was encrypted with.
 * ConvertTo builds a fresh GameSaveData by encrypting the values again, so a round trip keeps
 * every listed field. Timestamps are DateTime binary values. Any field added to one class has to
 * be added to both methods, or it is dropped when converting.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public class DGameSaveData
{
    public double Gold;
    public double UncollectedGold;
    public double Crystals;
    public double Credits;

    public double TotalPlayTime;
    public int DailyBossDaysInARow;

    public bool HasRecievedIdleGold;

    public long LastSaveTime;
    public long LastDailyBossTime;
    public long LastPremiumQTESpawnTime;
    public long LastGoldBuffActivation;

    public TargetStore TargettedStore;

    public int NumberOfLogins;

    public bool fightButtonShown = false;
    public bool firstQuestTabShown = false;

    public DGameSaveData()
    {
        this.Gold = 0;
        this.UncollectedGold = 0;
        this.Crystals = 0;
        this.Credits = 0;


        this.TotalPlayTime = 0;
        this.DailyBossDaysInARow = 0;

        this.HasRecievedIdleGold = false;

        // LastSaveTime defaults to the local creation time, while the other timestamps default to
        // DateTime.MinValue, all stored as ToBinary longs.
        this.LastSaveTime = System.DateTime.Now.ToBinary();
        this.LastDailyBossTime = System.DateTime.MinValue.ToBinary();
        this.LastPremiumQTESpawnTime = System.DateTime.MinValue.ToBinary();
        this.LastGoldBuffActivation = System.DateTime.MinValue.ToBinary();

        this.TargettedStore = TargetStore.None;
        this.NumberOfLogins = 0;
    }

    /// <summary>
    /// Each Decrypt type must match the Encrypt type used in GameSaveData's constructor and in
    /// ConvertTo; for example, Gold and TotalPlayTime are decrypted as doubles even though the
    /// stored fields are long.
    /// </summary>
    public void ConvertFrom(GameSaveData data)
    {
        this.Gold = ObscuredDouble.Decrypt(data.Gold);
        this.UncollectedGold = ObscuredDouble.Decrypt(data.UncollectedGold);
        this.Crystals = ObscuredDouble.Decrypt(data.Crystals);
        this.Credits = ObscuredDouble.Decrypt(data.Credits);

        this.TotalPlayTime = ObscuredDouble.Decrypt(data.TotalPlayTime);
        this.DailyBossDaysInARow = ObscuredInt.Decrypt(data.DailyBossDaysInARow);

        // The flags and the store choice are not encrypted, so they are copied as they are.
        this.HasRecievedIdleGold = data.HasRecievedIdleGold;

        this.LastSaveTime = ObscuredLong.Decrypt(data.LastSaveTime);
        this.LastDailyBossTime = ObscuredLong.Decrypt(data.LastDailyBossTime);
        this.LastPremiumQTESpawnTime = ObscuredLong.Decrypt(data.LastPremiumQTESpawnTime);
        this.LastGoldBuffActivation = ObscuredLong.Decrypt(data.LastGoldBuffActivation);

        this.TargettedStore = data.TargettedStore;

        this.NumberOfLogins = ObscuredInt.Decrypt(data.NumberOfLogins);

        this.fightButtonShown = data.fightButtonShown;
        this.firstQuestTabShown = data.firstQuestTabShown;
    }

    /// <summary>
    /// Starts from a new GameSaveData and overwrites its constructor defaults field by field, so
    /// the creation-time LastSaveTime is replaced by this object's value.
    /// </summary>
    public GameSaveData ConvertTo()
    {
        GameSaveData data = new GameSaveData();

        data.Gold = ObscuredDouble.Encrypt(this.Gold);
        data.UncollectedGold = ObscuredDouble.Encrypt(this.UncollectedGold);
        data.Crystals = ObscuredDouble.Encrypt(this.Crystals);
        data.Credits = ObscuredDouble.Encrypt(this.Credits);

        data.TotalPlayTime = ObscuredDouble.Encrypt(this.TotalPlayTime);
        data.DailyBossDaysInARow = ObscuredInt.Encrypt(this.DailyBossDaysInARow);

        data.HasRecievedIdleGold = this.HasRecievedIdleGold;

        data.LastSaveTime = ObscuredLong.Encrypt(this.LastSaveTime);
        data.LastDailyBossTime = ObscuredLong.Encrypt(this.LastDailyBossTime);
        data.LastPremiumQTESpawnTime = ObscuredLong.Encrypt(this.LastPremiumQTESpawnTime);
        data.LastGoldBuffActivation = ObscuredLong.Encrypt(this.LastGoldBuffActivation);

        data.TargettedStore = this.TargettedStore;

        data.NumberOfLogins = ObscuredInt.Encrypt(this.NumberOfLogins);

        data.fightButtonShown = this.fightButtonShown;
        data.firstQuestTabShown = this.firstQuestTabShown;

        return data;
    }
}
