/*
 * Builds the Ship list of the dock and the module panel. Into the list go the player ship strip,
 * then the research strip, then one strip per ability name, in that creation order. Every ability
 * strip is built and kept in AbilityUpgradeStrips in the same order as MenuAbilityStripNames, but
 * only the first MenuListedAbilities are left active. The module panel gets ten rows held in four
 * parallel arrays indexed alike, plus one ModuleInfoBox nested inside it. Both left and right
 * module cards call the same ActivateModule handler, told apart by a bound argument of 0 or 1.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The Ship list of the dock (ship upgrade, research, abilities) and the module panel.</summary>
public static partial class BaseScene
{
    /// <summary>
    /// Each name becomes a strip's object name, and its index is the strip's index in
    /// AbilityUpgradeStrips.
    /// </summary>
    static readonly string[] MenuAbilityStripNames =
    {
        "LaserStrip", "SalvoStrip", "BuffStrip", "DebuffStrip", "DoubleAttackStrip", "SpiritBombStrip", "GoldenEnemyStrip", "AutoTapperStrip"
    };

    /// <summary>Abilities from this index on have no row of their own in the list (kept hidden).</summary>
    const int MenuListedAbilities = 6;

    static void MenuBuildShipList(Transform list)
    {
        // The ship strip is built first and the research strip second, so both come before the
        // ability strips under the list.
        MenuBuildShipStrip(list);
        MenuBuildResearchStrip(list);

        // A fresh list is made on each build, so strips from an earlier build are not kept.
        AbilityUpgradeStrips = new List<AbilityUpgradeStrip>();
        for (int i = 0; i < MenuAbilityStripNames.Length; i++)
        {
            AbilityUpgradeStrip strip = MenuAbilityStrip(MenuAbilityStripNames[i], list);
            // Hidden strips are still added, keeping list indices equal to name indices; with
            // eight names and MenuListedAbilities at 6, GoldenEnemyStrip (6) and AutoTapperStrip
            // (7) start inactive.
            strip.gameObject.SetActive(i < MenuListedAbilities);
            AbilityUpgradeStrips.Add(strip);
        }
    }

    /// <summary>
    /// The player ship's row: upgrade button (hold or double tap opens the bulk buttons), the two
    /// module cards shown at a milestone, and the ship icon that opens the module panel.
    /// </summary>
    static void MenuBuildShipStrip(Transform list)
    {
        // The strip is stored in the static UpgradePlayerShip and aliased locally as ship for the
        // wiring below.
        UpgradePlayerShip = SceneKit.Ui<UpgradePlayerShip>("ShipStrip", list);
        UpgradePlayerShip ship = UpgradePlayerShip;
        Transform strip = ship.transform;

        // Tapping the ship icon calls ShowModuleINfo; the icon's Image is wired later as shipIcon.
        Button info = SceneKit.Button("ShipIcon", strip, ship.ShowModuleINfo);
        CanvasGroup infoIndicator = SceneKit.Ui<CanvasGroup>("InfoIndicator", info.transform);
        // The info indicator starts hidden.
        infoIndicator.gameObject.SetActive(false);

        GameObject upgradeButtons = SceneKit.Ui("UpgradeButtons", strip).gameObject;
        Button action = SceneKit.Button("UpgradeBtn", upgradeButtons.transform, ship.OnActionButtonPressed);
        // Of the action buttons built in these builders, only this one also gets
        // ButtonTapFeedback; it shares the bare EventTrigger setup of the fleet strip.
        action.gameObject.AddComponent<EventTrigger>();
        action.gameObject.AddComponent<ButtonTapFeedback>();
        Button mini = SceneKit.Button("MiniUpgradeBtn", upgradeButtons.transform, ship.MiniUpgrade);
        Button mega = SceneKit.Button("MegaUpgradeBtn", upgradeButtons.transform, ship.MegaUpgrade);

        GameObject moduleButtons = SceneKit.Ui("ModuleButtons", strip).gameObject;
        // Both module cards share one handler: the left binds argument 0 and the right binds 1, so
        // ActivateModule can tell which card was chosen.
        Button left = SceneKit.Button("LeftModuleBtn", moduleButtons.transform);
        left.onClick.AddPersistentListener(ship.ActivateModule, 0);
        Button right = SceneKit.Button("RightModuleBtn", moduleButtons.transform);
        right.onClick.AddPersistentListener(ship.ActivateModule, 1);
        // The module cards start hidden, leaving only the upgrade buttons in view.
        moduleButtons.SetActive(false);

        // The ship name is a localized label keyed SHIP_PLAYER_NAME, while level and damage are
        // plain texts. Each module card gets three texts named Stat, and the ship icon's graphic
        // is the info button's Image.
        MenuWire(ship,
            "ActionButton", action, "ActionButtonImage", action.GetComponent<Image>(),
            "NormalUpgradeTexture", SceneKit.Sprite("NormalUpgrade"), "MilestoneEvolveTexture", SceneKit.Sprite("MilestoneEvolve"),
            "MilestoneTransformTexture", SceneKit.Sprite("MilestoneTransform"), "EvolveBtnSprite", SceneKit.Sprite("EvolveBtn"),
            "TransformBtnSprite", SceneKit.Sprite("TransformBtn"),
            "ShipName", PopupsKit.Label("ShipName", strip, "SHIP_PLAYER_NAME"), "ShipLevel", SceneKit.Text("ShipLevel", strip),
            "ShipDamage", SceneKit.Text("ShipDamage", strip), "upgradeCostTxt", SceneKit.Text("Cost", action.transform),
            "newDPSTxt", SceneKit.Text("Gain", action.transform), "fleetDPSToDmgTxt", SceneKit.Text("FleetDPSToDmg", strip),
            "MilestoneText", SceneKit.Text("Milestone", strip),
            "miniUpgradeBtn", mini, "miniUpgradeCost", SceneKit.Text("Cost", mini.transform),
            "miniUpgradeLevels", SceneKit.Text("Levels", mini.transform),
            "megaUpgradeBtn", mega, "megaUpgradeCost", SceneKit.Text("Cost", mega.transform),
            "megaUpgradeLevels", SceneKit.Text("Levels", mega.transform),
            "upgradeButtons", upgradeButtons, "moduleButtons", moduleButtons,
            "leftModuleButton", left, "leftModuleBtnGraphic", left.GetComponent<Image>(),
            "leftModuleIcon", SceneKit.Image("Icon", left.transform), "leftModuleName", SceneKit.Text("Name", left.transform),
            "leftStats", MenuTexts("Stat", left.transform, 3), "leftButtonName", SceneKit.Text("Label", left.transform),
            "rightModuleButton", right, "rightModuleBtnGraphic", right.GetComponent<Image>(),
            "rightModuleIcon", SceneKit.Image("Icon", right.transform), "rightModuleName", SceneKit.Text("Name", right.transform),
            "rightStats", MenuTexts("Stat", right.transform, 3), "rightButtonName", SceneKit.Text("Label", right.transform),
            "shipIcon", info.GetComponent<Image>(), "upgradeProgress", SceneKit.Image("Progress", strip),
            "lateUpgradeProgress", SceneKit.Image("LateProgress", strip), "infoIndicator", infoIndicator);
    }

    static void MenuBuildResearchStrip(Transform list)
    {
        // The research strip's fields are all set through MenuWire.
        ResearchStrip = SceneKit.Ui<ResearchStrip>("ResearchStrip", list);
        Transform strip = ResearchStrip.transform;
        MenuWire(ResearchStrip,
            "bg", SceneKit.Image("Background", strip),
            "researchBtn", SceneKit.Button("ResearchBtn", strip, ResearchStrip.ShowResearchWindow),
            "researchIconBtn", SceneKit.Button("ResearchIcon", strip, ResearchStrip.ShowResearchWindow),
            "requiredLvlTxt", SceneKit.Text("RequiredLevel", strip), "researchlvlTxt", SceneKit.Text("ResearchLevel", strip),
            "researchTitileTxt", PopupsKit.Label("Title", strip, "RESEARCH_TITLE"), "notif", MenuBadge("Notif", strip));
    }

    /// <summary>An ability's row.</summary>
    static AbilityUpgradeStrip MenuAbilityStrip(string name, Transform list)
    {
        // The strip's object takes its name from the ability list; everything inside it uses the
        // same child names for each ability.
        AbilityUpgradeStrip strip = SceneKit.Ui<AbilityUpgradeStrip>(name, list);
        Transform t = strip.transform;
        // The action button calls the strip's OnActionButtonPressed; this strip builds no mini or
        // mega buttons.
        Button action = SceneKit.Button("UpgradeBtn", t, strip.OnActionButtonPressed);
        strip.ActionButton = action;
        strip.bg = SceneKit.Image("Background", t);
        strip.iconBG = SceneKit.Image("IconBackground", t);
        SceneKit.Image("Icon", strip.iconBG.transform);
        strip.notif = MenuBadge("Notif", t);
        // Three texts share the action button: UnlockMsg feeds upgradeMsgTxt, Cost feeds
        // LevelUpText and Gain feeds LevelUpInformationText.
        strip.upgradeMsgTxt = SceneKit.Text("UnlockMsg", action.transform);
        strip.LevelUpText = SceneKit.Text("Cost", action.transform);
        strip.LevelUpInformationText = SceneKit.Text("Gain", action.transform);
        MenuWire(strip, "nameTxt", SceneKit.Text("Name", t), "descriptionTxt", SceneKit.Text("Description", t),
            "levelTxt", SceneKit.Text("Level", t));
        return strip;
    }

    /// <summary>
    /// The module tree of the player ship, one row per module set with a left and a right icon;
    /// opened from the ship icon, closed by its close button (wired in LinkMenu).
    /// </summary>
    static void MenuBuildModulePanel()
    {
        // Ten rows are fixed here; the four arrays are filled in one loop so that index i always
        // refers to row Row(i + 1).
        const int rowCount = 10;
        ModulePanel = SceneKit.Ui<ModulePanel>("ModulePanel", Canvas.transform);
        Transform panel = ModulePanel.transform;
        MenuCloseButton(panel);

        GameObject[] rows = new GameObject[rowCount];
        Image[] leftIcons = new Image[rowCount];
        Image[] rightIcons = new Image[rowCount];
        TextMeshProUGUI[] unlockLevels = new TextMeshProUGUI[rowCount];
        for (int i = 0; i < rowCount; i++)
        {
            // Rows are named Row1 to Row10.
            Transform row = SceneKit.Ui("Row" + (i + 1), panel);
            rows[i] = row.gameObject;
            leftIcons[i] = SceneKit.Image("Left", row);
            rightIcons[i] = SceneKit.Image("Right", row);
            unlockLevels[i] = SceneKit.Text("UnlockLevel", row);
        }

        // The rows and the three per-row arrays are wired together with the ship's level, damage
        // and crit texts.
        MenuWire(ModulePanel, "shipLvlTxt", SceneKit.Text("ShipLevel", panel), "shipDmgTxt", SceneKit.Text("ShipDamage", panel),
            "critRateTxt", SceneKit.Text("CritRate", panel), "critDmgTxt", SceneKit.Text("CritDamage", panel),
            "rows", rows, "leftIcons", leftIcons, "rightIcons", rightIcons, "unlockLvlTxts", unlockLevels);

        // The info box is a child of the module panel, so it can only show while the panel is
        // active.
        ModuleInfoBox = SceneKit.Ui<ModuleInfoBox>("ModuleInfoBox", panel);
        ModuleInfoBox.ModuleIcon = SceneKit.Image("Icon", ModuleInfoBox.transform);
        ModuleInfoBox.ModuleName = SceneKit.Text("Name", ModuleInfoBox.transform);
        // The box holds three Stat texts, matching the three stats on each module card of the ship
        // strip.
        ModuleInfoBox.Stats = MenuTexts("Stat", ModuleInfoBox.transform, 3);
        // selfRect is the box's own transform.
        MenuWire(ModuleInfoBox, "selfRect", ModuleInfoBox.transform);
        // The box is hidden on its own as well, so activating the panel later does not show it.
        ModuleInfoBox.gameObject.SetActive(false);

        ModulePanel.gameObject.SetActive(false);
    }
}
