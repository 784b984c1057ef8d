/*
 * Defines the quest config asset as a list of quests, and the quest record with its dialogue,
 * target, reward and runtime progress. Each quest also keeps a table of ship upgrade counts keyed
 * 1 to 30.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class JeevesQuestConfig : ScriptableObject {
	public List<JeevesQuest> quests;
}

[Serializable]
public class JeevesQuest
{
	public string[] introLines;
	public Sprite questIcon;
	public string message;
	public double target;
    public JeevesQuestType questType;
	public double reward;
	public RewardType rewardType;
	public string rewardTxt;
	[HideInInspector]
	public QuestStrip uiStrip;
	private Dictionary<int, int> _shipUpgrades;

    /// <summary>
    /// Keys 1 to 30 are created up front, so ResetUpgradeLevels and callers can index any of them
    /// without a missing key error.
    /// </summary>
    public JeevesQuest() {
        _shipUpgrades = new Dictionary<int, int>();
        for (int i = 1; i <= 30; i++) {
            _shipUpgrades.Add(i, 0);
        }
    }

    /// <summary>
    /// Copies only message, target, questType, reward and rewardType; intro lines, icon, reward
    /// text, UI strip and progress start fresh, and the upgrade table is rebuilt empty at 0.
    /// </summary>
    public JeevesQuest(JeevesQuest questData) {
        _shipUpgrades = new Dictionary<int, int>();
		for (int i = 1; i <= 30; i++) {
			_shipUpgrades.Add(i, 0);
		}
        message = questData.message;
        target = questData.target;
        questType = questData.questType;
        reward = questData.reward;
        rewardType = questData.rewardType;
    }

	public Dictionary<int, int> shipUpgrades { get { return _shipUpgrades; } }
	/// <summary>
	/// A target of 0 or below marks a quest with no progress to track.
	/// </summary>
	public bool hasProgress { get { return target > 0; } }
    private double _currentProgress = 0;
    public double currentProgress { get { return _currentProgress; } set { _currentProgress = value; } }

    public void ResetUpgradeLevels() {
        for (int i = 1; i <= 30; i++) {
            // Sets the existing 30 keys back to 0 rather than clearing the dictionary, so every
            // key stays present.
            _shipUpgrades[i] = 0;
        }
    }
}
