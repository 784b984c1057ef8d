/*
 * Save record for one achievement. The type stays plain, while level, progress and completion hold
 * encrypted int, double and bool encodings.
 */
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class AchievementSaveData
{
    public AchievementType Type;
    public int Level;
    public long Progress;
    public int Completed;

    public AchievementSaveData(int type)
    {
        Type = (AchievementType)type;
        Level = ObscuredInt.Encrypt(0);
        Progress = ObscuredDouble.Encrypt(0d);
        Completed = ObscuredBool.Encrypt(false);
    }
}
