/*
 * Defines the quest config asset, split into scripted and common quests, and the quest record with
 * dialogue, target, reward, star count and weight.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestConfig : ScriptableObject
{
    public List<QuestData> scriptedQuests;
    public List<QuestData> commonQuests;
}

[System.Serializable]
public class QuestData {
    public int QuestID;
    public Sprite questIcon;
    public List<QuestDialogue> dialogues;
    public double Target;
	public RewardType rewardType;
	public double rewardAmount;
	public string missionTxt;
	public string missionSubTxt;
	public int stars;
	public int Weight;
    /// <summary>
    /// Defaults to -1 and TargetType to None, so a new entry starts with neither set.
    /// </summary>
    public int supplierID = -1;
	public QuestTargetType TargetType = QuestTargetType.None;
}
