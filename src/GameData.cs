/*
 * Root save object that bundles every save section and fills it with defaults. The constructor
 * fills fixed-size lists so that each index already holds a default record: 30 fleet ships, 30
 * modules, 12 technology sets of 3 each, 6 abilities, 15 achievements with types 0 to 14, and 3
 * segments with types 0 to 2. SaveVersion starts empty and ForceTakeOnlineSave starts false.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameData
{
    public string SaveVersion;
    
    public GameSaveData GameSave;
    public ResearchSaveData ResearchSave;
    public EnemyShipSaveData EnemyShipSave;
    public PlayerShipSaveData PlayerShipSave;
    public List<FleetShipSaveData> FleetShipSave;
    public List<ModuleSaveData> ModuleSave;
    public List<TechnologySetSaveData> TechnologySetSave;
    public List<AbilitySaveData> AbilitySave;
    public List<AchievementSaveData> AchievementSave;
    public QuestsSaveData QuestSave;
    public AchievementSaveData RepeatedAchievementSave;
    public GameSettingsSaveData GameSettingsSave;
    public FTUESaveData FTUESave;
    public DailyLoginData DailyLoginSave;
    public IntroOfferData IntroOfferSave;
    public List<SegmentSaveData> SegmentSave;

    public bool ForceTakeOnlineSave;

    public GameData()
    {
        this.SaveVersion = string.Empty;

        this.GameSave = new GameSaveData();
        this.ResearchSave = new ResearchSaveData();
        this.EnemyShipSave = new EnemyShipSaveData();
        this.PlayerShipSave = new PlayerShipSaveData();

        this.FleetShipSave = new List<FleetShipSaveData>();
        for(int i = 0; i < 30; i++)
        {
            this.FleetShipSave.Add(new FleetShipSaveData());
        }

        this.ModuleSave = new List<ModuleSaveData>();
        for(int i = 0; i < 30; i++)
        {
            this.ModuleSave.Add(new ModuleSaveData());
        }

        this.TechnologySetSave = new List<TechnologySetSaveData>();
        for(int i = 0; i < 12; i++)
        {
            this.TechnologySetSave.Add(new TechnologySetSaveData());
        }

        this.AbilitySave = new List<AbilitySaveData>();
        for(int i = 0; i < 6; i++)
        {
            this.AbilitySave.Add(new AbilitySaveData());
        }

        this.AchievementSave = new List<AchievementSaveData>();
        for(int i = 0; i < 15; i++)
        {
            // The loop index becomes the achievement type, so list position i holds type i.
            this.AchievementSave.Add(new AchievementSaveData(i));
        }
        
        this.QuestSave = new QuestsSaveData();
        
        // Type 16 lies outside the list's 0 to 14 range, so this record never shares a type with a
        // list entry.
        this.RepeatedAchievementSave = new AchievementSaveData(16);
        
        this.GameSettingsSave = new GameSettingsSaveData();
        this.FTUESave = new FTUESaveData();
        this.DailyLoginSave = new DailyLoginData();
        this.IntroOfferSave = new IntroOfferData();
        this.SegmentSave = new List<SegmentSaveData>();

        // Position i holds segment type i, for i from 0 to 2.
        for(int i = 0; i < 3; i++)
        {
            this.SegmentSave.Add(new SegmentSaveData(i));   
        }

        this.ForceTakeOnlineSave = false;
    }
}
