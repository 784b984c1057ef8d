/*
 * Game-wide asset bundling constants, daily rewards and lookup tables, with helpers that turn a
 * perk, module or technology stat into localized text or an icon. Text goes through Language.Get
 * and then HNExtensions.ToNewColoredString. Sprites come from lists searched by key, or from
 * StatIconData, which picks perk backgrounds and borders by ship class and by level 1 to 4.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameConfig : ScriptableObject
{
	public Constants GameConstants;
	public List<DailyRewardData> dailyRewards;
	public List<ModulePerkStrings> ModulePerkStrings;
	public List<ModuleUpgraderIcon> ModuleUpgraderIcons;
	public List<FleetStatData> AllFleetStatData;
	public StatIconData AllStatIconData;

	public string GetFleetPerkName(FleetShipUpgradeStats type, int level)
	{
		// List.Find returns null when no entry has this StatType, so AllFleetStatData must contain
		// every type passed in here and in the two helpers below.
		var data = AllFleetStatData.Find((FleetStatData item) => { return item.StatType == type; });
		var name = Language.Get(data.StatName);

		// Levels 2 to 4 append a Roman numeral, so level 3 gives "<name> III"; level 1 and any
		// other value return the bare name.
		if (level == 2)
			name = name + " II";
		else if (level == 3)
			name = name + " III";
		else if (level == 4)
			name = name + " IV";

		return name;
	}

	public string GetFleetPerkDescription(FleetShipUpgradeStats type)
	{
		var data = AllFleetStatData.Find((FleetStatData item) => { return item.StatType == type; });
		return HNExtensions.ToNewColoredString(Language.Get(data.StatDescription));
	}

	public Sprite GetFleetPerkIcon(FleetShipUpgradeStats type)
	{
		var data = AllFleetStatData.Find((FleetStatData item) => { return item.StatType == type; });
		return data.Icon;
	}

	public Sprite GetModuleUpgradeIcon(string iconName)
	{
		// Linear search by iconName; an unknown name falls back to the first icon, so the list
		// must not be empty.
		int count = ModuleUpgraderIcons.Count;

		for (int i = 0; i < count; i++) {
			if (ModuleUpgraderIcons [i].iconName == iconName)
				return ModuleUpgraderIcons [i].icon;
		}

		return ModuleUpgraderIcons [0].icon;
	}

	public string GetModulePerkString(ModuleUpgradeStats stat)
	{
		int count = ModulePerkStrings.Count;
		for (int i = 0; i < count; i++) {
			if (ModulePerkStrings [i].Stat == stat)
				return HNExtensions.ToNewColoredString(Language.Get(ModulePerkStrings [i].strValue));
		}

		// When no entry matches, the method returns the literal text "Not found" rather than null.
		return "Not found";
	}
	public string GetCommonTechnologyStatString(CommonTechnologyType stat){
		// Builds the localization key from the enum's integer value, so a member with value 2
		// gives "BOOSTER_COMMON_2".
		return HNExtensions.ToNewColoredString(Language.Get("BOOSTER_COMMON_" + (int)stat));
	}

	public string GetUniqueTechnologyStatString(UniqueTechnologyType stat){
		return HNExtensions.ToNewColoredString(Language.Get("BOOSTER_UNIQUE_" + (int)stat));
	}
}

[System.Serializable]
public class StatIconData
{
	public PerkBackgroundLevelIcons AllTypeBackground;
	public PerkBackgroundLevelIcons ArcaneTypeBackground;
	public PerkBackgroundLevelIcons InfernalTypeBackground;
	public PerkBackgroundLevelIcons VoidTypeBackground;

	public Sprite LevelOneTwoBorder;
	public Sprite LevelThreeFourBorder;

	public Sprite GetBackground(ShipClass type, int level)
	{
		// The level is checked first, so inside each case one of the four branches always returns.
		if (level < 1 || level > 4) {
			Debug.LogError ("Level not between 1 and 4");
			return null;
		}


		switch (type) {
		case ShipClass.None:
			if (level == 1)
				return AllTypeBackground.LevelOne;
			else if (level == 2)
				return AllTypeBackground.LevelTwo;
			else if (level == 3)
				return AllTypeBackground.LevelThree;
			else if (level == 4)
				return AllTypeBackground.LevelFour;
			break;

		case ShipClass.Arcane:
			if (level == 1)
				return ArcaneTypeBackground.LevelOne;
			else if (level == 2)
				return ArcaneTypeBackground.LevelTwo;
			else if (level == 3)
				return ArcaneTypeBackground.LevelThree;
			else if (level == 4)
				return ArcaneTypeBackground.LevelFour;
			break;

		case ShipClass.Void:
			if (level == 1)
				return VoidTypeBackground.LevelOne;
			else if (level == 2)
				return VoidTypeBackground.LevelTwo;
			else if (level == 3)
				return VoidTypeBackground.LevelThree;
			else if (level == 4)
				return VoidTypeBackground.LevelFour;
			break;

		case ShipClass.Infernal:
			if (level == 1)
				return InfernalTypeBackground.LevelOne;
			else if (level == 2)
				return InfernalTypeBackground.LevelTwo;
			else if (level == 3)
				return InfernalTypeBackground.LevelThree;
			else if (level == 4)
				return InfernalTypeBackground.LevelFour;
			break;

		// Any class other than the four handled above logs an error and returns null.
		default:
			Debug.LogError ("Ship type is unrecognized");
			break;
		}

		return null;
	}

	public Sprite GetBorder(int level)
	{
		// Borders are shared in pairs: levels 1 and 2 use one sprite, levels 3 and 4 the other;
		// any other level logs an error and returns null.
		if (level == 1 || level == 2)
			return LevelOneTwoBorder;
		else if (level == 3 || level == 4)
			return LevelThreeFourBorder;

		Debug.LogError ("Level not between 1 and 4");
		return null;
	}
}
