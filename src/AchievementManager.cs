/*
 * Creates the fifteen regular achievements and the single repeatable one from config, each paired
 * with a UI strip, and copies their level, progress and completed flag to and from the save data.
 * Init must run before Load or Save, because both look achievements up in the list it builds. Save
 * entries are matched by achievement type rather than by position. ShowAchievementUI hands off to
 * Unity's Social API.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : Singleton<AchievementManager>, ISaveable
{
	public AchievementConfig Config;

	public SpaceTitanAchievement RepeatableAchievement;
    [SerializeField] Transform achievementUIPanelParent;
    [SerializeField] AchievementStrip achievementStripPrefab;

    public List<SpaceTitanAchievement> Achievements;
	public AchievementStrip RepeatableAchievementStrip;
    public Sprite emptyStar;
    public Sprite filledStar;

    /// <summary>
    /// Checks only the fifteen regular achievements; the repeatable one is not consulted.
    /// </summary>
    public bool UpgradeAvailable { get {
            for (int i = 0; i < Achievements.Count; i++) {
                if (Achievements[i].uiStrip.upgradeAvailable)
                    return true;
            }
            return false;
        } }

    public void Init() {
        // The repeatable achievement uses the strip already assigned in the scene rather than a
        // new instance.
        RepeatableAchievement = new SpaceTitanAchievement();
        RepeatableAchievement.Name = Config.RepeatedAchievement.Name;
        RepeatableAchievement.Type = Config.RepeatedAchievement.Type;
        RepeatableAchievement.Milestones = Config.RepeatedAchievement.Milestones;
        RepeatableAchievement.Level = 0;
        RepeatableAchievement.Progress = 0;
        RepeatableAchievementStrip.SetValues(RepeatableAchievement);
        RepeatableAchievement.uiStrip = RepeatableAchievementStrip;

        Achievements = new List<SpaceTitanAchievement>();
		// Exactly 15 achievements are built, and index i becomes the AchievementType, so
		// Config.Achievements must hold at least 15 entries in enum order.
		for (int i = 0; i < 15; i++)
        {
			var ach = new SpaceTitanAchievement();
			ach.Name = Config.Achievements[i].Name;
			ach.Type = (AchievementType)i;
			ach.Milestones = Config.Achievements[i].Milestones;
			ach.Level = 0;
            ach.Progress = 0;
            Achievements.Add(ach);
            var strip = Instantiate(achievementStripPrefab);
            // The scale is reset to one after reparenting so the strip keeps its prefab size under
            // the panel.
            strip.transform.SetParent(achievementUIPanelParent);
            strip.transform.localScale = Vector3.one;
            strip.SetValues(ach);
            ach.uiStrip = strip;
        }
    }

	public void Load()
    {
        for (int i = 0; i < 15; i++)
        {
            // A save with fewer than 15 entries is padded with new AchievementSaveData(i) before
            // it is read, so older saves still load.
            if (i >= SaveHandler.Instance.WorkingGameData.AchievementSave.Count) {
                SaveHandler.Instance.WorkingGameData.AchievementSave.Add(new AchievementSaveData(i));
            }
            var data = SaveHandler.Instance.WorkingGameData.AchievementSave[i];
            // The achievement is found by matching Type, not by position in the save list.
            var achievement = Achievements.Find(item => item.Type == data.Type);

            achievement.Level = CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.Decrypt(data.Level);
			achievement.Progress = CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble.Decrypt(data.Progress);
			achievement.completed = CodeStage.AntiCheat.ObscuredTypes.ObscuredBool.Decrypt(data.Completed);
			// Init runs only after level, progress and completed have been restored.
			achievement.Init();
		}

        RepeatableAchievement.Level = CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.Decrypt(SaveHandler.Instance.WorkingGameData.RepeatedAchievementSave.Level);
        RepeatableAchievement.Progress = CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble.Decrypt(SaveHandler.Instance.WorkingGameData.RepeatedAchievementSave.Progress);
        RepeatableAchievement.completed = CodeStage.AntiCheat.ObscuredTypes.ObscuredBool.Decrypt(SaveHandler.Instance.WorkingGameData.RepeatedAchievementSave.Completed);
        RepeatableAchievement.Init();
	}

	public void Save()
	{
        for (int i = 0; i < 15; i++) {
            // Saving pads the list the same way, so the save always holds at least 15 entries
            // afterwards.
            if (i >= SaveHandler.Instance.WorkingGameData.AchievementSave.Count) {
                SaveHandler.Instance.WorkingGameData.AchievementSave.Add(new AchievementSaveData(i));
            }
            var data = SaveHandler.Instance.WorkingGameData.AchievementSave[i];
            var achievement = Achievements.Find(item => item.Type == data.Type);

			data.Level = CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.Encrypt(achievement.Level);
			data.Progress = CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble.Encrypt(achievement.Progress);
			data.Completed = CodeStage.AntiCheat.ObscuredTypes.ObscuredBool.Encrypt(achievement.completed);
		}

        // The repeatable achievement has its own save record outside the list.
        SaveHandler.Instance.WorkingGameData.RepeatedAchievementSave.Level = CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.Encrypt(RepeatableAchievement.Level);
        SaveHandler.Instance.WorkingGameData.RepeatedAchievementSave.Progress = CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble.Encrypt(RepeatableAchievement.Progress);
        SaveHandler.Instance.WorkingGameData.RepeatedAchievementSave.Completed = CodeStage.AntiCheat.ObscuredTypes.ObscuredBool.Encrypt(RepeatableAchievement.completed);
    }

	public void ShowAchievementUI()
	{
		Social.ShowAchievementsUI();
	}
}
