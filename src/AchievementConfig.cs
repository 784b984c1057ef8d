/*
 * Achievement data asset: each achievement holds a type and milestones with an ID, numeric target
 * and reward; RepeatedAchievement sits outside the main list.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementConfig : ScriptableObject
{
	public AchievementData RepeatedAchievement;
	public List<AchievementData> Achievements;
}

[System.Serializable]
public class AchievementData
{
	public string Name;
	public AchievementType Type;
	public List<AchievementMilestone> Milestones;
}

[System.Serializable]
public class AchievementMilestone
{
	public string Description;
	public string ID;
	public double Target;
	public int Reward;
}
