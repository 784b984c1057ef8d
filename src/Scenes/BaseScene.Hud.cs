/*
 * Builds the main HUD on the canvas. BuildHud sizes and scales the canvas, loads the quest, Jeeves
 * and achievement configs, creates two pools and adds UIManager. It then calls the section
 * builders in an order where later ones read objects made by earlier ones. Templates are built
 * with Prefab under an inactive "HudPrefabs" holder, and most panels and buttons start inactive.
 * Each section stores its controller in a static field. LinkHud later hands UIManager and a few
 * controls objects this file does not create, so it must run after those exist.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game canvas: top bar, side buttons, distance meter, ability bar, Jeeves with the quest box, the
/// quest window, achievements, feedback objects and the pools "UIPool" and "FeedbackPool".
/// </summary>
public static partial class BaseScene
{
    public static UIManager UIManager;
    public static TopPanel TopPanel;
    public static InGameScreen InGameScreen;
    public static DistanceMeter DistanceMeter;
    public static IntroManager IntroManager;
    public static FeedbackObj FeedbackObj;
    public static AbilityFeedbackObj AbilityFeedbackObj;
    public static FleetShipFeedbackObj FleetShipFeedbackObj;
    public static TechnologyFeedbackObj TechnologyFeedbackObj;
    public static QuestFeedbackObj QuestFeedbackObj;
    public static FloatingTextLabel FloatingTextLabel;
    /// <summary>One per ability, in the order of AbilityIconNames.</summary>
    public static List<AbilityIcon> AbilityIcons;
    /// <summary>
    /// BuildAbilityBar makes one button per entry, named after it. Changing this array therefore
    /// changes the number of ability buttons and the index of every entry after the change.
    /// </summary>
    public static readonly string[] AbilityIconNames =
    {
        "Laser", "MissileSalvo", "Buff", "Debuff", "DoubleAttack", "SpiritBomb", "GoldenEnemy", "AutoTapper"
    };
    public static BuffPanel BuffPanel;
    public static UpgradePanel UpgradePanel;
    public static SectorClearPanel SectorClearPanel;
    public static JeevesController JeevesController;
    public static QuestManager QuestManager;
    public static QuestTab QuestTab;
    public static QuestAssignmentWindow QuestAssignmentWindow;
    public static AchievementManager AchievementManager;
    public static AchievementPanel AchievementPanel;
    public static QuestConfig QuestConfig;
    public static JeevesConfig JeevesConfig;
    public static JeevesQuestConfig JeevesQuestConfig;
    public static AchievementConfig AchievementConfig;

    /// <summary>
    /// Inactive parent for templates, set at the start of BuildHud. Prefab and DamageText both need
    /// it, so no template can be built before that.
    /// </summary>
    static Transform hudPrefabs;

    static void BuildHud()
    {
        Transform root = SceneKit.Obj("Hud", null).transform;
        hudPrefabs = SceneKit.Obj("HudPrefabs", root).transform;
        hudPrefabs.gameObject.SetActive(false);
        Transform canvas = Canvas.transform;
        ((RectTransform)canvas).sizeDelta = new Vector2(1080f, 1920f);
        // Together with the 1080 by 1920 size set above, scale 0.01 makes the canvas 10.8 by 19.2
        // units.
        canvas.localScale = Vector3.one * 0.01f;

        QuestConfig = SceneKit.Config<QuestConfig>("QuestConfig");
        // Quest icons are found by ID: a quest whose QuestID is 12 loads "QuestIcon_12". Scripted
        // and common quests share one naming scheme.
        foreach (QuestData quest in QuestConfig.scriptedQuests)
        {
            quest.questIcon = SceneKit.Sprite("QuestIcon_" + quest.QuestID);
        }
        foreach (QuestData quest in QuestConfig.commonQuests)
        {
            quest.questIcon = SceneKit.Sprite("QuestIcon_" + quest.QuestID);
        }
        JeevesConfig = SceneKit.Config<JeevesConfig>("JeevesConfig");
        JeevesQuestConfig = SceneKit.Config<JeevesQuestConfig>("JeevesQuestConfig");
        AchievementConfig = SceneKit.Config<AchievementConfig>("AchievementConfig");

        SceneKit.Pool("UIPool", canvas);
        SceneKit.Pool("FeedbackPool", canvas);

        // UIManager must exist before the builders run, because BuildAbilityBar and BuildFeedback
        // write into it. BuildQuestManager goes last because it reads objects made by the builders
        // before it.
        UIManager = Canvas.gameObject.AddComponent<UIManager>();
        BuildTopPanel(canvas);
        BuildInGameScreen(canvas);
        BuildDistanceMeter(canvas);
        BuildAbilityBar(canvas);
        BuildFeedback(canvas);
        BuildJeeves(canvas);
        BuildQuestWindow(canvas);
        BuildAchievements(root, canvas);
        BuildQuestManager(root, canvas);

        UIManager.topPanel = TopPanel;
        UIManager.inGameScreen = InGameScreen;
        UIManager.distMeter = DistanceMeter;
        UIManager.upgradePanel = UpgradePanel;
        UIManager.introManager = IntroManager;
        // The home screen is an empty UI object, created and hidden here.
        UIManager.homeScreen = SceneKit.Ui("HomeScreen", canvas).gameObject;
        UIManager.homeScreen.SetActive(false);
        UIManager.coinImage = SceneKit.Image("CoinImage", TopPanel.transform).rectTransform;
        UIManager.coinImage.anchoredPosition = new Vector2(-380f, 0f);
        // UIManager gets the RectTransform of a ButtonFeedback template that carries a
        // ParticleSystem.
        UIManager.buttonFeedbackPrefab = Prefab<ParticleSystem>("ButtonFeedback").GetComponent<RectTransform>();
        UIManager.DebugPanelTrigger = SceneKit.Button("DebugButton", canvas, UIManager.ShowDebugPanel);
        // The debug button is created non-interactable and its panel inactive; nothing in this
        // file enables either one.
        UIManager.DebugPanelTrigger.interactable = false;
        GameObject debugPanel = SceneKit.Ui("DebugPanel", canvas).gameObject;
        debugPanel.SetActive(false);
        SceneKit.Set(UIManager, "debugPanel", debugPanel);
        SceneKit.Set(UIManager, "_jeevesPotrait", SceneKit.Sprite("JeevesPortrait"));

        // The boss banner is anchored at the top centre, 450 units up, with a CanvasGroup on it.
        // The banner and its text start hidden.
        RectTransform banner = SceneKit.Ui("BossBanner", canvas);
        banner.gameObject.AddComponent<CanvasGroup>();
        banner.anchorMin = banner.anchorMax = new Vector2(0.5f, 1f);
        banner.anchoredPosition = new Vector2(0f, 450f);
        SceneKit.Set(UIManager, "bossBanner", banner);
        SceneKit.Set(UIManager, "bannerTxt", SceneKit.Text("BannerText", banner));
        banner.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hands UIManager panels that BuildHud does not create. These fields and IntroOfferHandler are
    /// read at call time, so they must be assigned before this runs. Otherwise nulls are copied,
    /// and the method-group arguments, which need non-null instances, fail.
    /// </summary>
    static void LinkHud()
    {
        UIManager.bottomPanel = BottomPanel;
        UIManager.modulePanel = ModulePanel;
        UIManager.payloadPanel = PayloadPanel;
        UIManager.TechnologyPanel = TechnologyPanel;
        UIManager.dailyBossPanel = DailyBossPanel;
        UIManager.menuPanel = MenuPanel;
        UIManager.AdTintPanel = ProcessingScreen;
        UIManager.languagePanel = LanguagePanel;
        SceneKit.Set(UIManager, "fleetShipPanel", FleetShipPanel);
        InGameScreen.OfferButton.onClick.AddPersistentListener(IntroOfferHandler.ShowOfferPopup);
        SceneKit.Button("CloseButton", AchievementPanel.transform, MenuPanel.HideAchievements);
        // BottomPanel needs a direct child named "DockButton": Transform.Find returns null
        // otherwise, and reading .gameObject then throws.
        QuestManager.dockBtn = BottomPanel.transform.Find("DockButton").gameObject;
    }

    static void BuildTopPanel(Transform canvas)
    {
        RectTransform panel = SceneKit.Ui("TopPanel", canvas);
        // Anchored at the top centre and pushed 150 units above that anchor, as a 1080 by 140
        // strip across the 1080-wide canvas.
        panel.anchorMin = panel.anchorMax = new Vector2(0.5f, 1f);
        panel.sizeDelta = new Vector2(1080f, 140f);
        panel.anchoredPosition = new Vector2(0f, 150f);
        TopPanel = panel.gameObject.AddComponent<TopPanel>();
        TopPanel.HPSlider = Bar("HPBar", panel);
        TopPanel.DelayedHPSlider = Bar("DelayedHPBar", panel);
        TopPanel.HPText = SceneKit.Text("HPText", panel);
        // The boss timer bar, its text holder and the ability triggers start hidden.
        // abilityTriggers sits inside the timer holder, so it is hidden whenever that holder is.
        TopPanel.BossTimerHolder = SceneKit.Ui("BossTimerHolder", panel);
        TopPanel.BossTimerHolder.anchoredPosition = new Vector2(0f, -53f);
        TopPanel.BossTimerSlider = Bar("BossTimerBar", TopPanel.BossTimerHolder);
        TopPanel.BossTimerHolder.gameObject.SetActive(false);
        RectTransform timerTxtHolder = SceneKit.Ui("BossTimerTextHolder", panel);
        timerTxtHolder.anchoredPosition = new Vector2(-120f, 0f);
        TopPanel.BossTimer = SceneKit.Text("BossTimer", timerTxtHolder);
        timerTxtHolder.gameObject.SetActive(false);
        SceneKit.Set(TopPanel, "BossTimerTxtHolder", timerTxtHolder);
        TopPanel.abilityTriggers = SceneKit.Ui("AbilityTriggers", TopPanel.BossTimerHolder).gameObject;
        TopPanel.abilityTriggers.SetActive(false);
        // Gold reads "0" until something writes a value to it.
        TopPanel.PlayerGold = SceneKit.Text("Gold", panel, "0");
        TopPanel.ResearchLvlTxt = SceneKit.Text("ResearchLevel", panel);
        // The boss button is given its image, its text and two sprites, fight and leave. The
        // button and its arrow start hidden.
        TopPanel.BossButton = SceneKit.Button("BossButton", panel, TopPanel.BossButtonPressed);
        SceneKit.Set(TopPanel, "bossButtonImg", TopPanel.BossButton.GetComponent<Image>());
        SceneKit.Set(TopPanel, "bossFightTexture", SceneKit.Sprite("BossFight"));
        SceneKit.Set(TopPanel, "bossLeaveTexture", SceneKit.Sprite("BossLeave"));
        SceneKit.Set(TopPanel, "BossButtonText", SceneKit.Text("Text", TopPanel.BossButton.transform));
        GameObject arrow = SceneKit.Image("ArrowPointer", TopPanel.BossButton.transform).gameObject;
        arrow.SetActive(false);
        SceneKit.Set(TopPanel, "arrowPointer", arrow);
        TopPanel.BossButton.gameObject.SetActive(false);
    }

    static void BuildInGameScreen(Transform canvas)
    {
        RectTransform screen = SceneKit.Ui("InGameScreen", canvas);
        // Anchored to the right edge at mid-height and moved 150 units further right.
        screen.anchorMin = screen.anchorMax = new Vector2(1f, 0.5f);
        screen.anchoredPosition = new Vector2(150f, 0f);
        InGameScreen = screen.gameObject.AddComponent<InGameScreen>();
        Button dailyBoss = SceneKit.Button("DailyBossButton", screen, InGameScreen.HandleDailyBossBtn);
        Button idleGold = SceneKit.Button("IdleGoldButton", screen, InGameScreen.HandleIdleGoldBtn);
        GameObject idleArrow = SceneKit.Image("Arrow", idleGold.transform).gameObject;
        Button goldBuff = SceneKit.Button("GoldBuffButton", screen, InGameScreen.HandleGoldBuffBtn);
        RectTransform timerHolder = SceneKit.Ui("TimerHolder", goldBuff.transform);
        SceneKit.Set(InGameScreen, "dailyBossBtn", dailyBoss);
        SceneKit.Set(InGameScreen, "idleGoldBtn", idleGold);
        SceneKit.Set(InGameScreen, "IdleGoldArrow", idleArrow);
        SceneKit.Set(InGameScreen, "idleGoldEffect", SceneKit.Ui<ParticleSystem>("IdleGoldEffect", idleGold.transform));
        SceneKit.Set(InGameScreen, "goldBuffBtn", goldBuff);
        SceneKit.Set(InGameScreen, "timerHolder", timerHolder.gameObject);
        SceneKit.Set(InGameScreen, "timerTxtBox", SceneKit.Text("Timer", timerHolder));
        // The offer button gets no click handler here; LinkHud adds
        // IntroOfferHandler.ShowOfferPopup.
        InGameScreen.OfferButton = SceneKit.Button("OfferButton", screen);
        SceneKit.Set(InGameScreen, "offerRing", SceneKit.Image("Ring", InGameScreen.OfferButton.transform).rectTransform);
        // Every side button, the idle-gold arrow, the gold-buff timer and the offer button start
        // inactive.
        foreach (GameObject hidden in new[] { dailyBoss.gameObject, idleGold.gameObject, idleArrow, goldBuff.gameObject, timerHolder.gameObject, InGameScreen.OfferButton.gameObject })
        {
            hidden.SetActive(false);
        }

        // IntroManager sits on its own object on the canvas. Its info image, with the tip text
        // inside it, starts hidden.
        RectTransform intro = SceneKit.Ui("Intro", canvas);
        IntroManager = intro.gameObject.AddComponent<IntroManager>();
        IntroManager.infoImg = SceneKit.Image("Info", intro);
        IntroManager.infoImg.gameObject.SetActive(false);
        IntroManager.TipsText = SceneKit.Text("Tip", IntroManager.infoImg.transform);

        SectorClearPanel = SceneKit.Ui<SectorClearPanel>("SectorClearPanel", canvas);
        SectorClearPanel.gameObject.SetActive(false);
    }

    static void BuildDistanceMeter(Transform canvas)
    {
        RectTransform meter = SceneKit.Ui("DistanceMeter", canvas);
        meter.anchorMin = meter.anchorMax = new Vector2(0.5f, 1f);
        meter.anchoredPosition = new Vector2(0f, 100f);
        DistanceMeter = meter.gameObject.AddComponent<DistanceMeter>();
        DistanceMeter.distanceTxt = SceneKit.Text("Distance", meter);
        DistanceMeter.areaProgress = Bar("AreaProgress", meter);
    }

    static void BuildAbilityBar(Transform canvas)
    {
        RectTransform bar = SceneKit.Ui("AbilityPanel", canvas);
        bar.anchorMin = bar.anchorMax = new Vector2(0.5f, 0f);
        bar.sizeDelta = new Vector2(1000f, 150f);
        // Anchored to the bottom centre and moved 500 units below it, 1000 wide and 150 tall.
        bar.anchoredPosition = new Vector2(0f, -500f);
        bar.gameObject.AddComponent<HorizontalLayoutGroup>();
        UIManager.abilityPanel = bar;
        AbilityIcons = new List<AbilityIcon>();
        for (int i = 0; i < AbilityIconNames.Length; i++)
        {
            Button button = SceneKit.Button(AbilityIconNames[i], bar);
            // The eight buttons are spaced 125 apart and centred on zero: i = 0 gives -437.5, and
            // i = 7 gives -437.5 + 875 = 437.5.
            button.GetComponent<RectTransform>().anchoredPosition = new Vector2(-437.5f + 125f * i, 0f);
            AbilityIcon icon = button.gameObject.AddComponent<AbilityIcon>();
            // The listener belongs to the same AbilityIcon stored at index i, so AbilityIcons[i]
            // matches AbilityIconNames[i].
            button.onClick.AddPersistentListener(icon.OnButtonPressed);
            icon.SelfButton = button;
            icon.Icon = SceneKit.Image("Icon", button.transform);
            icon.abilityTimer = Bar("Timer", button.transform);
            icon.TimerText = SceneKit.Text("TimerText", button.transform);
            AbilityIcons.Add(icon);
        }

        RectTransform buffs = SceneKit.Ui("BuffPanel", canvas);
        buffs.anchorMin = buffs.anchorMax = new Vector2(0f, 0.5f);
        buffs.gameObject.AddComponent<VerticalLayoutGroup>();
        BuffPanel = buffs.gameObject.AddComponent<BuffPanel>();
        // BuffPanel gets one BuffElement template with icon, text and CanvasGroup; the panel
        // itself starts hidden.
        BuffPanelElement element = Prefab<BuffPanelElement>("BuffElement");
        element.canvasGrp = element.gameObject.AddComponent<CanvasGroup>();
        element.icon = SceneKit.Image("Icon", element.transform);
        element.text = SceneKit.Text("Text", element.transform);
        SceneKit.Set(BuffPanel, "elementPrefab", element);
        buffs.gameObject.SetActive(false);
    }

    static void BuildFeedback(Transform canvas)
    {
        // Each floating-text template ends on its start colour with alpha 0: white for plain
        // damage, and orange (1, 0.5, 0) for ability damage.
        FloatingTextLabel = DamageText("FloatingText", Color.white, new Color(1f, 1f, 1f, 0f));
        SceneKit.Set(UIManager, "FloatingTextPrefab", FloatingTextLabel.gameObject);
        FloatingTextLabel abilityText = DamageText("AbilityDamageText", new Color(1f, 0.5f, 0f), new Color(1f, 0.5f, 0f, 0f));
        SceneKit.Set(UIManager, "AbilityDamageTextPrefab", abilityText.gameObject);

        FeedbackObj = Prefab<FeedbackObj>("Feedback");
        // One visual is made per FeedbackType name, in the order Enum.GetNames returns, each named
        // after its member. Adding an enum member therefore adds a visual with no other change
        // here.
        string[] types = System.Enum.GetNames(typeof(FeedbackType));
        GameObject[] visuals = new GameObject[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            visuals[i] = SceneKit.Image(types[i], FeedbackObj.transform).gameObject;
        }
        SceneKit.Set(FeedbackObj, "typeVisuals", visuals);
        SceneKit.Set(FeedbackObj, "msgTxt", SceneKit.Text("Message", FeedbackObj.transform));
        SceneKit.Set(FeedbackObj, "cnvGrp", FeedbackObj.gameObject.AddComponent<CanvasGroup>());
        SceneKit.Set(UIManager, "feedbackObjPrefab", FeedbackObj.transform);

        AbilityFeedbackObj = Prefab<AbilityFeedbackObj>("AbilityFeedback");
        SceneKit.Set(AbilityFeedbackObj, "bg", SceneKit.Image("Background", AbilityFeedbackObj.transform));
        SceneKit.Set(AbilityFeedbackObj, "txt", SceneKit.Text("Text", AbilityFeedbackObj.transform));
        SceneKit.Set(AbilityFeedbackObj, "cnvGrp", AbilityFeedbackObj.gameObject.AddComponent<CanvasGroup>());
        SceneKit.Set(UIManager, "abilityFeedbackObj", AbilityFeedbackObj.transform);
        // UIManager receives both the template and a separate AbilityFeedbackHolder object on the
        // canvas.
        SceneKit.Set(UIManager, "abilityFeedbackHolder", SceneKit.Ui("AbilityFeedbackHolder", canvas));

        // Fleet and technology feedback use the same builder, but only the fleet one is passed to
        // UIManager here.
        FleetShipFeedbackObj = ShipFeedback<FleetShipFeedbackObj>("FleetFeedback", canvas);
        SceneKit.Set(UIManager, "feedbackObj", FleetShipFeedbackObj);
        TechnologyFeedbackObj = ShipFeedback<TechnologyFeedbackObj>("TechnologyFeedback", canvas);

        // Unlike the templates, QuestFeedbackObj is a live object on the canvas, deactivated on
        // its own rather than through an inactive parent. BuildQuestManager later gives it to
        // QuestManager.
        QuestFeedbackObj = SceneKit.Ui<QuestFeedbackObj>("QuestFeedback", canvas);
        SceneKit.Set(QuestFeedbackObj, "icon", SceneKit.Image("Icon", QuestFeedbackObj.transform));
        SceneKit.Set(QuestFeedbackObj, "cnvGrp", QuestFeedbackObj.gameObject.AddComponent<CanvasGroup>());
        QuestFeedbackObj.gameObject.SetActive(false);

        UpgradePanel = SceneKit.Ui<UpgradePanel>("UpgradePanel", canvas);
        UpgradePanel.Curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        SceneKit.Set(UpgradePanel, "cnvGrp", UpgradePanel.gameObject.AddComponent<CanvasGroup>());
        SceneKit.Set(UpgradePanel, "shipImage", SceneKit.Image("Ship", UpgradePanel.transform));
        // Five upgrade sprites, ShipUpgrade0 to ShipUpgrade4, are passed as one array in that
        // order.
        Sprite[] stages = new Sprite[5];
        for (int i = 0; i < stages.Length; i++)
        {
            stages[i] = SceneKit.Sprite("ShipUpgrade" + i);
        }
        SceneKit.Set(UpgradePanel, "upgradeSprites", stages);
        SceneKit.Set(UpgradePanel, "stateNameTxt", SceneKit.Text("StateName", UpgradePanel.transform));
        UpgradePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds a floating-text template under the prefab holder with a linear colour curve from (0,
    /// 0) to (1, 1), a speed of 150 on Y, start and end colours from the caller, and fixed crit
    /// values.
    /// </summary>
    static FloatingTextLabel DamageText(string name, Color start, Color end)
    {
        TextMeshProUGUI text = SceneKit.Text(name, hudPrefabs);
        FloatingTextLabel label = text.gameObject.AddComponent<FloatingTextLabel>();
        label.text = text;
        label.rectTransform = text.rectTransform;
        label.colourCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        label.speed = new Vector2(0f, 150f);
        SceneKit.Set(label, "defaultStartColor", start);
        SceneKit.Set(label, "defaultEndColor", end);
        SceneKit.Set(label, "critColor", Color.yellow);
        // critEndColor is Color.yellow's own value (1, 0.92, 0.016) with alpha 0, the transparent
        // partner of critColor.
        SceneKit.Set(label, "critEndColor", new Color(1f, 0.92f, 0.016f, 0f));
        SceneKit.Set(label, "startScale", Vector3.one);
        // Normal hits scale from 1 to 1.2, and crits use 1.6.
        SceneKit.Set(label, "defaultEndScale", Vector3.one * 1.2f);
        SceneKit.Set(label, "critScale", Vector3.one * 1.6f);
        return label;
    }

    /// <summary>
    /// The constraint makes every T, TechnologyFeedbackObj included, a FleetShipFeedbackObj, so
    /// both share the icon, name, glow and CanvasGroup layout. The object is returned inactive.
    /// </summary>
    static T ShipFeedback<T>(string name, Transform canvas) where T : FleetShipFeedbackObj
    {
        T feedback = SceneKit.Ui<T>(name, canvas);
        SceneKit.Set(feedback, "icon", SceneKit.Image("Icon", feedback.transform));
        SceneKit.Set(feedback, "nameTxt", SceneKit.Text("Name", feedback.transform));
        SceneKit.Set(feedback, "glow", SceneKit.Image("Glow", feedback.transform));
        SceneKit.Set(feedback, "cnvGrp", feedback.gameObject.AddComponent<CanvasGroup>());
        feedback.gameObject.SetActive(false);
        return feedback;
    }

    /// <summary>A UI object with component T under the inactive prefab holder: its copies start active.</summary>
    static T Prefab<T>(string name) where T : Component
    {
        return SceneKit.Ui<T>(name, hudPrefabs);
    }

    /// <summary>A filled image (bar, timer ring).</summary>
    static Image Bar(string name, Transform parent)
    {
        // A fillAmount of 1 starts the bar full.
        Image image = SceneKit.Image(name, parent);
        image.fillAmount = 1f;
        return image;
    }
}
