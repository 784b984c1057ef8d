/// <summary>
/// A manager that keeps part of the save: Init sets it up, Load reads its part of
/// SaveHandler.WorkingGameData, Save writes it back.
/// </summary>
public interface ISaveable
{
    void Init();
    void Save();
    void Load();
}
