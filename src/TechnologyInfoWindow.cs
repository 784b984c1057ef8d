/*
 * Fills the detail popup for one technology: its current perks, a preview of the next level's
 * perks, the level-up cost, and the gain and cost of extracting it. UpdateValues stores the
 * technology that LevelUp and Extract later act on, so it must run before either of them. Extract
 * needs two presses: the first arms a confirmed flag and the second revokes the technology and
 * closes the window. Each UpdateValues call disarms the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class TechnologyInfoWindow : MonoBehaviour {

	[SerializeField] private Image TechnologyIcon;
	[SerializeField] private TextMeshProUGUI TechnologyNameTxt, TechnologyLvlTxt, TechnologyPerk1Txt, TechnologyPerk2Txt, TechnologyDescriptionTxt;
	[SerializeField] private TextMeshProUGUI newPerk1Txt, newPerk2Txt, lvlUpCostTxt, extractAmtTxt, extractCostTxt, extractTitleTxt;
	[SerializeField] private Button lvlUpBtn, extractBtn;
	[SerializeField] private Image ExtractBtnImage;
	[SerializeField] private Sprite defaultBtnSprite;
	[SerializeField] private Sprite confirmBtnSprite;

	Technology currentTechnology;

	bool confirmed;

	public void UpdateValues(Technology Technology) {
		// The icon is copied from the technology's own list row rather than from its data.
		TechnologyIcon.sprite = Technology.UIComponent.TechnologyIcon.sprite;
		TechnologyNameTxt.text = Language.Get(Technology.Name);
		TechnologyDescriptionTxt.text = Language.Get(Technology.Description);
        TechnologyLvlTxt.text = Language.Get("INFO_LVL")+Technology.CurrentTechnologyLevel.ToString();

        TechnologyPerk1Txt.text = (Technology.CommonPerk.Amount > 0 ? "<color=white><b>+" : "<color=white><b>") + Technology.CommonPerk.Amount * 100f + "% </b></color>" + Singleton<GameManager>.Instance.Config.GetCommonTechnologyStatString(Technology.CommonPerk.CommonStat);
        TechnologyPerk2Txt.text = (Technology.UniquePerk.Amount > 0 ? "<color=white><b>+" : "<color=white><b>") + Technology.UniquePerk.Amount * 100f + "% </b></color>" + Singleton<GameManager>.Instance.Config.GetUniqueTechnologyStatString(Technology.UniquePerk.UniqueStat);

        // When the current level equals the max, the window shows the maxed view. Otherwise it
        // previews the perk amounts of the next level, looked up by the current level index.
        if (Technology.CurrentTechnologyLevel == Technology.MaxTechnologyLevel) {
			lvlUpCostTxt.text = Language.Get("LVL_MAX");
			lvlUpBtn.interactable = false;
			newPerk1Txt.text = string.Empty;
			newPerk2Txt.text = string.Empty;
		} else {
			lvlUpCostTxt.text = "<sprite=2>"+Technology.NextUpgradeCost.ToString();
			lvlUpBtn.interactable = true;
			float perk1Amount = Technology.CommonPerk.GetNextLevelAmount((int)Technology.CurrentTechnologyLevel);
			float perk2Amount = Technology.UniquePerk.GetNextLevelAmount((int)Technology.CurrentTechnologyLevel);
            newPerk1Txt.text = (perk1Amount > 0 ? "<color=white><b>+" : "<color=white><b>") + perk1Amount * 100 + "% </b></color>" + Singleton<GameManager>.Instance.Config.GetCommonTechnologyStatString(Technology.CommonPerk.CommonStat);
            newPerk2Txt.text = (perk2Amount > 0 ? "<color=white><b>+" : "<color=white><b>") + perk2Amount * 100 + "% </b></color>" + Singleton<GameManager>.Instance.Config.GetUniqueTechnologyStatString(Technology.UniquePerk.UniqueStat);
        }

        // This check comes after the max-level branch and can only disable the button, so the
        // button is enabled only when the technology is both below its max and affordable.
        if (Singleton<CurrencyManager>.Instance.Data.Visual < Technology.NextUpgradeCost) {
			lvlUpBtn.interactable = false;
		}

		// The displayed gain is RevokeGain truncated to an int plus the handler's last unlock
		// cost; for example, 12.7 and 100 show as 112.
		extractAmtTxt.text = Language.Get("RETIRE_TXT") + ((int)Technology.RevokeGain + Singleton<TechnologyHandler>.Instance.LastTechnologyUnlockCost);
		extractCostTxt.text = "<sprite=0>"+Technology.RevokeCost.ToString();

		currentTechnology = Technology;
		// Resetting here means a window reopened for any technology always starts unconfirmed.
		confirmed = false;
		extractTitleTxt.text = Language.Get("BTN_EXTRACT");
		ExtractBtnImage.sprite = defaultBtnSprite;
	}

	public void LevelUp() {
		currentTechnology.LevelUpPressed();
	}

	public void Extract() {
		// Without enough crystals a popup is shown and the confirmation state is left as it was.
		if (Singleton<CurrencyManager>.Instance.Crystals.Visual < currentTechnology.RevokeCost) {
			Singleton<PopUpManager>.Instance.ShowNoCrystalsPopup();
			return;
		}

		if (confirmed) {
			currentTechnology.RevokePressed();
			extractTitleTxt.text = Language.Get("BTN_EXTRACT");
			confirmed = false;
			ExtractBtnImage.sprite = defaultBtnSprite;
			Close();
		} else {
			extractTitleTxt.text = Language.Get("BTN_CONFIRM");
			confirmed = true;
			ExtractBtnImage.sprite = confirmBtnSprite;
		}
	}

	public void Close() {
		// The window is closed through the animator's "Close" trigger; the method does not
		// deactivate the object itself.
		GetComponent<Animator>().SetTrigger("Close");
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_TECH_CLOSE);
	}
}
