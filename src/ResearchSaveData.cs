/*
 * Stores the research level and last research time encrypted; the time starts at creation rather
 * than at DateTime.MinValue.
 */
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class ResearchSaveData
{
    public int ResearchLevel;
    public long LastResearchTime;

    public ResearchSaveData()
    {
        ResearchLevel = ObscuredInt.Encrypt(0);
        LastResearchTime = ObscuredLong.Encrypt(System.DateTime.Now.ToBinary());
    }
}
