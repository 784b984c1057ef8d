/*
 * Two serializable records, each pairing a reward type with an obscured numeric amount.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class RewardInfo
{
 public RewardType Type;
 public ObscuredDouble GoldGained;
}

[System.Serializable]
public class DailyRewardData
{
 public RewardType reward;
 public ObscuredDouble val;
}
