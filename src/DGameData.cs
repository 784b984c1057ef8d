/*
 * Converts a whole save between GameData and its decrypted mirror DGameData, part by part.
 * ConvertFrom gives each part that has a D class a new D object, filled by that object's own
 * ConvertFrom, and rebuilds every list entry by entry in source order. ConvertTo reverses this,
 * using each part's ConvertTo to fill a fresh GameData. Parts without a D class are assigned
 * directly in both directions.
 */
using System.Collections.Generic;

/// <summary>
/// The decrypted mirror of GameData, the layout of the cloud save (JsonUtility). Parts without a
/// decrypted class (quests, settings, tutorial, segments) are carried over as they are.
/// </summary>
[System.Serializable]
public class DGameData
{
    public string SaveVersion;

    public DGameSaveData GameSave;
    public DResearchSaveData ResearchSave;
    public DEnemyShipSaveData EnemyShipSave;
    public DPlayerShipSaveData PlayerShipSave;
    public List<DFleetShipSaveData> FleetShipSave;
    public List<DModuleSaveData> ModuleSave;
    public List<DTechnologySetSaveData> TechnologySetSave;
    public List<DAbilitySaveData> AbilitySave;
    public List<DAchievementSaveData> AchievementSave;
    public QuestsSaveData QuestSave;
    public DAchievementSaveData RepeatedAchievementSave;
    public GameSettingsSaveData GameSettingsSave;
    public FTUESaveData FTUESave;
    public DDailyLoginData DailyLoginSave;
    public DIntroOfferData IntroOfferSave;
    public List<SegmentSaveData> SegmentSave;

    public bool ForceTakeOnlineSave;

    /// <summary>
    /// Starts as the decrypted copy of a fresh GameData, so fields missing from loaded JSON keep
    /// the fresh-save values and slot counts.
    /// </summary>
    public DGameData()
    {
        ConvertFrom(new GameData());
    }

    /// <summary>
    /// Decrypts every part of the save. The lists and the carried-over parts are rebuilt or shared
    /// as the D classes do it (EnemyShipSave shares its boss part list).
    /// </summary>
    public void ConvertFrom(GameData data)
    {
        this.SaveVersion = data.SaveVersion;

        // Each part gets a new D object, so calling ConvertFrom again replaces the previous parts
        // instead of merging into them.
        this.GameSave = new DGameSaveData();
        this.GameSave.ConvertFrom(data.GameSave);
        this.ResearchSave = new DResearchSaveData();
        this.ResearchSave.ConvertFrom(data.ResearchSave);
        this.EnemyShipSave = new DEnemyShipSaveData();
        this.EnemyShipSave.ConvertFrom(data.EnemyShipSave);
        this.PlayerShipSave = new DPlayerShipSaveData();
        this.PlayerShipSave.ConvertFrom(data.PlayerShipSave);

        // The list is created anew and filled in source order, so its count and order match
        // data.FleetShipSave. A null source list throws in the foreach, here and in the loops
        // below.
        this.FleetShipSave = new List<DFleetShipSaveData>();
        foreach (var item in data.FleetShipSave)
        {
            var converted = new DFleetShipSaveData();
            converted.ConvertFrom(item);
            this.FleetShipSave.Add(converted);
        }

        this.ModuleSave = new List<DModuleSaveData>();
        foreach (var item in data.ModuleSave)
        {
            var converted = new DModuleSaveData();
            converted.ConvertFrom(item);
            this.ModuleSave.Add(converted);
        }

        this.TechnologySetSave = new List<DTechnologySetSaveData>();
        foreach (var item in data.TechnologySetSave)
        {
            var converted = new DTechnologySetSaveData();
            converted.ConvertFrom(item);
            this.TechnologySetSave.Add(converted);
        }

        this.AbilitySave = new List<DAbilitySaveData>();
        foreach (var item in data.AbilitySave)
        {
            var converted = new DAbilitySaveData();
            converted.ConvertFrom(item);
            this.AbilitySave.Add(converted);
        }

        this.AchievementSave = new List<DAchievementSaveData>();
        foreach (var item in data.AchievementSave)
        {
            // The achievement type goes into the constructor first, and ConvertFrom then fills in
            // the rest.
            var converted = new DAchievementSaveData((int)item.Type);
            converted.ConvertFrom(item);
            this.AchievementSave.Add(converted);
        }

        // Assigned with no conversion step, as are GameSettingsSave, FTUESave and SegmentSave
        // below.
        this.QuestSave = data.QuestSave;

        // Type is read from the source before any conversion, so data.RepeatedAchievementSave must
        // not be null.
        this.RepeatedAchievementSave = new DAchievementSaveData((int)data.RepeatedAchievementSave.Type);
        this.RepeatedAchievementSave.ConvertFrom(data.RepeatedAchievementSave);

        this.GameSettingsSave = data.GameSettingsSave;
        this.FTUESave = data.FTUESave;

        // Daily login and intro offer follow the same new-object-then-ConvertFrom order as the
        // single parts above.
        this.DailyLoginSave = new DDailyLoginData();
        this.DailyLoginSave.ConvertFrom(data.DailyLoginSave);
        this.IntroOfferSave = new DIntroOfferData();
        this.IntroOfferSave.ConvertFrom(data.IntroOfferSave);

        this.SegmentSave = data.SegmentSave;

        // Copied as it is, like SaveVersion, so both come through a round trip unchanged.
        this.ForceTakeOnlineSave = data.ForceTakeOnlineSave;
    }

