/*
 * Fills one text label with a player statistic each time its object is enabled. The serialized
 * statType picks a live game value and takes precedence; otherwise achType picks an achievement
 * whose progress is shown, and with neither set the label shows total play time. Start caches the
 * achievement, and OnEnable looks it up itself when that cache is still empty.
 */
using System;
using TMPro;
using UnityEngine;

public class StatStrip : MonoBehaviour {

    [SerializeField] private TextMeshProUGUI result;

    private SpaceTitanAchievement achievementData;
    [SerializeField] private AchievementType achType = AchievementType.None;
    [SerializeField] private CurrentStatType statType = CurrentStatType.None;

	void Start () {
        if (achType != AchievementType.None)
        {
            achievementData = Singleton<AchievementManager>.Instance.Achievements.Find((a) => { return a.Type.Equals(achType); });
        }
	}

	private void OnEnable()
	{
        if (statType != CurrentStatType.None)
        {
            // Values are read once per enable, so the label does not change while it stays
            // visible.
            switch (statType)
            {
                case CurrentStatType.ShipLevel:
                    result.text = Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel.ToString();
                    break;
                case CurrentStatType.AliiedShipLevels:
                    result.text = Singleton<FleetManager>.Instance.CumulativeLevels.ToString();
                    break;
                case CurrentStatType.DmgMultiplier:
                    // The multiply by 100 comes before the rounding, so a multiplier of 1.35 shows
                    // 35%.
                    result.text = Mathf.Round((Singleton<GameManager>.Instance.GameVariables.AllDamageMultiplier - 1) * 100).ToString() + "%";
                    break;
                case CurrentStatType.VoidDmgMulitpier:
                    // The class and gold multipliers are shown whole, without subtracting 1, so
                    // 1.5 reads 150%.
                    result.text = Mathf.Round(Singleton<GameManager>.Instance.GameVariables.ClassDamageMultiplierVoid * 100).ToString() + "%";
                    break;
                case CurrentStatType.ArcaneDmgMulitpier:
                    result.text = Mathf.Round(Singleton<GameManager>.Instance.GameVariables.ClassDamageMultiplierArcane * 100).ToString() + "%";
                    break;
                case CurrentStatType.InfernalDmgMulitpier:
                    result.text = Mathf.Round(Singleton<GameManager>.Instance.GameVariables.ClassDamageMultiplierInfernal * 100).ToString() + "%";
                    break;
                case CurrentStatType.GoldDropMulitpier:
                    result.text = Mathf.Round(Singleton<GameManager>.Instance.GameVariables.GoldDropMultiplier * 100).ToString() + "%";
                    break;
                case CurrentStatType.TimeSinceResearch:
                    var diff = Singleton<TimeManager>.Instance.ServerTime.Subtract(Singleton<ResearchHandler>.Instance.TimeSinceLastResearch);
                    // The whole hours are printed, so a span of a day or more keeps its days, as
                    // in 50:03:00.
                    result.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)diff.TotalHours, diff.Minutes, diff.Seconds);
                    break;
            }
        }
		else
		{
            // Unity runs OnEnable before Start, so on the first enable the cache from Start is not
            // yet filled and the lookup happens here.
            if (achType != AchievementType.None && achievementData == null)
            {
                achievementData = Singleton<AchievementManager>.Instance.Achievements.Find((a) => { return a.Type.Equals(achType); });
            }

            if (achType != AchievementType.None)
            {
                // Progress is cast to double so it can go through DoubleToFormattedString.
                result.text = ((double)achievementData.Progress).DoubleToFormattedString();
            }
            else
            {
                // TotalPlayTime is read as seconds, so 3725 gives 01:02:05; hours come from
                // TotalHours truncated to int, so long play times exceed two digits.
                var timeStamp = TimeSpan.FromSeconds(Singleton<TimeUpdater>.Instance.TotalPlayTime);
                result.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)timeStamp.TotalHours, timeStamp.Minutes, timeStamp.Seconds);
            }		
		}
	}
}
