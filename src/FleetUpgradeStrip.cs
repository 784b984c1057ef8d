/*
 * Drives one fleet-ship row of the upgrade UI: it shows the attached ship's name, level, DPS, cost
 * and perk progress, and turns taps on the action button into unlocks, single-level upgrades or
 * perk unlocks that spend gold. SetParams must run first; it attaches the ship and subscribes
 * EvaluateButton and UpdatePanelText to gold, level, perk and language changes, so the row
 * refreshes itself afterwards. EvaluateButton picks the button state and backgrounds, while
 * UpdatePanelText picks the texts and progress fill. Holding the button for a second opens mini
 * and mega bulk-upgrade buttons for three seconds. A static event makes sure only one row shows
 * them at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FleetUpgradeStrip : MonoBehaviour
{
	/// <summary>
	/// Shared by every row: the row for ship index 1 clears it in EvaluateButton, and any locked,
	/// affordable row sets it back to true.
	/// </summary>
	public static bool                        upgradeAvailable = false;
	public        Image                       tabBg;
	public        Image                       iconBg;
	public        GameObject                  ButtonHolder;
	public        Button                      ActionButton;
	public        Image                       ActionButtonImage;
	public        Sprite                      NormalUpgradeTexture;
	public        Sprite                      PerkUpgradeTexture;
	public        TextMeshProUGUI             ShipName;
	/// <summary>
	/// Set in SetParams and UpdatePanelText as rich text: the class name in the ship's colour, then
	/// the localized squad label on a second line at size 16.
	/// </summary>
	[SerializeField] private      TextMeshProUGUI ShipClass;
	public        TextMeshProUGUI             ShipLevel;
	public        TextMeshProUGUI             NextUpgrade;
	public        TextMeshProUGUI             ShipDamage;
	public        TextMeshProUGUI             ShipDescription;
	/// <summary>
	/// Used as the pool prefab for the expanding icon flash spawned by AnimateIcon.
	/// </summary>
	public        RectTransform               upgradeEffect;
	public        Image                       icon;

	public TextMeshProUGUI upgradeCostTxt;
	public TextMeshProUGUI newDPSTxt;
	public CanvasGroup     InfoIndicator;
	public Button          miniUpgradeBtn;
	public TextMeshProUGUI miniUpgradeCost;
	public TextMeshProUGUI miniUpgradeLevels;
	public Button          megaUpgradeBtn;
	public TextMeshProUGUI megaUpgradeCost;
	public TextMeshProUGUI megaUpgradeLevels;

	/// <summary>
	/// The fill that jumps straight to the real progress; lateUpgradeProgress trails behind it in
	/// Update.
	/// </summary>
	[SerializeField] Image                                             upgradeProgress;
	[SerializeField] Image                                             lateUpgradeProgress;
	[SerializeField] private RectTransform                             perkPanel;
	[SerializeField] private TextMeshProUGUI                           perkTxt;
	[SerializeField] private Image                                     perkIconBG;
	[SerializeField] private Image                                     perkIcon;
	[SerializeField] private CanvasGroup                               perkIconHolder;
	[SerializeField] private CanvasGroup                               perkMarkerHolder;
	/// <summary>
	/// Indexed by perk position in UpdateMarkers, so it needs at least as many entries as the ship
	/// has perks.
	/// </summary>
	[SerializeField] private Image[]                                   perkMarkers;
	public                   GameObject                                upgradeNotification;
	private                  FleetShip                                 attachedShip;
	/// <summary>
	/// Seconds the bulk buttons stay up once shown; BulkButtonsShowTimer counts this down, and any
	/// value above zero means they are showing.
	/// </summary>
	private                  float                                     BulkButtonsShowDuration = 3f;
	private                  float                                     BulkButtonsShowTimer;
	/// <summary>
	/// Seconds the action button must be held before the bulk buttons open; ButtonHoldDownTimer
	/// counts it down from pointer down.
	/// </summary>
	private                  float                                     ButtonHoldDownDuration = 1f;
	private                  float                                     ButtonHoldDownTimer;
	/// <summary>
	/// Time.time of the last single unlock or upgrade, used to spot a second press within one
	/// second.
	/// </summary>
	private                  float                                     lastUpgradeTime = 0;
	/// <summary>
	/// Set when the bulk buttons open during a hold, so the click that arrives on release is
	/// swallowed by OnActionButtonPressed rather than buying a level.
	/// </summary>
	private                  bool                                      DisableUpgrade;
	private                  Sequence                                  tweener;
	private                  Sequence                                  PerkHolderTweener;
	private                  Sequence                                  NextUpgradeTweener;
	private                  UIFloat                                   floater;
	private                  Vector2                                   defaultIconPosition;
	/// <summary>
	/// Bulk prices and level counts, filled by EvaluateButton while the bulk buttons show and reset
	/// to zero by HideBulkUpgradeButtons; MiniUpgrade and MegaUpgrade spend exactly these values.
	/// </summary>
	private ObscuredDouble     costForMini = 0;
	private                  ObscuredDouble                            costForMega = 0;
	private int                                                        possibleLevels = 0;
	private int                                                        possibleMiniLevels = 0;
	private int                                                        possibleMegaLevels = 0;
	public static OnUpgradeAvailable OnUpgradeAvailableEvent;
	public static OnUpgrade          OnUpgradeEvent;
	/// <summary>
	/// Raised when any row opens its bulk buttons; each row that is showing them has
	/// HideBulkUpgradeButtons subscribed, so opening one row closes the others.
	/// </summary>
	public static OnShowBulk         OnShowBulkEvent;
	public static OnFleetInfoClicked OnFleetInfoClickedEvent;

	#region delegates

	public delegate void OnUpgradeAvailable();

	/// <summary>
	/// Receives the ShipIndex of the ship that just gained a level through a single upgrade.
	/// </summary>
	public delegate void OnUpgrade(int shipIndex);

	public delegate void OnShowBulk();

	public delegate void OnFleetInfoClicked();

	#endregion

	/// <summary>
	/// Hides both bulk buttons and adds pointer down and up entries to the EventTrigger that must
	/// already sit on ActionButton; these drive the hold timer.
	/// </summary>
	private void Awake()
	{
		miniUpgradeBtn.gameObject.SetActive(false);
		megaUpgradeBtn.gameObject.SetActive(false);
		var trigger = ActionButton.GetComponent<EventTrigger>();

		var entryDown = new EventTrigger.Entry();
		entryDown.eventID = EventTriggerType.PointerDown;
		entryDown.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData) data); });

		var entryUp = new EventTrigger.Entry();
		entryUp.eventID = EventTriggerType.PointerUp;
		entryUp.callback.AddListener((data) => { OnPointerUpDelegate((PointerEventData) data); });

		trigger.triggers.Add(entryDown);
		trigger.triggers.Add(entryUp);

		ButtonHoldDownTimer = 0;
		BulkButtonsShowTimer = 0;
		lastUpgradeTime = 0;
		if (floater == null)
		{
			// Captured before the float animation moves the icon, so OnDisable can put it back at
			// its resting spot.
			defaultIconPosition = icon.rectTransform.anchoredPosition;
			floater = icon.GetComponent<UIFloat>();
		}
	}

	private void OnEnable()
	{
		// Before SetParams there is no ship to show, so an early enable does nothing.
		if (attachedShip == null)
			return;

		UpdatePanelText();
		// Locked ships keep a still icon; only unlocked ones float.
		if (attachedShip.CurrentState != FleetShipState.Locked)
		{
			if(floater != null)
				floater.StartFloat();
		}
	}

	private void OnDisable()
	{
		HideBulkUpgradeButtons();

		if (tweener != null && tweener.IsPlaying())
		{
			// Completing the perk-panel sequence runs its OnComplete, which deactivates the panel;
			// the other two sequences are killed where they stand.
			StopCoroutine(ShowPerkPanel());
			tweener.Kill(true);
		}

		if (NextUpgradeTweener != null && NextUpgradeTweener.IsPlaying())
		{
			NextUpgradeTweener.Kill(false);
		}

		if (PerkHolderTweener != null && PerkHolderTweener.IsPlaying())
		{
			PerkHolderTweener.Kill(false);
		}

		// Stops the float and resets the icon, so the next enable starts from the captured
		// position.
		floater.StopFloat();

		icon.rectTransform.anchoredPosition = defaultIconPosition;
	}

	private void Update()
	{
		if (!gameObject.activeSelf)
			return;

		// OnPointerUpDelegate zeroes this timer, so it only reaches zero here if the press lasted
		// the full hold duration.
		if (ButtonHoldDownTimer > 0)
		{
			ButtonHoldDownTimer -= Time.deltaTime;
			if (ButtonHoldDownTimer <= 0)
			{
				ShowBulkUpgradeButtons();
			}
		}

		// Closes the bulk buttons once their three seconds run out.
		if (BulkButtonsShowTimer > 0)
		{
			BulkButtonsShowTimer -= Time.deltaTime;
			if (BulkButtonsShowTimer <= 0)
			{
				HideBulkUpgradeButtons();
			}
		}
		
		// The trailing bar catches up at a speed of 2.5 times the remaining gap per second, so it
		// slows as it closes in: a gap of 0.4 first moves at 1.0 per second. If the real fill
		// drops, for example after a perk resets it, the trailing bar snaps down at once.
		if (upgradeProgress.fillAmount > lateUpgradeProgress.fillAmount)
		{
			lateUpgradeProgress.fillAmount = Mathf.MoveTowards(lateUpgradeProgress.fillAmount, upgradeProgress.fillAmount, Time.deltaTime * (upgradeProgress.fillAmount - lateUpgradeProgress.fillAmount) * 2.5f);
		}
		else if (upgradeProgress.fillAmount < lateUpgradeProgress.fillAmount)
		{
			lateUpgradeProgress.fillAmount = upgradeProgress.fillAmount;
		}
	}

	/// <summary>
	/// A null argument keeps the ship that is already attached. Each call adds its handlers to the
	/// gold, level, perk and language events, so the row then refreshes on its own.
	/// </summary>
	public virtual void SetParams(FleetShip shipToAttach)
	{
		if (shipToAttach != null)
		{
			attachedShip = shipToAttach;
		}

		icon.sprite = attachedShip.icon;
		ShipName.text = Language.Get(attachedShip.Name);
		ShipClass.text = "<b><color=" +attachedShip.ShipColor.ToRGBHex() + "> "+attachedShip.LevelData.Class.ConvertToNewFleetClassName() + "</b></color><size=16>\n" + Language.Get("FLEET_SQUAD") + "</size>";
		ShipDescription.text = Language.Get(attachedShip.Description);

		Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent    += EvaluateButton;
		attachedShip.LevelData.LevelChangedEvent += UpdatePanelText;
		attachedShip.OnPerkUnlockedEvent         += UpdatePanelText;
		Language.LanguageChangeEvent             += UpdatePanelText;

		InfoIndicator.gameObject.SetActive(false);

		// Same lazy capture as in Awake, in case this runs while floater is still unset.
		if (floater == null)
		{
			defaultIconPosition = icon.rectTransform.anchoredPosition;
			floater = icon.GetComponent<UIFloat>();
		}
		if (attachedShip.CurrentState != FleetShipState.Locked)
		{
			floater.StartFloat();
		}

		// Sets the first button state and sprites right away, without waiting for a gold change.
		EvaluateButton();
	}

	/// <summary>
	/// Runs on every gold change. It decides whether the action button is affordable, whether the
	/// row is visible, which tab and icon backgrounds to use and whether to show the upgrade
	/// notification. While the bulk buttons are open it also recomputes their level counts and
	/// prices, and it always finishes by refreshing the perk markers.
	/// </summary>
	public void EvaluateButton()
	{
		if (attachedShip == null)
			return;

		// Ship index 1 resets the shared flag; afterwards only Locked rows that can afford their
		// unlock set it again.
		if (attachedShip.ShipIndex == 1)         
			upgradeAvailable = false;

		
		switch (attachedShip.CurrentState)
		{
			case FleetShipState.Locked:

					// Locked rows compare gold's Visual value with the unlock price; they are
					// hidden beyond FleetManager.visibleShipsInUI, so only the next few locked
					// ships appear.
					ActionButton.interactable = (Singleton<CurrencyManager>.Instance.Gold.Visual >= attachedShip.NextUpgradeCost);

					if (attachedShip.ShipIndex <= Singleton<FleetManager>.Instance.visibleShipsInUI)
					{
						gameObject.SetActive(true);
					}
					else
					{
						gameObject.SetActive(false);
					}
					
					if (ActionButton.interactable)
					{
						// The notification and scroll target are set only when the notification is
						// not already on and the player ship is at level 10 or higher, so the
						// scroll target is not reset on every gold change.
						if (!upgradeNotification.activeSelf && Singleton<GameManager>.Instance.PlayerShipObject.LevelData.CurrentLevel >= 10)
						{
							upgradeNotification.SetActive(true);
							Singleton<UIManager>.Instance.bottomPanel.menuBtns.SetFleetScrollTarget(attachedShip.ShipIndex);
						}

						upgradeAvailable = true;
						// An affordable locked ship uses the inactive backgrounds, and an
						// unaffordable one uses the disabled ones. The active backgrounds are only
						// used by unlocked ships that can pay.
						tabBg.sprite = Singleton<UIManager>.Instance.bottomPanel.inactiveTab;
						iconBg.sprite = Singleton<UIManager>.Instance.bottomPanel.inactiveIcon;
						
						if (OnUpgradeAvailableEvent != null)
							OnUpgradeAvailableEvent();

					}
					else
					{
						tabBg.sprite = Singleton<UIManager>.Instance.bottomPanel.disabledTab;
						iconBg.sprite = Singleton<UIManager>.Instance.bottomPanel.disabledIcon;
						upgradeNotification.SetActive(false);
					}

				break;
			case FleetShipState.Normal:
				gameObject.SetActive(true);
				ActionButton.interactable = (Singleton<CurrencyManager>.Instance.Gold.Visual >= attachedShip.NextUpgradeCost);
				upgradeNotification.SetActive(false);
				if (ActionButton.interactable)
				{
					tabBg.sprite = Singleton<UIManager>.Instance.bottomPanel.activeTab;
					iconBg.sprite = Singleton<UIManager>.Instance.bottomPanel.activeIcon;
				}
				else
				{
					tabBg.sprite = Singleton<UIManager>.Instance.bottomPanel.inactiveTab;
					iconBg.sprite = Singleton<UIManager>.Instance.bottomPanel.inactiveIcon;
				}

				break;
			case FleetShipState.PerkUpgrade:
				gameObject.SetActive(true);
				// In PerkUpgrade the price is the milestone cost, not the per-level cost.
				ActionButton.interactable = (Singleton<CurrencyManager>.Instance.Gold.Visual >= attachedShip.NextMilestoneCost);
				upgradeNotification.SetActive(false);
				if (ActionButton.interactable)
				{
					tabBg.sprite = Singleton<UIManager>.Instance.bottomPanel.activeTab;
					iconBg.sprite = Singleton<UIManager>.Instance.bottomPanel.activeIcon;
				}
				else
				{
					tabBg.sprite = Singleton<UIManager>.Instance.bottomPanel.inactiveTab;
					iconBg.sprite = Singleton<UIManager>.Instance.bottomPanel.inactiveIcon;
				}

				break;
			case FleetShipState.Maxed:
				gameObject.SetActive(true);
				ActionButton.interactable = false;
				upgradeNotification.SetActive(false);
				tabBg.sprite = Singleton<UIManager>.Instance.bottomPanel.inactiveTab;
				iconBg.sprite = Singleton<UIManager>.Instance.bottomPanel.inactiveIcon;
				break;
		}

		// Bulk pricing is skipped for locked ships. Below six affordable levels the buttons are
		// hidden.
		if (BulkButtonsShowTimer > 0 && attachedShip.CurrentState != FleetShipState.Locked)
		{
			possibleLevels = attachedShip.MaxUpgradeLevelsPossible();
			if (possibleLevels > 5)
			{
				miniUpgradeBtn.gameObject.SetActive(true);
				miniUpgradeBtn.interactable = true;
				// With 6 to 10 affordable levels, only the mini button shows, and it buys all of
				// them.
				if (possibleLevels <= 10)
				{
					megaUpgradeBtn.gameObject.SetActive(false);
					megaUpgradeBtn.interactable = false;
					costForMega = 0;
					costForMini = attachedShip.GetUpgradeCostsForSpecificLevels(possibleLevels);
					possibleMiniLevels = possibleLevels;
					possibleMegaLevels = 0;
				}
				else
				{
					megaUpgradeBtn.gameObject.SetActive(true);
					megaUpgradeBtn.interactable = true;
					
					// Above 10 levels, mini buys a round step and mega buys everything. 37 levels
					// give a mini of 10 and a mega of 37; 250 give 100 and 250; 5000 give 1000 and
					// 5000.
					if (possibleLevels <= 100)
						possibleMiniLevels = 10;
					else if (possibleLevels <= 1000)
						possibleMiniLevels = 100;
					else
						possibleMiniLevels = 1000;
					
					possibleMegaLevels = possibleLevels;
					costForMega = attachedShip.GetUpgradeCostsForSpecificLevels(possibleLevels);
					costForMini = attachedShip.GetUpgradeCostsForSpecificLevels(possibleMiniLevels);
				}
				
				miniUpgradeCost.text = "<sprite=1>" + costForMini.DoubleToFormattedString();
				miniUpgradeLevels.text = "Level +" + possibleMiniLevels;

				// Mega texts are written even when that button is hidden; they then read a zero
				// cost and "Level +0".
				megaUpgradeCost.text = "<sprite=1>" + costForMega.DoubleToFormattedString();
				megaUpgradeLevels.text = "Level +" + possibleMegaLevels;

			}
			else
				HideBulkUpgradeButtons();
		}
		else
			HideBulkUpgradeButtons();

		UpdateMarkers();
	}

	/// <summary>
	/// Fills every text and the progress bar for the ship's current state. It runs from SetParams'
	/// events, from OnEnable and through the level and perk handlers. It does not touch button
	/// interactability, which EvaluateButton owns.
	/// </summary>
	public void UpdatePanelText()
	{
		ShipName.text = Language.Get(attachedShip.Name);
		ShipClass.text = "<b><color=" +attachedShip.ShipColor.ToRGBHex() + "> "+attachedShip.LevelData.Class.ConvertToNewFleetClassName() + "</b></color><size=16>\n" + Language.Get("FLEET_SQUAD") + "</size>";
		ShipDescription.text = Language.Get(attachedShip.Description);
		switch (attachedShip.CurrentState)
		{
			case FleetShipState.Locked:
				ActionButtonImage.sprite = NormalUpgradeTexture;
				ShipDescription.gameObject.SetActive(true);
				ShipLevel.gameObject.SetActive(false);
				ShipDamage.gameObject.SetActive(false);
				NextUpgrade.gameObject.SetActive(false);
				upgradeCostTxt.text = "<sprite=1>" + attachedShip.NextUpgradeCost.DoubleToFormattedString();
				newDPSTxt.text = "<color=#D4D4D4FF>" + Language.Get("INFO_UNLOCK") + "</color>\n" + "+" + (attachedShip.GetNextLevelShipDPS() - attachedShip.GetCurrentShipDPS()).DoubleToFormattedString() + "<color=#D4D4D4FF> " + "DPS";
				upgradeProgress.fillAmount = 0;
				break;
			case FleetShipState.Normal:
				ActionButtonImage.sprite = NormalUpgradeTexture;
				ShipDescription.gameObject.SetActive(false);
				ShipLevel.gameObject.SetActive(true);
				ShipDamage.gameObject.SetActive(true);
				upgradeCostTxt.text = "<sprite=1>" + attachedShip.NextUpgradeCost.DoubleToFormattedString();
				newDPSTxt.text = "<color=#D4D4D4FF>" + Language.Get("INFO_LVL_UP") + "</color>\n" + "+" + (attachedShip.GetNextLevelShipDPS() - attachedShip.GetCurrentShipDPS()).DoubleToFormattedString() + "<color=#D4D4D4FF> " + "DPS";
				// The next milestone label only appears while unlockedPerks still indexes into
				// FleetUpgradeMilestones.
				if (attachedShip.unlockedPerks < Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones.Length)
				{
					NextUpgrade.gameObject.SetActive(true);
					NextUpgrade.text = Language.Get("INFO_UPGRADE_AT") + ". <b><color=white>" + Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones[attachedShip.unlockedPerks];
				}
				else
				{
					NextUpgrade.gameObject.SetActive(false);
				}

				// Progress is measured from the previous milestone to the next. With milestones
				// 25, 50 and 100, level 10 with no perks gives 10/25 = 0.4, and level 30 with one
				// perk gives (30-25)/(50-25) = 0.2. The float casts keep the division fractional.
				// Once every milestone is passed, this branch leaves the fill as it was.
				if (attachedShip.unlockedPerks == 0)
				{
					upgradeProgress.fillAmount = (float) attachedShip.LevelData.CurrentLevel / (float) Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones[attachedShip.unlockedPerks];
				}
				else if (attachedShip.unlockedPerks < Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones.Length)
				{
					upgradeProgress.fillAmount = (float) (attachedShip.LevelData.CurrentLevel - Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones[attachedShip.unlockedPerks - 1]) / (float) (Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones[attachedShip.unlockedPerks] -
					                                                                                                                                                             Singleton<GameManager>.Instance.Config.GameConstants.FleetUpgradeMilestones[attachedShip.unlockedPerks - 1]);
				}

				break;
			case FleetShipState.PerkUpgrade:
				ActionButtonImage.sprite = PerkUpgradeTexture;
				ShipDescription.gameObject.SetActive(false);
				ShipLevel.gameObject.SetActive(true);
				ShipDamage.gameObject.SetActive(true);
				NextUpgrade.gameObject.SetActive(true);
				upgradeCostTxt.text = "<sprite=1>" + attachedShip.NextMilestoneCost.DoubleToFormattedString();
				newDPSTxt.text = Language.Get("INFO_UPGRADE");
				// Shows the pending perk, e.g. an Amount of 0.1 reads "+10% " followed by the
				// localized stat description.
				NextUpgrade.text = "<color=#F0B956FF>" + "+" + attachedShip.Perks[attachedShip.unlockedPerks].Amount * 100f + "% " + Singleton<GameManager>.Instance.Config.GetFleetPerkDescription(attachedShip.Perks[attachedShip.unlockedPerks].statType);
				upgradeProgress.fillAmount = 1;
				break;
			case FleetShipState.Maxed:
				ActionButtonImage.sprite = NormalUpgradeTexture;
				ShipDescription.gameObject.SetActive(false);
				ShipLevel.gameObject.SetActive(true);
				ShipDamage.gameObject.SetActive(true);
				NextUpgrade.gameObject.SetActive(false);
				upgradeCostTxt.text = "MAX";
				newDPSTxt.text = string.Empty;
				upgradeProgress.fillAmount = 1;
				break;
		}

		ShipLevel.text = Language.Get("INFO_LVL") + " " + attachedShip.LevelData.CurrentLevel.ToString();
		ShipDamage.text = "DPS: " + attachedShip.GetCurrentShipDPS().DoubleToFormattedString();

		// Caps the fill at 1 when the level has gone past the next milestone.
		if (upgradeProgress.fillAmount > 1)
			upgradeProgress.fillAmount = 1;

		// Clears the trailing bar at once, for example for a locked ship, rather than waiting for
		// Update to snap it down.
		if (upgradeProgress.fillAmount == 0)
			lateUpgradeProgress.fillAmount = 0;
	}

	/// <summary>
	/// Paints one marker per perk, white when unlocked and black when not. It then picks what
	/// shares the space under the name: only the markers once all perks are unlocked, only the
	/// NextUpgrade text for locked ships or a pending perk, and otherwise a looping cross-fade
	/// between the two.
	/// </summary>
	public void UpdateMarkers()
	{
		for (int i = 0; i < attachedShip.Perks.Count; i++)
		{
			if (i < attachedShip.unlockedPerks)
			{
				perkMarkers[i].sprite = Singleton<FleetManager>.Instance.perkMarker_White;
			}
			else
			{
				perkMarkers[i].sprite = Singleton<FleetManager>.Instance.perkMarker_Black;
			}
		}

		// When no perk is left, the markers stay on permanently and the next-upgrade text is
		// hidden.
		if (attachedShip.unlockedPerks >= attachedShip.Perks.Count)
		{
			NextUpgrade.alpha     = 0;
			perkMarkerHolder.alpha = 1;

			if (NextUpgradeTweener != null && NextUpgradeTweener.IsPlaying())
			{
				NextUpgradeTweener.Kill(false);
			}

			if (PerkHolderTweener != null && PerkHolderTweener.IsPlaying())
			{
				PerkHolderTweener.Kill(false);
			}

			return;
		}
		if (attachedShip.CurrentState == FleetShipState.Locked || attachedShip.CurrentState == FleetShipState.PerkUpgrade)
		{
			NextUpgrade.alpha     = 1;
			perkMarkerHolder.alpha = 0;

			if (NextUpgradeTweener != null && NextUpgradeTweener.IsPlaying())
			{
				NextUpgradeTweener.Kill(false);
			}

			if (PerkHolderTweener != null && PerkHolderTweener.IsPlaying())
			{
				PerkHolderTweener.Kill(false);
			}

			return;
		}

		// EvaluateButton calls this on every gold change, so a running cross-fade is left alone
		// instead of being restarted.
		if (NextUpgradeTweener != null && NextUpgradeTweener.IsPlaying())
			return;
		
		NextUpgrade.alpha     = 1;
		perkMarkerHolder.alpha = 0;
		// Each loop waits 5 s, fades the text out over 0.5 s, waits 5 s and fades it back in. The
		// marker sequence runs the mirror image on the same timing, so one is visible while the
		// other is hidden; both repeat until killed.
		NextUpgradeTweener     = DOTween.Sequence();
		NextUpgradeTweener.Append(NextUpgrade.DOFade(0, 0.5f).SetDelay(5));
		NextUpgradeTweener.Append(NextUpgrade.DOFade(1, 0.5f).SetDelay(5));
		NextUpgradeTweener.SetLoops(-1);

		PerkHolderTweener = DOTween.Sequence();
		PerkHolderTweener.Append(perkMarkerHolder.DOFade(1, 0.5f).SetDelay(5));
		PerkHolderTweener.Append(perkMarkerHolder.DOFade(0, 0.5f).SetDelay(5));
		PerkHolderTweener.SetLoops(-1);
	}

	#region Unlock Ship Logic

	/// <summary>
	/// Spends the current upgrade price to add the ship to the fleet at its first level, then
	/// flashes the icon and starts floating.
	/// </summary>
	void UnlockShip()
	{
		// The price is read before UpgradeShip, so the charge is the amount shown for this step,
		// whatever NextUpgradeCost reports afterwards.
		double cost = attachedShip.NextUpgradeCost;
		if (Singleton<FleetManager>.Instance.OnUnlockShipEvent != null)
			Singleton<FleetManager>.Instance.OnUnlockShipEvent();
		Singleton<FleetManager>.Instance.AddToFleet(attachedShip);
		attachedShip.UpgradeShip(1);
		Singleton<CurrencyManager>.Instance.Gold.Decrement(cost);
		Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("ShipEvent:FleetShipUnlocked" + attachedShip.ShipIndex, (int) Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel);

		AnimateIcon();

		// start info tween
		if (attachedShip.ShipIndex == 1)
		{
			// For the first ship, the info hint pulses in and out over 1.5 s per half, six times
			// (about 9 s), then hides. ShowFleetInfo can end it early.
			InfoIndicator.gameObject.SetActive(true);
			InfoIndicator.DOFade(1, 1.5f)
			  .SetLoops(6, LoopType.Yoyo)
			  .OnComplete(() => { InfoIndicator.gameObject.SetActive(false); });
		}

		floater.StartFloat();
	}

	#endregion

	#region Upgrade Ship Logic

	void UpgradeShip()
	{
		double cost = attachedShip.NextUpgradeCost;
		// The analytics event fires only on ship 1's first upgrade from level 1.
		if (attachedShip.ShipIndex == 1 && attachedShip.LevelData.CurrentLevel == 1)
		{
			Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("ShipEvent:FirstFleetShipUpgraded", (int) Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel);
		}

		attachedShip.UpgradeShip(1);
		Singleton<CurrencyManager>.Instance.Gold.Decrement(cost);

		AnimateIcon();
		if (OnUpgradeEvent != null)
		{
			OnUpgradeEvent(attachedShip.ShipIndex);
		}
	}

	/// <summary>
	/// Spends the milestone price to unlock the next perk. It shows the perk panel and resets the
	/// trailing bar so it refills from empty.
	/// </summary>
	void UpgradeNextPerk()
	{
		double cost = attachedShip.NextMilestoneCost;
		if (Singleton<FleetManager>.Instance.OnUnlockShipUpgradeEvent != null)
			Singleton<FleetManager>.Instance.OnUnlockShipUpgradeEvent();
		// A coroutine runs up to its first yield inside StartCoroutine, so ShowPerkPanel reads the
		// perk at the current unlockedPerks index before UnlockNextPerk is called.
		StartCoroutine(ShowPerkPanel());
		attachedShip.UnlockNextPerk();
		lateUpgradeProgress.fillAmount = 0;
		Singleton<CurrencyManager>.Instance.Gold.Decrement(cost);
		AnimateIcon();
	}

	#endregion

	/// <summary>
	/// Takes a copy of upgradeEffect from the "UIPool" pool, parents it to this row over the icon
	/// with the icon's sprite and colour, then fades it out in 0.3 s while it grows to 3x in 0.25
	/// s. It is despawned after 0.4 s, once both tweens have ended.
	/// </summary>
	void AnimateIcon()
	{
		var go = PoolManager.Pools["UIPool"].Spawn(upgradeEffect.transform);
		var ei = go.GetComponent<Image>();
		var rt = go.GetComponent<RectTransform>();

		go.SetParent(transform);
		ei.sprite = icon.sprite;
		ei.color = icon.color;
		rt.anchoredPosition = icon.rectTransform.anchoredPosition;
		rt.localScale = Vector3.one;

		ei.DOFade(0, 0.3f);
		rt.DOScale(Vector3.one * 3, 0.25f);

		PoolManager.Pools["UIPool"].Despawn(go, 0.4f);
	}

	IEnumerator ShowPerkPanel()
	{
		var desc = "<b><color=white>" + "+" + attachedShip.Perks[attachedShip.unlockedPerks].Amount * 100f + "% " + "</color></b>" + Singleton<GameManager>.Instance.Config.GetFleetPerkDescription(attachedShip.Perks[attachedShip.unlockedPerks].statType);
		// This local named icon hides the field of the same name inside this method, so perkIcon
		// gets the perk's icon, not the ship's.
		var icon = Singleton<GameManager>.Instance.Config.GetFleetPerkIcon(attachedShip.Perks[attachedShip.unlockedPerks].statType);


		Sprite                                     iconBg         = null;
		// Counts how many perks in the ship's whole list share each stat type. The background
		// level is that total for the pending perk's stat, not its rank: with perks damage, speed,
		// damage, either damage perk gets level 2.
		Dictionary<FleetShipUpgradeStats, int>     statLevelHolder = new Dictionary<FleetShipUpgradeStats, int>();

		for (int i = 0; i < attachedShip.Perks.Count; i++)
		{
			if (statLevelHolder.ContainsKey(attachedShip.Perks[i].statType))
			{
				statLevelHolder[attachedShip.Perks[i].statType]++;
			}
			else
			{
				statLevelHolder.Add(attachedShip.Perks[i].statType, 1);
			}
		}

		int level = statLevelHolder[attachedShip.Perks[attachedShip.unlockedPerks].statType];
		switch (attachedShip.Perks[attachedShip.unlockedPerks].statType)
		{
			case FleetShipUpgradeStats.SelfDamageMultiplier:
			case FleetShipUpgradeStats.AllDamageMultiplier:
			case FleetShipUpgradeStats.GoldDroppedMultiplier:
			case FleetShipUpgradeStats.SelfASMultiplier:
			case FleetShipUpgradeStats.AllASMultiplier:
			case FleetShipUpgradeStats.SelfProjectileSpeed:
				// Stat types not listed in this switch leave iconBg null.
				iconBg = Singleton<GameManager>.Instance.Config.AllStatIconData.GetBackground(global::ShipClass.None, level);
				break;
			case FleetShipUpgradeStats.ClassDamageMultiplierArcane:
			case FleetShipUpgradeStats.ClassCriticalRateArcane:
			case FleetShipUpgradeStats.ClassCriticalDamageMultiplierArcane:
			case FleetShipUpgradeStats.ClassASMultiplierArcane:
				iconBg = Singleton<GameManager>.Instance.Config.AllStatIconData.GetBackground(global::ShipClass.Arcane, level);
				break;
			case FleetShipUpgradeStats.ClassDamageMultiplierVoid:
			case FleetShipUpgradeStats.ClassCriticalRateVoid:
			case FleetShipUpgradeStats.ClassCriticalDamageMultiplierVoid:
			case FleetShipUpgradeStats.ClassASMultiplierVoid:
				iconBg = Singleton<GameManager>.Instance.Config.AllStatIconData.GetBackground(global::ShipClass.Void, level);
				break;
			case FleetShipUpgradeStats.ClassDamageMultiplierInfernal:
			case FleetShipUpgradeStats.ClassCriticalRateInfernal:
			case FleetShipUpgradeStats.ClassCriticalDamageMultiplierInfernal:
			case FleetShipUpgradeStats.ClassASMultiplierInfernal:
				iconBg = Singleton<GameManager>.Instance.Config.AllStatIconData.GetBackground(global::ShipClass.Infernal, level);
				break;
		}


		// If a previous panel is still playing, this waits until it finishes; otherwise it waits
		// one frame. Both paths yield, so the rest of the body runs after UnlockNextPerk.
		if (tweener != null && tweener.IsPlaying())
		{
			var wait = new WaitUntil(() => { return !tweener.IsPlaying(); });
			yield return wait;
		}
		else
		{
			yield return null;
		}

		perkTxt.text = desc;
		perkIcon.sprite = icon;
		perkIconBG.sprite       = iconBg;
		perkPanel.localScale    = Vector3.zero;
		perkPanel.gameObject.SetActive(true);
		perkIconHolder.alpha = 0;
		perkTxt.alpha        = 0;

		// The panel pops in with OutBack over 0.25 s, fades its icon in over 0.25 s and its text
		// over 0.5 s. It holds for 1 s, shrinks away in 0.15 s and deactivates on completion.
		tweener = DOTween.Sequence();
		tweener.Append(perkPanel.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack));
		tweener.Append(perkIconHolder.DOFade(1, 0.25f));
		tweener.Append(perkTxt.DOFade(1, 0.5f));
		tweener.Append(perkPanel.DOScale(Vector3.zero, 0.15f).SetEase(Ease.InBack).SetDelay(1));
		tweener.OnComplete(() => { perkPanel.gameObject.SetActive(false); });
	}

	/// <summary>
	/// Ignored during a pending perk or while already showing. Otherwise it starts the three-second
	/// window, raises OnShowBulkEvent so any other row closes its buttons, and only then subscribes
	/// this row, so it does not close itself. EvaluateButton then fills in the button prices.
	/// </summary>
	void ShowBulkUpgradeButtons()
	{
		if (attachedShip.CurrentState == FleetShipState.PerkUpgrade || BulkButtonsShowTimer > 0)
			return;

		BulkButtonsShowTimer = BulkButtonsShowDuration;
		// After a hold, the release click still reaches OnActionButtonPressed; this flag makes
		// that click do nothing.
		DisableUpgrade       = true;

		if(OnShowBulkEvent != null)
			OnShowBulkEvent();
		
		OnShowBulkEvent += HideBulkUpgradeButtons;
		EvaluateButton();
	}

	void HideBulkUpgradeButtons()
	{
		BulkButtonsShowTimer = 0;
		DisableUpgrade       = false;
		miniUpgradeBtn.gameObject.SetActive(false);
		miniUpgradeBtn.interactable = false;
		megaUpgradeBtn.gameObject.SetActive(false);
		megaUpgradeBtn.interactable = false;
		costForMini = costForMega = 0;
		possibleMiniLevels        = possibleMegaLevels = 0;
		
		// Leaves the shared event so a later opening by another row does not call back into this
		// one; removing a handler that is not subscribed has no effect.
		OnShowBulkEvent -= HideBulkUpgradeButtons;
	}

	/// <summary>
	/// Spends the mini bulk price and levels last computed by EvaluateButton.
	/// </summary>
	public void MiniUpgrade()
	{
		attachedShip.UpgradeShip(possibleMiniLevels);
		Singleton<CurrencyManager>.Instance.Gold.Decrement(costForMini);
		AnimateIcon();
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
	}

	public void MegaUpgrade()
	{
		attachedShip.UpgradeShip(possibleMegaLevels);
		Singleton<CurrencyManager>.Instance.Gold.Decrement(costForMega);
		AnimateIcon();
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
	}

	#region Buttons Functions

	/// <summary>
	/// A press while the bulk buttons are showing clears DisableUpgrade and starts no hold, so the
	/// following click upgrades normally.
	/// </summary>
	public void OnPointerDownDelegate(PointerEventData data)
	{
		if (BulkButtonsShowTimer > 0)
		{
			DisableUpgrade = false;
			return;
		}

		ButtonHoldDownTimer = ButtonHoldDownDuration;
	}

	public void OnPointerUpDelegate(PointerEventData data)
	{
		ButtonHoldDownTimer = 0;
	}

	/// <summary>
	/// Ends a long press without buying anything by consuming DisableUpgrade. Otherwise it acts on
	/// the ship's state, and Maxed does nothing. For locked and normal ships, a press within one
	/// second of the previous one also opens the bulk buttons, and the press still buys its level.
	/// </summary>
	public void OnActionButtonPressed()
	{
		if (DisableUpgrade == true)
		{
			DisableUpgrade = false;
			return;
		}

		switch (attachedShip.CurrentState)
		{
			case FleetShipState.Locked:
				if (Time.time - lastUpgradeTime < 1f)
					ShowBulkUpgradeButtons();
				lastUpgradeTime = Time.time;
				UnlockShip();
				Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
				break;
			case FleetShipState.Normal:
				if (Time.time - lastUpgradeTime < 1f)
					ShowBulkUpgradeButtons();
				lastUpgradeTime = Time.time;
				UpgradeShip();
				Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
				break;
			case FleetShipState.PerkUpgrade:
				Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_UNLOCK);
				UpgradeNextPerk();
				break;
		}
	}

	/// <summary>
	/// Opens the fleet panel for this ship. DOKill with completion finishes the info pulse, so its
	/// OnComplete hides the indicator.
	/// </summary>
	public void ShowFleetInfo()
	{
		if (OnFleetInfoClickedEvent != null)
			OnFleetInfoClickedEvent();
		Singleton<UIManager>.Instance.ShowFleetPanel(attachedShip);
		InfoIndicator.DOKill(true);
	}

	#endregion
}