    /// <summary>
    /// Builds a new encrypted GameData. Achievements keep their own Type; their Completed flag is
    /// not part of the decrypted layout and comes back as not completed.
    /// </summary>
    public GameData ConvertTo()
    {
        // Every field this class holds is written below, lists included, so none of the fresh
        // GameData's own values for those fields remain.
        GameData data = new GameData();

        data.SaveVersion = this.SaveVersion;

        data.GameSave = this.GameSave.ConvertTo();
        data.ResearchSave = this.ResearchSave.ConvertTo();
        data.EnemyShipSave = this.EnemyShipSave.ConvertTo();
        data.PlayerShipSave = this.PlayerShipSave.ConvertTo();

        // Each list is rebuilt in the same order from the ConvertTo of its decrypted entries,
        // giving a separate list from the one this object holds.
        data.FleetShipSave = new List<FleetShipSaveData>();
        foreach (var item in this.FleetShipSave)
        {
            data.FleetShipSave.Add(item.ConvertTo());
        }

        data.ModuleSave = new List<ModuleSaveData>();
        foreach (var item in this.ModuleSave)
        {
            data.ModuleSave.Add(item.ConvertTo());
        }

        data.TechnologySetSave = new List<TechnologySetSaveData>();
        foreach (var item in this.TechnologySetSave)
        {
            data.TechnologySetSave.Add(item.ConvertTo());
        }

        data.AbilitySave = new List<AbilitySaveData>();
        foreach (var item in this.AbilitySave)
        {
            data.AbilitySave.Add(item.ConvertTo());
        }

        data.AchievementSave = new List<AchievementSaveData>();
        foreach (var item in this.AchievementSave)
        {
            data.AchievementSave.Add(item.ConvertTo((int)item.Type));
        }

        data.QuestSave = this.QuestSave;
        // The repeated achievement is converted back with its own stored type, like the entries of
        // AchievementSave.
        data.RepeatedAchievementSave = this.RepeatedAchievementSave.ConvertTo((int)this.RepeatedAchievementSave.Type);
        data.GameSettingsSave = this.GameSettingsSave;
        data.FTUESave = this.FTUESave;
        data.DailyLoginSave = this.DailyLoginSave.ConvertTo();
        data.IntroOfferSave = this.IntroOfferSave.ConvertTo();
        data.SegmentSave = this.SegmentSave;

        data.ForceTakeOnlineSave = this.ForceTakeOnlineSave;

        return data;
    }
}
