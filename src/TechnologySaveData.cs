/*
 * Technology save records: each set holds three technology entries, and each entry stores an
 * encrypted level that starts at zero.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

 [System.Serializable]
public class TechnologySetSaveData
{
    public List<TechnologySaveData> Technologies;

    public TechnologySetSaveData()
    {
        Technologies = new List<TechnologySaveData>();

        // Fixed at three, so GameData's 12 sets give 36 technology slots.
        for(int i = 0; i < 3; i++)
        {
            Technologies.Add(new TechnologySaveData());
        }
    }
}

[System.Serializable]
public class TechnologySaveData
{
    public int TechnologyLevel;

    public TechnologySaveData()
    {
        TechnologyLevel = ObscuredInt.Encrypt(0);
    }
}
