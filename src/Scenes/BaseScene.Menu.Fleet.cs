/*
 * Builds the fleet part of the dock menu: the list holder with its lock overlay, a single fleet
 * strip kept as a prefab under menuPrefabs, and the fleet ship panel under Canvas. Each builder
 * creates child objects through SceneKit and hands them to the component. Some are assigned to
 * fields directly and the rest go through MenuWire as name and value pairs. The strip's perk
 * markers and the panel's milestone rows are both sized by MenuFleetPerkSlots, so the two always
 * come in equal counts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The Fleet list of the dock, the fleet strip prefab and the fleet ship panel.</summary>
public static partial class BaseScene
{
    /// <summary>Perk markers on a strip and milestone rows on the panel: at least the perks of any fleet ship.</summary>
    const int MenuFleetPerkSlots = 8;

    static void MenuBuildFleetList(RectTransform list)
    {
        // The list itself becomes the holder the fleet strips are kept in.
        FleetStripHolder = list;
        // The overlay is parented to the list's parent, not the list, so it sits beside the list
        // and does not become one of the list's children.
        FleetLockOverlay = SceneKit.Image("LockOverlay", list.parent).gameObject;
        PopupsKit.Label("Message", FleetLockOverlay.transform, "FLEET_LOCKED");

        // The effect image is created among the prefabs, not on the canvas, and is passed into the
        // strip as its upgradeEffect.
        RectTransform upgradeEffect = SceneKit.Image("FleetUpgradeEffect", menuPrefabs).rectTransform;
        // The returned strip is kept as FleetUpgradeStrip; it is built under menuPrefabs, so it
        // serves as a prefab rather than a live row.
        FleetUpgradeStrip = MenuFleetStrip(upgradeEffect);
    }

    /// <summary>
    /// One fleet ship's row, as a prefab: the icon opens the ship's panel, the action button
    /// unlocks, levels up or buys the next perk (hold or double tap opens the bulk buttons).
    /// </summary>
    static FleetUpgradeStrip MenuFleetStrip(RectTransform upgradeEffect)
    {
        FleetUpgradeStrip strip = SceneKit.Ui<FleetUpgradeStrip>("FleetStrip", menuPrefabs);
        Transform t = strip.transform;

        strip.tabBg = SceneKit.Image("Background", t);
        // The info button calls ShowFleetInfo, and its own Image becomes iconBg, so the button's
        // graphic doubles as the icon background.
        Button info = SceneKit.Button("InfoBtn", t, strip.ShowFleetInfo);
        strip.iconBg = info.GetComponent<Image>();
        strip.icon = SceneKit.Image("Icon", info.transform);
        strip.icon.gameObject.AddComponent<UIFloat>();
        strip.InfoIndicator = SceneKit.Ui<CanvasGroup>("InfoIndicator", info.transform);
        // The info indicator is built and then switched off, so a new strip starts without it.
        strip.InfoIndicator.gameObject.SetActive(false);

        strip.ButtonHolder = SceneKit.Ui("Buttons", t).gameObject;
        Transform buttons = strip.ButtonHolder.transform;
        strip.ActionButton = SceneKit.Button("UpgradeBtn", buttons, strip.OnActionButtonPressed);
        // The action button gets an EventTrigger component, with no entries set in this code.
        strip.ActionButton.gameObject.AddComponent<EventTrigger>();
        strip.ActionButtonImage = strip.ActionButton.GetComponent<Image>();
        // Cost and Gain sit under the action button; the mini and mega buttons below reuse the
        // child names Cost and Levels under their own parents.
        strip.upgradeCostTxt = SceneKit.Text("Cost", strip.ActionButton.transform);
        strip.newDPSTxt = SceneKit.Text("Gain", strip.ActionButton.transform);
        strip.miniUpgradeBtn = SceneKit.Button("MiniUpgradeBtn", buttons, strip.MiniUpgrade);
        strip.miniUpgradeCost = SceneKit.Text("Cost", strip.miniUpgradeBtn.transform);
        strip.miniUpgradeLevels = SceneKit.Text("Levels", strip.miniUpgradeBtn.transform);
        strip.megaUpgradeBtn = SceneKit.Button("MegaUpgradeBtn", buttons, strip.MegaUpgrade);
        strip.megaUpgradeCost = SceneKit.Text("Cost", strip.megaUpgradeBtn.transform);
        strip.megaUpgradeLevels = SceneKit.Text("Levels", strip.megaUpgradeBtn.transform);

        // Two sprites are kept on the strip for the action button: one for a normal upgrade and
        // one for a perk upgrade.
        strip.NormalUpgradeTexture = SceneKit.Sprite("NormalUpgrade");
        strip.PerkUpgradeTexture = SceneKit.Sprite("PerkUpgrade");
        strip.ShipName = SceneKit.Text("Name", t);
        strip.ShipLevel = SceneKit.Text("Level", t);
        strip.NextUpgrade = SceneKit.Text("NextUpgrade", t);
        strip.ShipDamage = SceneKit.Text("DPS", t);
        strip.ShipDescription = SceneKit.Text("Description", t);
        strip.upgradeEffect = upgradeEffect;
        strip.upgradeNotification = MenuBadge("Notif", t);

        // The perk panel holds the perk text and a CanvasGroup with the icon background and icon;
        // the marker holder is parented to the strip, not the panel.
        RectTransform perkPanel = SceneKit.Ui("PerkPanel", t);
        CanvasGroup perkIconHolder = SceneKit.Ui<CanvasGroup>("PerkIconHolder", perkPanel);
        Image perkIconBg = SceneKit.Image("PerkIconBackground", perkIconHolder.transform);
        CanvasGroup markerHolder = SceneKit.Ui<CanvasGroup>("PerkMarkers", t);
        // MenuWire takes alternating field names and values for the members not assigned above;
        // perkMarkers gets MenuFleetPerkSlots images, 8 of them, each named Marker.
        MenuWire(strip, "ShipClass", SceneKit.Text("Class", t),
            "upgradeProgress", SceneKit.Image("Progress", t), "lateUpgradeProgress", SceneKit.Image("LateProgress", t),
            "perkPanel", perkPanel, "perkTxt", SceneKit.Text("PerkText", perkPanel), "perkIconBG", perkIconBg,
            "perkIcon", SceneKit.Image("PerkIcon", perkIconBg.transform), "perkIconHolder", perkIconHolder,
            "perkMarkerHolder", markerHolder, "perkMarkers", MenuImages("Marker", markerHolder.transform, MenuFleetPerkSlots));
        // Only the perk panel is hidden, after it is wired; the markers live outside it and stay
        // active.
        perkPanel.gameObject.SetActive(false);
        return strip;
    }

    /// <summary>A fleet ship's details with its perk milestones; closed through its Animator.</summary>
    static void MenuBuildFleetShipPanel()
    {
        FleetShipPanel = SceneKit.Ui<FleetShipPanel>("FleetShipPanel", Canvas.transform);
        Transform panel = FleetShipPanel.transform;
        // A close button is added directly under the panel.
        MenuCloseButton(panel);

        // A new list replaces any earlier one, so a rebuild does not append to old rows.
        FleetInfoStrips = new List<FleetInfoStrip>();
        Transform milestones = SceneKit.Ui("Milestones", panel);
        for (int i = 0; i < MenuFleetPerkSlots; i++)
        {
            // Rows are named Milestone1 to Milestone8 (i + 1), and list order is milestone order.
            FleetInfoStrip row = SceneKit.Ui<FleetInfoStrip>("Milestone" + (i + 1), milestones);
            Transform r = row.transform;
            row.TabBg = SceneKit.Image("Tab", r);
            row.BG = SceneKit.Image("IconBackground", r);
            row.Icon = SceneKit.Image("Icon", r);
            row.Border = SceneKit.Image("Border", r);
            row.MilestoneName = SceneKit.Text("Name", r);
            row.Description = SceneKit.Text("Description", r);
            row.UnlockLvl = SceneKit.Text("UnlockLevel", r);
            row.Tint = SceneKit.Image("Tint", r);
            FleetInfoStrips.Add(row);
        }

        // Locked and unlocked tab sprites go to the panel, not to each row.
        FleetShipPanel.lockedTab = SceneKit.Sprite("LockedTab");
        FleetShipPanel.unlockedTab = SceneKit.Sprite("UnlockedTab");
        // The closing animator is made from the panel's own object, and milestoneStrips gets an
        // array copy of FleetInfoStrips taken at this point.
        MenuWire(FleetShipPanel, "animator", MenuClosingAnimator(FleetShipPanel.gameObject),
            "icon", SceneKit.Image("Icon", panel), "shipName", SceneKit.Text("Name", panel), "shipLvl", SceneKit.Text("Level", panel),
            "shipClass", SceneKit.Text("Class", panel), "shipDescription", SceneKit.Text("Description", panel),
            "dps", SceneKit.Text("DPS", panel), "critRate", SceneKit.Text("CritRate", panel), "critDmg", SceneKit.Text("CritDamage", panel),
            "captainIcon", SceneKit.Image("CaptainIcon", panel), "captainName", SceneKit.Text("CaptainName", panel),
            "milestoneStrips", FleetInfoStrips.ToArray());
        // The panel starts inactive once every field is wired.
        FleetShipPanel.gameObject.SetActive(false);
    }
}
