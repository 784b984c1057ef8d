using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dock at the bottom of the screen (ship, fleet, tech and shop lists), the windows it opens
/// (modules, fleet ship, technology, research, shop payloads), its prefabs and the configs of
/// the technologies and the shop.
/// </summary>
public static partial class BaseScene
{
    public static BottomPanel BottomPanel;
    public static MenuTab MenuTab;
    public static List<MenuBtn> MenuBtns;
    public static UpgradePlayerShip UpgradePlayerShip;
    public static ModulePanel ModulePanel;
    public static ModuleInfoBox ModuleInfoBox;
    /// <summary>Laser, MissileSalvo, Buff, Debuff, DoubleAttack, SpiritBomb, GoldenEnemy, AutoTapper.</summary>
    public static List<AbilityUpgradeStrip> AbilityUpgradeStrips;
    /// <summary>The prefab FleetManager clones once per fleet ship, into FleetStripHolder.</summary>
    public static FleetUpgradeStrip FleetUpgradeStrip;
    public static RectTransform FleetStripHolder;
    public static GameObject FleetLockOverlay;
    public static FleetShipPanel FleetShipPanel;
    public static List<FleetInfoStrip> FleetInfoStrips;
    public static TechnologyPanel TechnologyPanel;
    public static TechnologyInfoWindow TechnologyInfoWindow;
    public static SetCompleteFeedback SetCompleteFeedback;
    public static ResearchStrip ResearchStrip;
    public static ResearchWindow ResearchWindow;
    public static ShopManager ShopManager;
    /// <summary>The prefab of a shop row; ShopManager clones one per item.</summary>
    public static ShopItemBar ShopItemBar;
    public static PayloadPanel PayloadPanel;
    public static TechnologyConfig TechnologyConfig;
    public static ShopConfig ShopConfig;

    /// <summary>
    /// Holds the prefabs out of play: the holder is inactive while each prefab is active, so the
    /// copies the game makes are active, as copies of a prefab asset are.
    /// </summary>
    static Transform menuPrefabs;

    static readonly string[] MenuTabNames = { "ShipTab", "FleetTab", "TechTab", "ShopTab" };
    static readonly string[] MenuListNames = { "ShipList", "FleetList", "TechList", "ShopList" };

    static void BuildMenu()
    {
        menuPrefabs = SceneKit.Obj("MenuPrefabs", null).transform;
        menuPrefabs.gameObject.SetActive(false);
        TechnologyConfig = SceneKit.Config<TechnologyConfig>("TechnologyConfig");
        ShopConfig = SceneKit.Config<ShopConfig>("ShopConfig");

        MenuBuildDock();
        MenuBuildShipList(MenuListContent(0));
        MenuBuildFleetList(MenuListContent(1));
        MenuBuildTechList();
        MenuBuildShopList(MenuListContent(3));

        MenuBuildModulePanel();
        MenuBuildFleetShipPanel();
        MenuBuildTechnologyInfoWindow();
        MenuBuildResearchWindow();
        MenuBuildPayloadPanel();
    }

    static void LinkMenu()
    {
        if (UIManager != null)
        {
            MenuCloseButton(ModulePanel.transform).onClick.AddPersistentListener(UIManager.HideModulePanel);
            MenuCloseButton(FleetShipPanel.transform).onClick.AddPersistentListener(UIManager.HideFleetPanel);
        }
        if (TechnologyFeedbackObj != null)
        {
            MenuWire(TechnologyPanel, "feedbackObj", TechnologyFeedbackObj);
        }
        if (ResearchHandler != null)
        {
            Transform window = ResearchWindow.transform;
            window.Find("ResearchBtn").GetComponent<Button>().onClick.AddPersistentListener(ResearchHandler.PerformResearch);
            window.Find("AdvancedResearchBtn").GetComponent<Button>().onClick.AddPersistentListener(ResearchHandler.PerformAdvancedResearch);
        }
        if (TechnologyHandler != null)
        {
            MenuWire(TechnologyHandler, "Config", TechnologyConfig);
        }
        if (PlayerShip != null)
        {
            MenuWire(PlayerShip, "uiComponent", UpgradePlayerShip, "researchStrip", ResearchStrip);
        }
        if (FleetManager != null)
        {
            MenuWire(FleetManager, "fleetStripPrefab", FleetUpgradeStrip, "fleetShipHolder", FleetStripHolder,
                "lockOverlay", FleetLockOverlay);
        }
        MenuWire(ShopManager, "OneShotVFX", SuperLaser, "coinShowerVFX", CoinSpawner);

        AbilityBase[] abilities = { Laser, MissileSalvo, Buff, Debuff, DoubleAttack, SpiritBomb, GoldenEnemy, AutoTapper };
        for (int i = 0; i < abilities.Length; i++)
        {
            if (abilities[i] != null)
            {
                abilities[i].UpgradeStrip = AbilityUpgradeStrips[i];
                AbilityUpgradeStrips[i].AttachedAbility = abilities[i];
            }
        }
    }

