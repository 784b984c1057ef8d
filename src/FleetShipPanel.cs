/*
 * Fills a ship detail panel from a FleetShip and closes it through an animator trigger. SetValues
 * writes the headline stats, then walks the serialized milestone strips in step with the ship's
 * perk list, so strip i always shows perk i. Each perk's tier is its running count among earlier
 * perks of the same stat type, and that tier picks its name, background and border.
 */
using System.Collections.Generic;
using HNGameInternal;
using UnityEngine;
using UnityEngine.UI;

public class FleetShipPanel : MonoBehaviour
{
	/// <summary>
	/// Tab background for strips whose perk is activated; lockedTab is used for the others.
	/// </summary>
	public Sprite lockedTab;

	public Sprite unlockedTab;

	[SerializeField]
	private Animator animator;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private TMPro.TextMeshProUGUI shipName;

	[SerializeField]
	private TMPro.TextMeshProUGUI shipLvl;

	[SerializeField]
	private TMPro.TextMeshProUGUI shipClass;

	[SerializeField]
	private TMPro.TextMeshProUGUI shipDescription;

	[SerializeField]
	private TMPro.TextMeshProUGUI dps;

	[SerializeField]
	private TMPro.TextMeshProUGUI critRate;

	[SerializeField]
	private TMPro.TextMeshProUGUI critDmg;

	[SerializeField]
	private Image captainIcon;

	[SerializeField]
	private TMPro.TextMeshProUGUI captainName;

	/// <summary>
	/// One strip per perk slot; strips past the ship's perk count are hidden, and perks past the
	/// strip count are never shown.
	/// </summary>
	[SerializeField]
	private FleetInfoStrip[] milestoneStrips;

	/// <summary>
	/// Can be called again for another ship, since every strip is either hidden or has its text,
	/// sprites and tint rewritten.
	/// </summary>
	public void SetValues(FleetShip ship)
	{
		icon.sprite = ship.icon;
		shipName.text = Language.Get(ship.Name);
		shipDescription.text = Language.Get(ship.Description);
		shipLvl.text = Language.Get("INFO_LVL") + ship.LevelData.CurrentLevel;
		shipClass.text = HNExtensions.ToNewColoredString(ship.LevelData.Class.ConvertToNewFleetClassName());
		dps.text = ship.GetCurrentShipDPS().DoubleToFormattedString();
		// The rate is a fraction, so 0.125 becomes "12.5" followed by a grey percent sign.
		critRate.text = (ship.GetTotalCriticalRate() * 100f).ToString("F1") + "<color=#BBBBBB>%</color>";
		critDmg.text = ship.GetShipCriticalDamageMultiplier().ToString("F2") + "<color=#BBBBBB>x</color>";
		// Counts stat types seen so far, so perks [AllDamage, SelfAS, AllDamage] get tiers 1, 1,
		// 2.
		Dictionary<FleetShipUpgradeStats, int> statCounts = new Dictionary<FleetShipUpgradeStats, int>();
		for (int i = 0; i < milestoneStrips.Length; i++)
		{
			if (i >= ship.Perks.Count)
			{
				milestoneStrips[i].gameObject.SetActive(false);
				continue;
			}
			if (statCounts.ContainsKey(ship.Perks[i].statType))
			{
				statCounts[ship.Perks[i].statType]++;
			}
			else
			{
				statCounts.Add(ship.Perks[i].statType, 1);
			}
			int tier = statCounts[ship.Perks[i].statType];
			milestoneStrips[i].gameObject.SetActive(true);
			// Writes the tier-based name back into the ship's perk as well as showing it.
			ship.Perks[i].name = Singleton<GameManager>.Instance.Config.GetFleetPerkName(ship.Perks[i].statType, tier);
			milestoneStrips[i].MilestoneName.text = ship.Perks[i].name;
			// Amount is a fraction too: 0.05 gives "+5% " before the config description.
			milestoneStrips[i].Description.text = "<b><color=white>+" + ship.Perks[i].Amount * 100f + "% </color></b>" + Singleton<GameManager>.Instance.Config.GetFleetPerkDescription(ship.Perks[i].statType);
			// General stats use the ShipClass.None background; class stats use their class's
			// background at the same tier.
			switch (ship.Perks[i].statType)
			{
			case FleetShipUpgradeStats.SelfDamageMultiplier:
			case FleetShipUpgradeStats.AllDamageMultiplier:
			case FleetShipUpgradeStats.GoldDroppedMultiplier:
			case FleetShipUpgradeStats.SelfASMultiplier:
			case FleetShipUpgradeStats.AllASMultiplier:
			case FleetShipUpgradeStats.SelfProjectileSpeed:
				milestoneStrips[i].BG.sprite = Singleton<GameManager>.Instance.Config.AllStatIconData.GetBackground(ShipClass.None, tier);
				break;
			case FleetShipUpgradeStats.ClassDamageMultiplierArcane:
			case FleetShipUpgradeStats.ClassCriticalRateArcane:
			case FleetShipUpgradeStats.ClassCriticalDamageMultiplierArcane:
			case FleetShipUpgradeStats.ClassASMultiplierArcane:
				milestoneStrips[i].BG.sprite = Singleton<GameManager>.Instance.Config.AllStatIconData.GetBackground(ShipClass.Arcane, tier);
				break;
			case FleetShipUpgradeStats.ClassDamageMultiplierVoid:
			case FleetShipUpgradeStats.ClassCriticalRateVoid:
			case FleetShipUpgradeStats.ClassCriticalDamageMultiplierVoid:
			case FleetShipUpgradeStats.ClassASMultiplierVoid:
				milestoneStrips[i].BG.sprite = Singleton<GameManager>.Instance.Config.AllStatIconData.GetBackground(ShipClass.Void, tier);
				break;
			case FleetShipUpgradeStats.ClassDamageMultiplierInfernal:
			case FleetShipUpgradeStats.ClassCriticalRateInfernal:
			case FleetShipUpgradeStats.ClassCriticalDamageMultiplierInfernal:
			case FleetShipUpgradeStats.ClassASMultiplierInfernal:
				milestoneStrips[i].BG.sprite = Singleton<GameManager>.Instance.Config.AllStatIconData.GetBackground(ShipClass.Infernal, tier);
				break;
			}
			milestoneStrips[i].Icon.sprite = Singleton<GameManager>.Instance.Config.GetFleetPerkIcon(ship.Perks[i].statType);
			milestoneStrips[i].Border.sprite = Singleton<GameManager>.Instance.Config.AllStatIconData.GetBorder(tier);
			if (ship.Perks[i].IsActivated)
			{
				milestoneStrips[i].Tint.enabled = false;
				milestoneStrips[i].UnlockLvl.text = string.Empty;
				milestoneStrips[i].TabBg.sprite = unlockedTab;
			}
			else
			{
				// The unlock level is read by strip index, so FleetUpgradeMilestones needs an
				// entry for every perk shown.
				milestoneStrips[i].UnlockLvl.text = Language.Get("INFO_LVL") + "\n" + Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones[i];
				milestoneStrips[i].Tint.enabled = true;
				milestoneStrips[i].TabBg.sprite = lockedTab;
			}
		}
	}

	/// <summary>
	/// Only fires the "Close" trigger; the animator handles hiding the panel.
	/// </summary>
	public void Hide()
	{
		animator.SetTrigger("Close");
	}
}
