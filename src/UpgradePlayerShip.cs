/*
 * Runs the upgrade panel for one player ship. SetParams binds the ship, and EvaluateButton then
 * works out from the ship's state and current gold whether the action button can be pressed, which
 * sprite it shows and whether bulk upgrade buttons appear, and it finishes by calling
 * UpdatePanelText to refresh the labels and the progress bar. In the Normal state a press buys one
 * level, and two presses within a second, or holding the button for a second, show the mini and
 * mega bulk buttons for three seconds. In the Milestone state a press opens a choice of two
 * modules, and ActivateModule applies the chosen one. Gold, Data and language change events re-run
 * these refreshes.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class UpgradePlayerShip : MonoBehaviour
{
    /* VARIABLES & MEMBERS */
    #region Variables And Members

    [Header("TARGET COMPONENTS")]
    //Buttons
    public UnityEngine.UI.Button ActionButton;

    /// <summary>
    /// The image whose sprite EvaluateButton swaps between the normal, evolve and transform
    /// textures below.
    /// </summary>
    [SerializeField] private UnityEngine.UI.Image ActionButtonImage;
    [SerializeField] private Sprite NormalUpgradeTexture;
    [SerializeField] private Sprite MilestoneEvolveTexture;
    [SerializeField] private Sprite MilestoneTransformTexture;
    /// <summary>
    /// Backgrounds for the two module choice buttons, chosen in ShowModuleButtons by whether the
    /// current module set transforms the ship.
    /// </summary>
    [SerializeField] private Sprite EvolveBtnSprite;
    [SerializeField] private Sprite TransformBtnSprite;

    [SerializeField] private TextMeshProUGUI ShipName;
    [SerializeField] private TextMeshProUGUI ShipLevel;
    [SerializeField] private TextMeshProUGUI ShipDamage;
    [SerializeField] private TextMeshProUGUI upgradeCostTxt;
    [SerializeField] private TextMeshProUGUI newDPSTxt;
    [SerializeField] private TextMeshProUGUI fleetDPSToDmgTxt;

    /// <summary>
    /// Shows the level of the next module milestone, or that it is available, as set in
    /// UpdatePanelText.
    /// </summary>
    [SerializeField] private TextMeshProUGUI MilestoneText;

    //Mini panels
    [SerializeField] private UnityEngine.UI.Button miniUpgradeBtn;

    /// <summary>
    /// The cost and level labels for the bulk buttons are only rewritten while their button is
    /// active in the hierarchy.
    /// </summary>
    [SerializeField] private TextMeshProUGUI miniUpgradeCost;
    [SerializeField] private TextMeshProUGUI miniUpgradeLevels;
    [SerializeField] private UnityEngine.UI.Button megaUpgradeBtn;
    [SerializeField] private TextMeshProUGUI megaUpgradeCost;
    [SerializeField] private TextMeshProUGUI megaUpgradeLevels;

    [SerializeField] private GameObject upgradeButtons;
    public GameObject moduleButtons;

    public UnityEngine.UI.Button leftModuleButton;
    [SerializeField] private UnityEngine.UI.Image leftModuleBtnGraphic;
    [SerializeField] private UnityEngine.UI.Image leftModuleIcon;
    [SerializeField] private TextMeshProUGUI leftModuleName;
    [SerializeField] private TextMeshProUGUI[] leftStats;
    [SerializeField] private TextMeshProUGUI leftButtonName;
    
    public UnityEngine.UI.Button rightModuleButton;
    [SerializeField] private UnityEngine.UI.Image rightModuleBtnGraphic;
    [SerializeField] private UnityEngine.UI.Image rightModuleIcon;
    [SerializeField] private TextMeshProUGUI rightModuleName;
    [SerializeField] private TextMeshProUGUI[] rightStats;
    [SerializeField] private TextMeshProUGUI rightButtonName;

    [SerializeField] private UnityEngine.UI.Image shipIcon;
    /// <summary>
    /// upgradeProgress shows progress toward the next module unlock level, and lateUpgradeProgress
    /// trails it in Update so gains appear as a growing bar behind it.
    /// </summary>
    [SerializeField] private UnityEngine.UI.Image upgradeProgress;
    [SerializeField] private UnityEngine.UI.Image lateUpgradeProgress;
    /// <summary>
    /// Hint shown after the first module activation, faded in and out by ActivateModule.
    /// </summary>
    [SerializeField] private CanvasGroup infoIndicator;

    /// <summary>
    /// Tap effect taken from the ActionButton object in Awake and played after single upgrades and
    /// when module buttons open.
    /// </summary>
    private ButtonTapFeedback upgradeBtnEffect;
    private PlayerShip attachedShip;

    //Mini panel
    private ObscuredDouble costForMini;
    /// <summary>
    /// Bulk offers cached by EvaluateButton and later spent by MiniUpgrade and MegaUpgrade, so each
    /// charge matches the level count shown on its label. HideBulkUpgradeButtons resets all of them
    /// to zero.
    /// </summary>
    private ObscuredDouble costForMega;
    private int possibleLevels;
    private int possibleMiniLevels;
    private int possibleMegaLevels;

    //Others
    private float BulkButtonsShowDuration = 3.0f;
    /// <summary>
    /// Seconds left before the bulk buttons hide. A value above zero means bulk mode is on.
    /// </summary>
    private float BulkButtonsShowTimer;
    /// <summary>
    /// How long the action button must be held before the bulk buttons appear.
    /// </summary>
    private float ButtonHoldDownDuration = 1.0f;
    /// <summary>
    /// Counts down while the button is held. Pointer up sets it to zero, so a release before one
    /// second cancels the hold.
    /// </summary>
    private float ButtonHoldDownTimer;

    /// <summary>
    /// Time.time of the last single upgrade, used to spot two quick presses in a row.
    /// </summary>
    private float lastUpgradeTime;
    /// <summary>
    /// When true, the next action button click is swallowed instead of buying a level.
    /// </summary>
    private bool DisableUpgrade;

    /* EVENTS & CALLBACKS */
    public delegate void OnPlayerShipUpgradeAvailable();
    /// <summary>
    /// Raised by EvaluateButton every time it finds enough gold in the Normal state, so it can fire
    /// again on each gold change.
    /// </summary>
    public OnPlayerShipUpgradeAvailable OnPlayerShipUpgradeAvailableEvent;


    public delegate void OnPlayerShipUpgrade();
    public OnPlayerShipUpgrade OnPlayerShipUpgradeEvent;
    public delegate void OnPlayerShipModuleUpgradeAvailable();
    /// <summary>
    /// Raised by EvaluateButton every time it runs in the Milestone state.
    /// </summary>
    public OnPlayerShipModuleUpgradeAvailable OnPlayerShipModuleUpgradeAvailableEvent;

    public delegate void OnPlayerShipModuleUpgrade();
    public OnPlayerShipModuleUpgrade OnPlayerShipModuleUpgradeEvent;

    public delegate void OnPlayerShipModuleClick();
    public OnPlayerShipModuleClick OnPlayerShipModuleClickEvent;
    public delegate void OnPlayerShipModuleInfoClick();
    public OnPlayerShipModuleInfoClick OnPlayerShipModuleInfoClickEvent;

    
    #endregion Variables And Members

    #region MONOBEHAVIOR METHODS

    /// <summary>
    /// Hooks currency and language events and adds pointer down and up entries to the EventTrigger
    /// on ActionButton, which must be present, so holding the button can be timed alongside its
    /// normal click.
    /// </summary>
    void Awake()
    {
        upgradeBtnEffect = ActionButton.GetComponent<ButtonTapFeedback>();

        miniUpgradeBtn.gameObject.SetActive(false);
        megaUpgradeBtn.gameObject.SetActive(false);

        // Gold changes can alter affordability, so they run the full evaluation. Data changes only
        // refresh the text.
        Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent += EvaluateButton;
        Singleton<CurrencyManager>.Instance.Data.OnCurrencyChangedEvent += UpdatePanelText;
        Language.LanguageChangeEvent += UpdatePanelText;
        // A language change also closes an open module choice and goes back to the upgrade
        // buttons.
        Language.LanguageChangeEvent += HideModuleButtons;

        var trigger = ActionButton.GetComponent<UnityEngine.EventSystems.EventTrigger>();

        var entry = new UnityEngine.EventSystems.EventTrigger.Entry();
        entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
        // The cast holds because PointerDown and PointerUp triggers deliver PointerEventData.
        entry.callback.AddListener((data) => { OnPointerDownDelegate((UnityEngine.EventSystems.PointerEventData)data); });

        var exit = new UnityEngine.EventSystems.EventTrigger.Entry();
        exit.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
        exit.callback.AddListener((data) => { OnPointerUpDelegate((UnityEngine.EventSystems.PointerEventData)data); });

        trigger.triggers.Add(entry);
        trigger.triggers.Add(exit);

        BulkButtonsShowTimer = 0.0f;
        ButtonHoldDownTimer = 0.0f;

        lastUpgradeTime = 0.0f;
    }

    /// <summary>
    /// Leaving the panel always drops bulk mode, so the buttons never stay visible when it is shown
    /// again.
    /// </summary>
    void OnDisable()
    {
        HideBulkUpgradeButtons();
    }

    void Update()
    {
        // The hold timer only runs between pointer down and pointer up. Reaching zero while the
        // button is still held opens bulk mode.
        if (ButtonHoldDownTimer > 0.0f)
        {
            ButtonHoldDownTimer -= Time.deltaTime;
            if (ButtonHoldDownTimer <= 0.0f)
            {
                ShowBulkUpgradeButtons();
            }
        }

        // Bulk mode closes itself once its three seconds are over.
        if (BulkButtonsShowTimer > 0.0f)
        {
            BulkButtonsShowTimer -= Time.deltaTime;
            if (BulkButtonsShowTimer <= 0.0f)
            {
                HideBulkUpgradeButtons();
            }
        }

        if (upgradeProgress.fillAmount > lateUpgradeProgress.fillAmount)
        {
            // The step grows with the gap, so the trailing bar eases in. For example, a gap of 0.4
            // at 60 frames per second moves about 0.4 × 2.5 / 60 ≈ 0.017 in the first frame and
            // less after that. MoveTowards keeps it from overshooting.
            lateUpgradeProgress.fillAmount = Mathf.MoveTowards(lateUpgradeProgress.fillAmount, upgradeProgress.fillAmount, Time.deltaTime * (upgradeProgress.fillAmount - lateUpgradeProgress.fillAmount) * 2.5f);
        }
        else if (upgradeProgress.fillAmount < lateUpgradeProgress.fillAmount)
        {
            // When progress drops, for example after a new module segment starts, the trailing bar
            // snaps down at once instead of easing.
            lateUpgradeProgress.fillAmount = upgradeProgress.fillAmount;
        }
    }

    #endregion MONOBEHAVIOR METHODS
    #region PUBLIC METHODS

    /// <summary>
    /// Binds the panel to a ship, hides the info hint and evaluates the panel straight away.
    /// </summary>
    public virtual void SetParams(PlayerShip attachedShip)
    {
        this.attachedShip = attachedShip;

        infoIndicator.gameObject.SetActive(false);

        EvaluateButton();
    }

    /// <summary>
    /// Returns early until SetParams has bound a ship. Otherwise it sets the button for the ship's
    /// state, rebuilds or hides the bulk offers, and always ends with UpdatePanelText.
    /// </summary>
    public void EvaluateButton()
    {
        if (attachedShip == null) return;

        switch (attachedShip.CurrentState)
        {
            #region NORMAL
            case PlayerShipState.Normal:
                // Affordability compares the displayed Gold value against the price of the next
                // single level.
                ActionButton.interactable = (Singleton<CurrencyManager>.Instance.Gold.Visual >= attachedShip.NextUpgradeCost);
                ActionButtonImage.sprite = NormalUpgradeTexture;

                if (ActionButton.interactable)
                {
                    if (OnPlayerShipUpgradeAvailableEvent != null) OnPlayerShipUpgradeAvailableEvent();
                }

                break;
            #endregion NORMAL
            #region MILESTONE
            case PlayerShipState.Milestone:
                ActionButton.interactable = true;
                if (OnPlayerShipModuleUpgradeAvailableEvent != null) OnPlayerShipModuleUpgradeAvailableEvent();

                // The same module set index, ActivatedModules, picks the texture here, in
                // UpdatePanelText and in ShowModuleButtons.
                if (attachedShip.ModuleHandlerObject.ModuleSets[(int)attachedShip.ModuleHandlerObject.ActivatedModules].DoesTransformation == true)
                {
                    ActionButtonImage.sprite = MilestoneTransformTexture;
                }
                else
                {
                    ActionButtonImage.sprite = MilestoneEvolveTexture;
                }

                // A milestone always cancels bulk mode and any pending swallowed click, so the
                // next press opens the module choice.
                BulkButtonsShowTimer = 0.0f;
                DisableUpgrade = false;
                break;
            #endregion MILESTONE
        }

        // Bulk offers are only worked out while bulk mode is on, and they are recalculated on each
        // evaluation so they follow gold changes.
        if (BulkButtonsShowTimer > 0.0f)
        {
            possibleLevels = attachedShip.MaxUpgradeLevelsPossible();

            // Five or fewer affordable levels hide both bulk buttons. From 6 to 10, only mini
            // shows, offering all of them. Above that, mini offers a fixed step and mega offers
            // everything. For example, 50 gives 10 and 50, 500 gives 100 and 500, and 5000 gives
            // 1000 and 5000.
            if (possibleLevels > 5)
            {
                miniUpgradeBtn.gameObject.SetActive(true);
                miniUpgradeBtn.interactable = true;

                if (possibleLevels <= 10)
                {
                    megaUpgradeBtn.gameObject.SetActive(false);
                    megaUpgradeBtn.interactable = false;
                    costForMini = attachedShip.GetUpgradeCostsForSpecificLevels(possibleLevels);
                    costForMega = 0;
                    possibleMiniLevels = possibleLevels;
                    possibleMegaLevels = 0;
                }
                else
                {
                    megaUpgradeBtn.gameObject.SetActive(true);
                    megaUpgradeBtn.interactable = true;

                    if (possibleLevels <= 100)
                    {
                        possibleMiniLevels = 10;
                    }
                    else if (possibleLevels <= 1000)
                    {
                        possibleMiniLevels = 100;
                    }
                    else
                    {
                        possibleMiniLevels = 1000;
                    }

                    possibleMegaLevels = possibleLevels;

                    costForMega = attachedShip.GetUpgradeCostsForSpecificLevels(possibleLevels);
                    costForMini = attachedShip.GetUpgradeCostsForSpecificLevels(possibleMiniLevels);
                }
            }
            else
            {
                HideBulkUpgradeButtons();
            }
        }
        else
        {
            HideBulkUpgradeButtons();
        }

        UpdatePanelText();
    }

    #endregion PUBLIC METHODS
    #region PRIVATE METHODS
    #region GENERAL

    /// <summary>
    /// Fills the level, damage and fleet labels, then the milestone bar and text. The bar measures
    /// the current level within the span from the previous set's RequiredUnlockLevel to the current
    /// one.
    /// </summary>
    private void UpdatePanelText()
    {
        ShipLevel.text = Language.Get("INFO_LVL") + " " + attachedShip.LevelData.CurrentLevel.ToString();
        ShipDamage.text = Language.Get("INFO_DMG") + ": " + attachedShip.GetCurrentLevelDamage().DoubleToFormattedString();
        fleetDPSToDmgTxt.text = Language.Get("INFO_FLEET_DPS") + ": <b><color=white>" + Singleton<GameManager>.Instance.GameVariables.FleetToPlayerShipDamageMultiplier.ToString("F1") + "%";

        // The sprite only changes when ShipStates has an entry for the current transformation
        // count.
        if ((int)attachedShip.ModuleHandlerObject.ActivatedTransformations < attachedShip.ShipStates.Length)
        {
            shipIcon.sprite = attachedShip.ShipStates[(int)attachedShip.ModuleHandlerObject.ActivatedTransformations];
        }

        if ((int)attachedShip.ModuleHandlerObject.ActivatedModules == 0)
        {
            // The first segment starts at level zero. For example, level 15 with a required level
            // of 25 gives 15 / 25 = 0.6.
            upgradeProgress.fillAmount = (float)(int)attachedShip.LevelData.CurrentLevel / attachedShip.config.ModuleSets[(int)attachedShip.ModuleHandlerObject.ActivatedModules].RequiredUnlockLevel;

            if (upgradeProgress.fillAmount >= 1.0f)
            {
                MilestoneText.text = Language.Get("INFO_LVL") + "<b><color=white>" + attachedShip.config.ModuleSets[(int)attachedShip.ModuleHandlerObject.ActivatedModules].RequiredUnlockLevel + "</b></color> " + Language.Get("INFO_TRANSFORM_AVAILABLE");
            }
            else
            {
                MilestoneText.text = Language.Get("INFO_TRANSFORM_AT") + ". <b><color=white>" + attachedShip.config.ModuleSets[(int)attachedShip.ModuleHandlerObject.ActivatedModules].RequiredUnlockLevel;
            }
        }
        else if ((int)attachedShip.ModuleHandlerObject.ActivatedModules < attachedShip.config.ModuleSets.Count)
        {
            // Later segments measure from the previous set's unlock level. For example, thresholds
            // of 25 and 50 at level 40 give (40 − 25) / (50 − 25) = 0.6. The float cast makes the
            // division non-integer.
            upgradeProgress.fillAmount = (float)((int)attachedShip.LevelData.CurrentLevel - attachedShip.config.ModuleSets[(int)attachedShip.ModuleHandlerObject.ActivatedModules - 1].RequiredUnlockLevel) / (attachedShip.config.ModuleSets[(int)attachedShip.ModuleHandlerObject.ActivatedModules].RequiredUnlockLevel - attachedShip.config.ModuleSets[(int)attachedShip.ModuleHandlerObject.ActivatedModules - 1].RequiredUnlockLevel);
            if (upgradeProgress.fillAmount >= 1.0f)
            {
                if (attachedShip.ModuleHandlerObject.ModuleSets[(int)attachedShip.ModuleHandlerObject.ActivatedModules].DoesTransformation == true)
                {
                    MilestoneText.text = Language.Get("INFO_LVL") + "<b><color=white>" + attachedShip.config.ModuleSets[(int)attachedShip.ModuleHandlerObject.ActivatedModules].RequiredUnlockLevel + "</b></color> " + Language.Get("INFO_TRANSFORM_AVAILABLE");
                }
                else
                {
                    MilestoneText.text = Language.Get("INFO_LVL") + "<b><color=white>" + attachedShip.config.ModuleSets[(int)attachedShip.ModuleHandlerObject.ActivatedModules].RequiredUnlockLevel + "</b></color> " + Language.Get("INFO_UPGRADE_AVAILABLE");
                }
            }
            else
            {
                if (attachedShip.ModuleHandlerObject.ModuleSets[(int)attachedShip.ModuleHandlerObject.ActivatedModules].DoesTransformation == true)
                {
                    MilestoneText.text = Language.Get("INFO_TRANSFORM_AT") + ". <b><color=white>" + attachedShip.config.ModuleSets[(int)attachedShip.ModuleHandlerObject.ActivatedModules].RequiredUnlockLevel;
                }
                else
                {
                    MilestoneText.text = Language.Get("INFO_UPGRADE_AT") + ". <b><color=white>" + attachedShip.config.ModuleSets[(int)attachedShip.ModuleHandlerObject.ActivatedModules].RequiredUnlockLevel;
                }
            }
        }
        else
        {
            // Once every configured module set is active, no milestone is left, so the bar stays
            // full and the text is empty.
            MilestoneText.text = string.Empty;
            upgradeProgress.fillAmount = 1.0f;
        }

        switch (attachedShip.CurrentState)
        {
            #region NORMAL
            case PlayerShipState.Normal:
                upgradeCostTxt.gameObject.SetActive(true);
                newDPSTxt.fontSize = 18;

                // The cost is shown as a formatted double next to sprite 1 in the text's sprite
                // asset.
                upgradeCostTxt.text = "<sprite=1>" + ((double)attachedShip.NextUpgradeCost).DoubleToFormattedString();

                double nextDamage = attachedShip.GetNextLevelDamage();
                double currentDamage = attachedShip.GetCurrentLevelDamage();

                // Shows the gain of one level as the difference between next-level and
                // current-level damage, not the total.
                double damageIncrease = nextDamage - currentDamage;

                newDPSTxt.text = "<color=#D4D4D4FF>" + Language.Get("INFO_LVL_UP") + "</color>\n+" + damageIncrease.DoubleToFormattedString() + "<color=#D4D4D4FF> " + Language.Get("INFO_DMG");

                break;
            #endregion NORMAL
            #region MILESTONE
            case PlayerShipState.Milestone:
                // Module activation costs no gold here, so the cost label is hidden.
                upgradeCostTxt.gameObject.SetActive(false);
                newDPSTxt.fontSize = 20;

                if (attachedShip.ModuleHandlerObject.ModuleSets[(int)attachedShip.ModuleHandlerObject.ActivatedModules].DoesTransformation == true)
                {
                    newDPSTxt.text = Language.Get("INFO_TRANSFORM").ToUpper();
                }
                else
                {
                    newDPSTxt.text = Language.Get("INFO_UPGRADE").ToUpper();
                }
                break;
                #endregion MILESTONE
        }

        // activeInHierarchy also requires active parents, so hidden bulk buttons keep whatever
        // label they last had.
        if (miniUpgradeBtn.gameObject.activeInHierarchy) {
            miniUpgradeCost.text = "<sprite=1>" + ((double)costForMini).DoubleToFormattedString();
            miniUpgradeLevels.text = "Level +" + possibleMiniLevels;
        }

        if (megaUpgradeBtn.gameObject.activeInHierarchy)
        {
            megaUpgradeCost.text = "<sprite=1>" + ((double)costForMega).DoubleToFormattedString();
            megaUpgradeLevels.text = "Level +" + possibleMegaLevels;
        }

        // Holds the bar at 1 so levels past the threshold don't count beyond full.
        if (upgradeProgress.fillAmount > 1.0f)
        {
            upgradeProgress.fillAmount = 1.0f;
        }

        // A zero bar also clears the trailing bar in the same frame instead of waiting for the
        // snap in Update.
        if (upgradeProgress.fillAmount == 0)
        {
            lateUpgradeProgress.fillAmount = 0.0f;
        }
    }

    /// <summary>
    /// The charge uses NextUpgradeCost as it stands before Upgrade(1) adds the level.
    /// EvaluateButton then reflects the new level and the remaining gold.
    /// </summary>
    private void UpgradeShip()
    {
        Singleton<CurrencyManager>.Instance.Gold.Decrement(attachedShip.NextUpgradeCost);

        if (OnPlayerShipUpgradeEvent != null) OnPlayerShipUpgradeEvent();

        attachedShip.Upgrade(1);

        EvaluateButton();
        upgradeBtnEffect.ShowTapEffect();
    }

    public void ShowModuleINfo()
    {
        Singleton<UIManager>.Instance.ShowModulePanel(attachedShip);
        // Passing true completes the indicator's fade tween before killing it, so its OnComplete
        // runs and hides the indicator.
        infoIndicator.DOKill(true);
    }

    private void ShowBulkUpgradeButtons()
    {
        // Returns if bulk mode is already on, so a hold or a quick press during bulk mode does not
        // reset the three-second window.
        if (BulkButtonsShowTimer > 0.0f) return;

        BulkButtonsShowTimer = BulkButtonsShowDuration;
        // Swallows the click that follows, such as the release of the hold that opened bulk mode,
        // so it doesn't also buy a single level.
        DisableUpgrade = true;

        EvaluateButton();
    }

    private void HideBulkUpgradeButtons()
    {
        BulkButtonsShowTimer = 0.0f;
        DisableUpgrade = false;

        miniUpgradeBtn.gameObject.SetActive(false);
        miniUpgradeBtn.interactable = false;
        megaUpgradeBtn.gameObject.SetActive(false);
        megaUpgradeBtn.interactable = false;

        // Zeroed values keep stale offers out of the mini and mega handlers once the buttons are
        // hidden.
        costForMini = costForMega = 0;
        possibleMiniLevels = possibleMegaLevels = 0;
    }
    #endregion GENERAL
    #region CALLBACKS

    /// <summary>
    /// Spends the costForMini cached by the last evaluation, which priced exactly
    /// possibleMiniLevels. EvaluateButton then builds fresh offers from the new level and gold
    /// while bulk mode lasts.
    /// </summary>
    public void MiniUpgrade()
    {
        attachedShip.Upgrade(possibleMiniLevels);
        Singleton<CurrencyManager>.Instance.Gold.Decrement(costForMini);

        EvaluateButton();
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
    }

    public void MegaUpgrade()
    {
        attachedShip.Upgrade(possibleMegaLevels);
        Singleton<CurrencyManager>.Instance.Gold.Decrement(costForMega);

        EvaluateButton();
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
    }

    /// <summary>
    /// A new press while bulk buttons are visible clears the swallow flag, so that tap upgrades as
    /// usual. Otherwise it starts the hold countdown.
    /// </summary>
    public void OnPointerDownDelegate(UnityEngine.EventSystems.PointerEventData data)
    {
        if (BulkButtonsShowTimer > 0.0f)
        {
            DisableUpgrade = false;
        }
        else
        {
            ButtonHoldDownTimer = ButtonHoldDownDuration;
        }
    }

    public void OnPointerUpDelegate(UnityEngine.EventSystems.PointerEventData data)
    {
        ButtonHoldDownTimer = 0.0f;
    }

    /// <summary>
    /// A click swallowed after bulk mode opened only clears the flag and plays no sound.
    /// </summary>
    public void OnActionButtonPressed()
    {
        if (DisableUpgrade)
        {
            DisableUpgrade = false;
            return;
        }

        switch (attachedShip.CurrentState)
        {
            #region NORMAL
            case PlayerShipState.Normal:
                UpgradeShip();
                // Two presses less than a second apart open bulk mode. For example, presses at
                // 10.2 s and 10.8 s differ by 0.6 s. The level from the second press is still
                // bought first.
                if ((Time.time - lastUpgradeTime) < 1.0f)
                {
                    ShowBulkUpgradeButtons();
                }
                lastUpgradeTime = Time.time;
                break;
            #endregion NORMAL
            #region MILESTONE
            case PlayerShipState.Milestone:
                ShowModuleButtons();
                break;
                #endregion MILESTONE
        }
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_UPGRADE);
    }

    #endregion CALLBACKS

    /// <summary>
    /// Swaps the upgrade buttons for the two module choices of the current set. Module 0 fills the
    /// left side and module 1 the right, so the set needs at least two modules.
    /// </summary>
    private void ShowModuleButtons()
    {
        moduleButtons.gameObject.SetActive(true);
        upgradeButtons.gameObject.SetActive(false);
        ModuleSet moduleSet = attachedShip.ModuleHandlerObject.ModuleSets[(int)attachedShip.ModuleHandlerObject.ActivatedModules];

        if (moduleSet.DoesTransformation)
        {
            leftModuleBtnGraphic.sprite = TransformBtnSprite;
            rightModuleBtnGraphic.sprite = TransformBtnSprite;
            leftButtonName.text = Language.Get("INFO_TRANSFORM").ToUpper();
            rightButtonName.text = Language.Get("INFO_TRANSFORM").ToUpper();
        }
        else
        {
            leftModuleBtnGraphic.sprite = EvolveBtnSprite;
            rightModuleBtnGraphic.sprite = EvolveBtnSprite;
            leftButtonName.text = Language.Get("INFO_UPGRADE").ToUpper();
            rightButtonName.text = Language.Get("INFO_UPGRADE").ToUpper();
        }

        leftModuleIcon.sprite = moduleSet.Modules[0].icon;
        rightModuleIcon.sprite = moduleSet.Modules[1].icon;
        leftModuleName.text = Language.Get(moduleSet.Modules[0].name);
        rightModuleName.text = Language.Get(moduleSet.Modules[1].name);

        // Stat labels beyond the module's perk count are blanked, so labels from a set shown
        // earlier don't linger.
        for (int i = 0; i < leftStats.Length; ++i)
        {
            if (i >= moduleSet.Modules[0].ModulePerks.Count)
            {
                leftStats[i].text = string.Empty;
            }
            else
            {
                // Amount is a fraction shown as a percent to one decimal. For example, 0.125
                // becomes +12.5%. The left labels add bold white markup that the right labels
                // don't.
                leftStats[i].text = "<b><color=white>+" + System.Math.Round(moduleSet.Modules[0].ModulePerks[i].Amount * 100.0f, 1) + "% </color></b>" + Singleton<GameManager>.Instance.Config.GetModulePerkString(moduleSet.Modules[0].ModulePerks[i].statType);
            }
        }

        for (int i = 0; i < rightStats.Length; ++i)
        {
            if (i >= moduleSet.Modules[1].ModulePerks.Count)
            {
                rightStats[i].text = string.Empty;
            }
            else
            {
                rightStats[i].text = "+" + System.Math.Round(moduleSet.Modules[1].ModulePerks[i].Amount * 100.0f, 1) + "% " + Singleton<GameManager>.Instance.Config.GetModulePerkString(moduleSet.Modules[1].ModulePerks[i].statType);
            }
        }

        if (OnPlayerShipModuleClickEvent != null) OnPlayerShipModuleClickEvent();

        upgradeBtnEffect.ShowTapEffect();
    }

    private void HideModuleButtons()
    {
        moduleButtons.gameObject.SetActive(false);
        upgradeButtons.gameObject.SetActive(true);
    }

    /// <summary>
    /// Takes 0 for the left module and 1 for the right, as the analytics name shows. It applies the
    /// set, reports it, closes the choice and evaluates again for the ship's new state.
    /// </summary>
    public void ActivateModule(int moduleIndex)
    {
        attachedShip.ActivateModuleSet(moduleIndex);

        if (OnPlayerShipModuleUpgradeEvent != null) OnPlayerShipModuleUpgradeEvent();

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON_UNLOCK);

        // Only the first activation pulses the info hint: 1.5 s fades over 6 yoyo loops, about 9 s
        // in all, then hidden.
        if ((int)attachedShip.ModuleHandlerObject.ActivatedModules == 1)
        {
            infoIndicator.gameObject.SetActive(true);
            infoIndicator.DOFade(1.0f, 1.5f).SetLoops(6, LoopType.Yoyo).OnComplete(() => { infoIndicator.gameObject.SetActive(false); });
        }

        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("ModuleEvent:" + (moduleIndex == 0 ? "UnlockedLeft" : "UnlockedRight"));
        // The event name carries the new ActivatedModules count, with the enemy manager's current
        // level as the value.
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("ShipEvent:ModuleUnlocked" + (int)attachedShip.ModuleHandlerObject.ActivatedModules, (int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel);

        HideModuleButtons();

        // Restarts the trailing bar at empty so it grows with the new milestone segment.
        lateUpgradeProgress.fillAmount = 0.0f;

        EvaluateButton();
    }

    #endregion PRIVATE METHODS
}
