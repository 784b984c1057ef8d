/*
 * Quest save state: a readiness flag, scripted and common quest lists, an integer assignment list
 * and an encrypted refresh time.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class QuestsSaveData
{
    public bool readyForCommonQuests;
    public List<QuestSaveData> ScriptedQuests;
    public List<QuestSaveData> CommonQuests;
    public List<int> AssignmentList;
    public long AssignmentListRefreshTime;

    public QuestsSaveData()
    {
        readyForCommonQuests = false;
        ScriptedQuests = new List<QuestSaveData>();
        CommonQuests = new List<QuestSaveData>();
        AssignmentList = new List<int>();
        // The refresh time starts at DateTime.MaxValue, unlike the MinValue defaults elsewhere.
        AssignmentListRefreshTime = ObscuredLong.Encrypt(System.DateTime.MaxValue.ToBinary());
    }
}

[System.Serializable]
public class QuestSaveData
{
    /// <summary>
    /// QuestSaveData fields are stored plain, not encrypted.
    /// </summary>
    public int ID;
    public double Amount;
    public double Target;
    public QuestState State;
    public bool Completed;
}