    /// <summary>
    /// The dock: the toggle button with its alert, the four tab buttons and the DPS bar (MenuTab on
    /// the dock itself), and the four lists side by side in a holder that slides between them.
    /// </summary>
    static void MenuBuildDock()
    {
        BottomPanel = SceneKit.Ui<BottomPanel>("BottomPanel", Canvas.transform);
        MenuTab = BottomPanel.gameObject.AddComponent<MenuTab>();
        Transform dock = BottomPanel.transform;

        Button toggle = SceneKit.Button("DockButton", dock, BottomPanel.Toggle);
        GameObject alert = SceneKit.Image("UpgradeAlert", toggle.transform).gameObject;
        alert.SetActive(false);

        RectTransform lists = SceneKit.Ui("Lists", dock);
        MenuWire(BottomPanel, "menuBtns", MenuTab, "listHolder", lists, "upgradeAlert", alert,
            "activeTab", SceneKit.Sprite("ActiveTab"), "inactiveTab", SceneKit.Sprite("InactiveTab"),
            "disabledTab", SceneKit.Sprite("DisabledTab"), "activeIcon", SceneKit.Sprite("ActiveIcon"),
            "inactiveIcon", SceneKit.Sprite("InactiveIcon"), "disabledIcon", SceneKit.Sprite("DisabledIcon"));

        MenuBtns = new List<MenuBtn>();
        ScrollRect[] panels = new ScrollRect[MenuTabNames.Length];
        for (int i = 0; i < MenuTabNames.Length; i++)
        {
            int index = i;
            Button tab = SceneKit.Button(MenuTabNames[i], dock);
            tab.onClick.AddPersistentListener(MenuTab.SelectButton, index);
            MenuBtn menuBtn = tab.gameObject.AddComponent<MenuBtn>();
            GameObject badge = SceneKit.Image("Alert", tab.transform).gameObject;
            badge.SetActive(false);
            MenuWire(menuBtn, "target", tab.GetComponent<Image>(), "normal", SceneKit.Sprite(MenuTabNames[i]),
                "pressed", SceneKit.Sprite(MenuTabNames[i] + "Pressed"), "upgradeImg", badge);
            MenuBtns.Add(menuBtn);

            panels[i] = SceneKit.Ui<ScrollRect>(MenuListNames[i], lists);
            panels[i].content = SceneKit.Ui("Content", panels[i].transform);
        }

        MenuWire(MenuTab, "parentPanel", BottomPanel, "buttons", MenuBtns.ToArray(), "ScrollPanels", panels,
            "dpsText", SceneKit.Text("DPSText", dock));
    }

    static RectTransform MenuListContent(int index)
    {
        return (RectTransform)BottomPanel.transform.Find("Lists/" + MenuListNames[index] + "/Content");
    }

    /// <summary>A close button on a window (the window's handler is wired by the caller).</summary>
    static Button MenuCloseButton(Transform window)
    {
        Transform existing = window.Find("CloseBtn");
        return existing != null ? existing.GetComponent<Button>() : SceneKit.Button("CloseBtn", window);
    }

    /// <summary>A window closed by its Animator's "Close" trigger: the end of that animation hides it.</summary>
    static Animator MenuClosingAnimator(GameObject window)
    {
        Animator animator = window.AddComponent<Animator>();
        animator.OnTrigger = trigger =>
        {
            if (trigger == "Close")
            {
                window.SetActive(false);
            }
        };
        return animator;
    }

    static GameObject MenuBadge(string name, Transform parent)
    {
        GameObject badge = SceneKit.Image(name, parent).gameObject;
        badge.SetActive(false);
        return badge;
    }

    static ParticleSystem MenuParticles(string name, Transform parent)
    {
        ParticleSystem particles = SceneKit.Ui<ParticleSystem>(name, parent);
        particles.gameObject.SetActive(false);
        return particles;
    }

    static TextMeshProUGUI[] MenuTexts(string name, Transform parent, int count)
    {
        TextMeshProUGUI[] texts = new TextMeshProUGUI[count];
        for (int i = 0; i < count; i++)
        {
            texts[i] = SceneKit.Text(name + (i + 1), parent);
        }
        return texts;
    }

    static Image[] MenuImages(string name, Transform parent, int count)
    {
        Image[] images = new Image[count];
        for (int i = 0; i < count; i++)
        {
            images[i] = SceneKit.Image(name + (i + 1), parent);
        }
        return images;
    }

    /// <summary>
    /// Sets fields by name, as the inspector does for serialized private ones: pairs of field name
    /// and value. A null value leaves the field as it is.
    /// </summary>
    static void MenuWire(object target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            string name = (string)namesAndValues[i];
            object value = namesAndValues[i + 1];
            if (value == null || (value is UnityEngine.Object unityObject && unityObject == null))
            {
                continue;
            }
            SceneKit.Set(target, name, value);
        }
    }
}
