/*
 * Builds the dock's Tech list and the two windows it opens. MenuBuildTechList puts a
 * TechnologyPanel on the list that MenuBuildDock made. It fills the panel's header and gives it
 * the technology row, technology set and set-complete prefabs, which are kept under the inactive
 * menuPrefabs holder. The info and research windows are then placed under the Canvas and handed to
 * that same panel, so both need MenuBuildTechList to have run first, as BuildMenu's order ensures.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The Tech list of the dock, its prefabs, the technology info window and the research window.</summary>
public static partial class BaseScene
{
    /// <summary>
    /// TechnologyPanel sits on the Tech list itself: a header with the class bonuses and the
    /// research button, then the sets and technologies it adds to the list at start.
    /// </summary>
    static void MenuBuildTechList()
    {
        // The path "Lists/TechList" only exists once MenuBuildDock has run; if it is missing, Find
        // returns null and GetComponent throws.
        ScrollRect list = BottomPanel.transform.Find("Lists/" + MenuListNames[2]).GetComponent<ScrollRect>();
        // The panel sits on the ScrollRect's own object, not on its Content; scrollView below
        // points back to this same list.
        TechnologyPanel = list.gameObject.AddComponent<TechnologyPanel>();
        TechnologyPanel panel = TechnologyPanel;
        // The header is the first child of Content, so anything the panel adds to Content later
        // comes after it.
        Transform header = SceneKit.Ui("Header", list.content);

        panel.voidTxt = SceneKit.Text("VoidBonus", header);
        panel.arcaneTxt = SceneKit.Text("ArcaneBonus", header);
        panel.infernalTxt = SceneKit.Text("InfernalBonus", header);
        panel.allTxt = SceneKit.Text("AllBonus", header);
        panel.voidOverlay = SceneKit.Image("VoidOverlay", header);
        panel.arcaneOverlay = SceneKit.Image("ArcaneOverlay", header);
        panel.infernalOverlay = SceneKit.Image("InfernalOverlay", header);
        panel.ResearchButton = SceneKit.Button("ResearchBtn", header, panel.Research);
        panel.ResearchCostText = SceneKit.Text("Cost", panel.ResearchButton.transform);
        panel.researchBtnMsg = PopupsKit.Label("Message", panel.ResearchButton.transform, "TECH_RESEARCH");
        // MenuBadge returns an inactive image, so the badge stays hidden until game code turns it
        // on.
        panel.notif = MenuBadge("Notif", panel.ResearchButton.transform);
        panel.scrollView = list;

        // Both prefabs are made under menuPrefabs, so they stay out of play while their clones
        // come out active.
        panel.TechnologyPrefab = MenuTechnologyElement().gameObject;
        panel.TechnologySetPrefab = MenuTechnologySet().gameObject;
        // The static field keeps the component, while the panel only gets its GameObject.
        SetCompleteFeedback = MenuSetCompleteFeedback();
        panel.setCompleteFeedback = SetCompleteFeedback.gameObject;

        // The emitter is parented to the Canvas root, not to the list, so it is not a child of the
        // scrolling Content.
        panel.dataExplosion = SceneKit.Ui<ImplodingEmitter>("DataExplosion", Canvas.transform);
        panel.dataExplosion.Currency = CurrencyType.Data;
        // MenuParticles creates the particle object inactive.
        panel.dataExplosion.particles = MenuParticles("Particles", panel.dataExplosion.transform);
    }

    /// <summary>A technology row, as a prefab: collapsed while locked, level up and info buttons once unlocked.</summary>
    static TechnologyElement MenuTechnologyElement()
    {
        TechnologyElement element = SceneKit.Ui<TechnologyElement>("Technology", menuPrefabs);
        Transform t = element.transform;

        element.tabBg = SceneKit.Image("Background", t);
        // A row has two strips: the locked one shows only the name, the unlocked one holds the
        // info and level-up controls.
        element.lockedStrip = SceneKit.Ui("Locked", t).gameObject;
        element.LockedTechnologyNameText = SceneKit.Text("Name", element.lockedStrip.transform);

        element.unlockedStrip = SceneKit.Ui("Unlocked", t).gameObject;
        Transform unlocked = element.unlockedStrip.transform;
        Button info = SceneKit.Button("InfoBtn", unlocked, element.ShowInfoWindow);
        // The info button's own Image serves as the icon background, and the icon is drawn as its
        // child.
        element.iconBg = info.GetComponent<Image>();
        element.TechnologyIcon = SceneKit.Image("Icon", info.transform);
        element.InfoIndicator = SceneKit.Ui<CanvasGroup>("InfoIndicator", info.transform);
        element.TechnologyNameText = SceneKit.Text("Name", unlocked);
        element.TechnologyLvlText = SceneKit.Text("Level", unlocked);
        element.CommonStatText = SceneKit.Text("CommonPerk", unlocked);
        element.UniqueStatText = SceneKit.Text("UniquePerk", unlocked);
        element.UpgradeButton = SceneKit.Button("LevelUpBtn", unlocked, element.LevelUp);
        element.UpgradeCostTxt = SceneKit.Text("Cost", element.UpgradeButton.transform);
        element.UpgradeInfoTxt = SceneKit.Text("Label", element.UpgradeButton.transform);
        // Hiding the unlocked strip makes every clone start in the locked look until game code
        // switches the strips.
        element.unlockedStrip.SetActive(false);

        element.unlockEffect = MenuParticles("UnlockEffect", t);
        return element;
    }

    /// <summary>
    /// A technology set prefab: its rows go under Technologies, and its progress bar gets three
    /// dots and three lines, named Dot1 to Dot3 and Line1 to Line3 by MenuImages.
    /// </summary>
    static TechnologySetHolder MenuTechnologySet()
    {
        TechnologySetHolder set = SceneKit.Ui<TechnologySetHolder>("TechnologySet", menuPrefabs);
        Transform t = set.transform;
        set.TechnologyParent = SceneKit.Ui("Technologies", t);
        Image window = SceneKit.Image("Window", t);
        Image bar = SceneKit.Image("Progress", t);
        // MenuWire takes name/value pairs and sets those fields by name, skipping any null value.
        MenuWire(set, "setNameTxt", SceneKit.Text("Name", t), "setPerkInfoTxt", PopupsKit.Label("SetPerk", t, "TECH_SET_PERK"),
            "setHolderWindow", window, "progressBar", bar,
            "progressDots", MenuImages("Dot", bar.transform, 3), "progressLines", MenuImages("Line", bar.transform, 3));
        return set;
    }

    static SetCompleteFeedback MenuSetCompleteFeedback()
    {
        SetCompleteFeedback feedback = SceneKit.Ui<SetCompleteFeedback>("SetComplete", menuPrefabs);
        // The CanvasGroup on the root and the one on each state are handed over as three separate
        // fields.
        CanvasGroup self = feedback.gameObject.AddComponent<CanvasGroup>();
        CanvasGroup first = SceneKit.Ui<CanvasGroup>("State1", feedback.transform);
        CanvasGroup second = SceneKit.Ui<CanvasGroup>("State2", feedback.transform);
        PopupsKit.Label("Label", first.transform, "TECH_SET_COMPLETE");
        PopupsKit.Label("Label", second.transform, "TECH_SET_COMPLETE");
        MenuWire(feedback, "selfCanvas", self, "State_1", first, "State_2", second);
        return feedback;
    }

    /// <summary>One technology's details: level up, and retire (press twice) for crystals.</summary>
    static void MenuBuildTechnologyInfoWindow()
    {
        TechnologyInfoWindow = SceneKit.Ui<TechnologyInfoWindow>("TechnologyInfoWindow", Canvas.transform);
        TechnologyInfoWindow window = TechnologyInfoWindow;
        Transform t = window.transform;
        // Firing the Animator's "Close" trigger deactivates the window.
        MenuClosingAnimator(window.gameObject);
        SceneKit.Button("CloseBtn", t, window.Close);

        Button levelUp = SceneKit.Button("LevelUpBtn", t, window.LevelUp);
        Button extract = SceneKit.Button("ExtractBtn", t, window.Extract);
        // Both texts named "Cost" can share a name because they sit under different buttons. The
        // extract label gets its text from Language.Get once, at build time. Both button sprites
        // are only loaded and handed over here.
        MenuWire(window, "TechnologyIcon", SceneKit.Image("Icon", t), "TechnologyNameTxt", SceneKit.Text("Name", t),
            "TechnologyLvlTxt", SceneKit.Text("Level", t), "TechnologyPerk1Txt", SceneKit.Text("Perk1", t),
            "TechnologyPerk2Txt", SceneKit.Text("Perk2", t), "TechnologyDescriptionTxt", SceneKit.Text("Description", t),
            "newPerk1Txt", SceneKit.Text("NextPerk1", t), "newPerk2Txt", SceneKit.Text("NextPerk2", t),
            "lvlUpCostTxt", SceneKit.Text("Cost", levelUp.transform), "extractAmtTxt", SceneKit.Text("ExtractAmount", t),
            "extractCostTxt", SceneKit.Text("Cost", extract.transform), "extractTitleTxt", SceneKit.Text("Label", extract.transform, Language.Get("BTN_EXTRACT")),
            "lvlUpBtn", levelUp, "extractBtn", extract, "ExtractBtnImage", extract.GetComponent<Image>(),
            "defaultBtnSprite", SceneKit.Sprite("ExtractBtn"), "confirmBtnSprite", SceneKit.Sprite("ConfirmBtn"));
        // TechnologyPanel must already exist, so this line needs MenuBuildTechList to have run
        // first.
        TechnologyPanel.TechnologyInfoWindow = window;
        window.gameObject.SetActive(false);
    }

    /// <summary>
    /// The research offer: what the research pays and why. Its research buttons call
    /// ResearchHandler (wired in LinkMenu).
    /// </summary>
    static void MenuBuildResearchWindow()
    {
        ResearchWindow = SceneKit.Ui<ResearchWindow>("ResearchWindow", Canvas.transform);
        ResearchWindow window = ResearchWindow;
        Transform t = window.transform;
        MenuClosingAnimator(window.gameObject);
        SceneKit.Button("CloseBtn", t, window.Hide);

        // These two arrays are read in pairs by index, so the text named "Distance" goes into
        // distanceTxt. The loop runs over names.Length, so fields must be at least as long.
        string[] names = { "ResearchLevel", "FleetLevels", "Distance", "Technologies", "Bonus", "Total" };
        string[] fields = { "researchLvlTxt", "fleetLvlsTxt", "distanceTxt", "researchTxt", "bonusTxt", "totalTxt" };
        for (int i = 0; i < names.Length; i++)
        {
            MenuWire(window, fields[i], SceneKit.Text(names[i], t));
        }
        // The research buttons get no listener here. LinkMenu later finds them by the names
        // "ResearchBtn" and "AdvancedResearchBtn", so renaming them would leave them unwired.
        PopupsKit.Label("Label", SceneKit.Button("ResearchBtn", t).transform, "RESEARCH_TITLE");
        Transform advanced = SceneKit.Button("AdvancedResearchBtn", t).transform;
        PopupsKit.Label("Label", advanced, "RESEARCH_ADVANCED");
        // This is only the text shown at start.
        MenuWire(window, "advancedResearchCostTxt", SceneKit.Text("Cost", advanced, "<sprite=0>500"));
        // This line also depends on TechnologyPanel having been built earlier.
        TechnologyPanel.researchWindow = window;
        window.gameObject.SetActive(false);
    }
}
