/*
 * Drives one technology row in the research list. SetParams fills in the static name, stats and
 * icon, and sets the row to its collapsed locked state. Evaluate then binds a runtime Technology
 * and calls Refresh, which redraws the texts, the upgrade button and the tab sprite. Refresh also
 * runs on every currency or language change. Unlock expands the row, swaps the strips, plays a
 * delayed particle effect and can pulse a hint on the first research; Revoke collapses the row
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PathologicalGames;
using DG.Tweening;

public class TechnologyElement : MonoBehaviour {

	public GameObject lockedStrip;
	public GameObject unlockedStrip;

	public ParticleSystem unlockEffect;

	public TextMeshProUGUI TechnologyNameText;
	public TextMeshProUGUI LockedTechnologyNameText;
	public TextMeshProUGUI TechnologyLvlText;

	public TextMeshProUGUI CommonStatText;
	public TextMeshProUGUI UniqueStatText;
    public Image tabBg;
	public Image iconBg;
	public Image TechnologyIcon;

	public Button UpgradeButton;
	public TextMeshProUGUI UpgradeCostTxt;
    public TextMeshProUGUI UpgradeInfoTxt;

	public CanvasGroup InfoIndicator;

	Technology Technology;
	private bool locked = true;

	Vector2 selfSize;

	void Awake() {
		// These events can fire before Evaluate binds a Technology; Refresh returns early until
		// then.
		Singleton<CurrencyManager>.Instance.Data.OnCurrencyChangedEvent += Refresh;
		Singleton<CurrencyManager>.Instance.Crystals.OnCurrencyChangedEvent += Refresh;
        Language.LanguageChangeEvent += Refresh;
    }

	public void SetParams(TechnologyData techData) {

		TechnologyNameText.text = Language.Get(techData.Name);
		LockedTechnologyNameText.text = Language.Get(techData.Name);

        CommonStatText.text = techData.CommonPerk.CommonStat.ToString();
		UniqueStatText.text = techData.UniquePerk.UniqueStat.ToString();

		// A height of 50 is the collapsed locked size. Turning the object off and on again re-runs
		// its enable callbacks after the resize.
		selfSize = GetComponent<RectTransform>().sizeDelta;
		selfSize.y = 50;
		GetComponent<RectTransform>().sizeDelta = selfSize;
		gameObject.SetActive(false);
		gameObject.SetActive(true);

		lockedStrip.SetActive(true);
		unlockedStrip.SetActive(false);

		InfoIndicator.gameObject.SetActive(false);

		TechnologyIcon.sprite = techData.Icon;
	}

	public void Evaluate(Technology Technology) {
		this.Technology = Technology;
		Refresh();
	}

	public void Refresh() {
		if (Technology == null) { 
			return;
		}

		TechnologyNameText.text = Language.Get(Technology.Name);
		LockedTechnologyNameText.text = Language.Get(Technology.Name);
		TechnologyLvlText.text = Language.Get("INFO_LVL")+Technology.CurrentTechnologyLevel.ToString();

        // Amounts are fractions shown as percents, so 0.25 renders as "+25% ". The plus sign is
        // added only for positive values, so 0 shows "0% " and a negative amount keeps its own
        // minus sign.
        CommonStatText.text = (Technology.CommonPerk.Amount > 0 ? "<color=white><b>+" : "<color=white><b>") + Technology.CommonPerk.Amount*100 + "% </b></color>" + Singleton<GameManager>.Instance.Config.GetCommonTechnologyStatString(Technology.CommonPerk.CommonStat);
        UniqueStatText.text = (Technology.UniquePerk.Amount > 0 ? "<color=white><b>+" : "<color=white><b>") + Technology.UniquePerk.Amount*100 + "% </b></color>" + Singleton<GameManager>.Instance.Config.GetUniqueTechnologyStatString(Technology.UniquePerk.UniqueStat);

        // The tab sprite follows the state: a locked row gets the disabled tab and a maxed row the
        // active tab. Otherwise the tab is active when the upgrade is affordable and inactive when
        // it is not.
        if (locked) {
			UpgradeButton.interactable = false;
			UpgradeCostTxt.text = string.Empty;
            UpgradeInfoTxt.text = Language.Get("TECH_LOCKED");
            tabBg.sprite = Singleton<UIManager>.Instance.bottomPanel.disabledTab;
        } else {
			// An INFINITE max level skips the cap check, so only affordability decides whether
			// such a technology can be upgraded.
			if (Technology.MaxTechnologyLevel != TechnologyLevel.INFINITE && Technology.CurrentTechnologyLevel >= Technology.MaxTechnologyLevel) {
				UpgradeButton.interactable = false;
				UpgradeCostTxt.text = string.Empty;
                UpgradeInfoTxt.text = Language.Get("LVL_MAX");
                tabBg.sprite = Singleton<UIManager>.Instance.bottomPanel.activeTab;
            } else {
				UpgradeButton.interactable = Singleton<CurrencyManager>.Instance.Data.Visual >= Technology.NextUpgradeCost;
				UpgradeCostTxt.text = "<sprite=2>"+Technology.NextUpgradeCost;
                UpgradeInfoTxt.text = Language.Get("INFO_LVL_UP");
                if (UpgradeButton.interactable) {
					tabBg.sprite = Singleton<UIManager>.Instance.bottomPanel.activeTab;
				} else {
					tabBg.sprite = Singleton<UIManager>.Instance.bottomPanel.inactiveTab;
				}
			}
		}
	}

	public void UpdateInfoWindow() {
		Singleton<UIManager>.Instance.TechnologyPanel.TechnologyInfoWindow.UpdateValues(Technology);
	}

	public void ShowInfoWindow() {
		Singleton<UIManager>.Instance.TechnologyPanel.ShowTechnologyInfo(Technology);
		// Killing with completion finishes the hint pulse at once, and its OnComplete then hides
		// the indicator.
		InfoIndicator.DOKill(true);
	}

	public void LevelUp() {
		Technology.LevelUpPressed();
	}

	public void Unlock(bool showUnlockFeedback) {
		locked = false;
		selfSize = GetComponent<RectTransform>().sizeDelta;
		// A height of 150 is the expanded unlocked size, the counterpart of the 50 used when
		// locked.
		selfSize.y = 150;
		GetComponent<RectTransform>().sizeDelta = selfSize;
		gameObject.SetActive(false);
		gameObject.SetActive(true);

		lockedStrip.SetActive(false);
		unlockedStrip.SetActive(true);


		// The particle effect starts 0.25 s after the unlock.
		DOVirtual.DelayedCall(0.25f, ShowUnlockEffect);
		if (showUnlockFeedback) {
			Singleton<UIManager>.Instance.TechnologyPanel.ShowTechnologyFeedback(TechnologyIcon.sprite, TechnologyNameText.text, Color.green);
		}

		// The hint shows only while no technology has been researched yet. It fades to full over 6
		// yoyo loops of 1.5 s each, about 9 s in total, and then deactivates.
		if (Singleton<TechnologyHandler>.Instance.TotalTechnologiesResearched == 0) {
			InfoIndicator.gameObject.SetActive(true);
			InfoIndicator.DOFade(1, 1.5f).SetLoops(6, LoopType.Yoyo).OnComplete(() =>  {
				InfoIndicator.gameObject.SetActive(false);
			});
		}
	}

	public void Revoke() {
		locked = true;
		selfSize = GetComponent<RectTransform>().sizeDelta;
		selfSize.y = 50;
		GetComponent<RectTransform>().sizeDelta = selfSize;
		LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponentInParent<RectTransform>());
		gameObject.SetActive(false);
		gameObject.SetActive(true);

		lockedStrip.SetActive(true);
		unlockedStrip.SetActive(false);
	}

	private void ShowUnlockEffect() {
		unlockEffect.gameObject.SetActive(true);
		unlockEffect.Play(true);
		// The effect is hidden 0.15 s after its main duration, so a 1 s effect is hidden 1.4 s
		// after the unlock.
		DOVirtual.DelayedCall(unlockEffect.main.duration + 0.15f, HideUnlockEffect);
	}

	private void HideUnlockEffect() {
		unlockEffect.Stop(true);
		unlockEffect.gameObject.SetActive(false);
	}
}
