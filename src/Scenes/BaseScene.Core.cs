/*
 * Builds the scene's non-visual core at start-up. BuildCore first loads the four config assets and
 * gives the game config its sprites. It then creates one GameObject per manager under a "Managers"
 * root and stores each in a static field, so other code reaches it as BaseScene.X. Two components
 * already alive from the loader scene are reused rather than duplicated. Camera components, the
 * hidden FPS readout and a language panel come last. LinkCore runs later and hands the core
 * managers scene objects that BuildCore itself does not create.
 */
using UnityEngine;

public static partial class BaseScene
{
    public static GameManager GameManager;
    public static SaveHandler SaveHandler;
    public static LoginHandler LoginHandler;
    public static TimeManager TimeManager;
    public static TimeUpdater TimeUpdater;
    public static AnalyticsHandler AnalyticsHandler;
    public static AntiCheatHandler AntiCheatHandler;
    public static AudioManager AudioManager;
    public static CurrencyManager CurrencyManager;
    public static DailyLoginHandler DailyLoginHandler;
    public static NotificationHandler NotificationHandler;
    public static AdsManager AdsManager;
    public static PlayPhoneManager PlayPhoneManager;
    public static PurchaseManager PurchaseManager;
    public static SimulationManager SimulationManager;
    public static GoldBuffHandler GoldBuffHandler;
    public static IntroOfferHandler IntroOfferHandler;
    public static InputHandler InputHandler;
    public static BundleManager BundleManager;
    public static FairyManager FairyManager;
    public static TipsHandler TipsHandler;
    public static BackTracker BackTracker;
    public static VoucherValidationHandler VoucherValidationHandler;
    public static ResearchHandler ResearchHandler;
    public static TechnologyHandler TechnologyHandler;
    public static CameraShake CameraShake;
    public static SectorManager SectorManager;
    public static FPSDisplay FPSDisplay;
    public static ResolutionDownScaler ResolutionDownScaler;
    public static GameConfig GameConfig;
    public static AnalyticsConfig AnalyticsConfig;
    public static IAPConfig IAPConfig;
    public static NotificationConfig NotificationConfig;
    public static LanguagePanel LanguagePanel;

    /// <summary>
    /// Reads the Camera and Canvas fields, so both must be assigned before this runs. GameConfig
    /// must be loaded before SetConfigArt and GameManager.Config use it, which is why the configs
    /// come first.
    /// </summary>
    static void BuildCore()
    {
        GameConfig = SceneKit.Config<GameConfig>("GameConfig");
        AnalyticsConfig = SceneKit.Config<AnalyticsConfig>("AnalyticsConfig");
        IAPConfig = SceneKit.Config<IAPConfig>("IAPConfig");
        NotificationConfig = SceneKit.Config<NotificationConfig>("NotificationConfig");
        SetConfigArt(GameConfig);

        Transform root = SceneKit.Obj("Managers", null).transform;

        // The loader scene raised its analytics events on a handler that lives on across scenes and
        // holds them until the game loads; a second one would never send them.
        AnalyticsHandler = Object.FindObjectOfType<AnalyticsHandler>();
        if (AnalyticsHandler == null)
        {
            AnalyticsHandler = SceneKit.Obj<AnalyticsHandler>("AnalyticsHandler", root);
        }
        // Same reuse-or-create rule as the analytics handler: a SimulationManager found anywhere
        // in the loaded scenes is kept, and a new one is made under Managers only when none
        // exists.
        SimulationManager = Object.FindObjectOfType<SimulationManager>();
        if (SimulationManager == null)
        {
            SimulationManager = SceneKit.Obj<SimulationManager>("SimulationManager", root);
        }

        GameManager = SceneKit.Obj<GameManager>("GameManager", root);
        GameManager.Config = GameConfig;
        GameManager.AnalyticsConfiguration = AnalyticsConfig;

        SaveHandler = SceneKit.Obj<SaveHandler>("SaveHandler", root);
        // Both values are set here rather than left at the component's defaults.
        SaveHandler.autoSave = true;
        SaveHandler.AutoSaveDuration = 30f;

        LoginHandler = SceneKit.Obj<LoginHandler>("LoginHandler", root);
        LoginHandler.TitleID = "LOCAL";

        TimeManager = SceneKit.Obj<TimeManager>("TimeManager", root);
        TimeUpdater = SceneKit.Obj<TimeUpdater>("TimeUpdater", root);
        AntiCheatHandler = SceneKit.Obj<AntiCheatHandler>("AntiCheatHandler", root);
        AudioManager = SceneKit.Obj<AudioManager>("AudioManager", root);
        CurrencyManager = SceneKit.Obj<CurrencyManager>("CurrencyManager", root);
        DailyLoginHandler = SceneKit.Obj<DailyLoginHandler>("DailyLoginHandler", root);
        NotificationHandler = SceneKit.Obj<NotificationHandler>("NotificationHandler", root);
        NotificationHandler.Config = NotificationConfig;
        AdsManager = SceneKit.Obj<AdsManager>("AdsManager", root);
        PlayPhoneManager = SceneKit.Obj<PlayPhoneManager>("PlayPhoneManager", root);
        PurchaseManager = SceneKit.Obj<PurchaseManager>("PurchaseManager", root);
        PurchaseManager.Config = IAPConfig;
        GoldBuffHandler = SceneKit.Obj<GoldBuffHandler>("GoldBuffHandler", root);
        IntroOfferHandler = SceneKit.Obj<IntroOfferHandler>("IntroOfferHandler", root);
        InputHandler = SceneKit.Obj<InputHandler>("InputHandler", root);
        BundleManager = SceneKit.Obj<BundleManager>("BundleManager", root);
        FairyManager = SceneKit.Obj<FairyManager>("FairyManager", root);
        TipsHandler = SceneKit.Obj<TipsHandler>("TipsHandler", root);
        TipsHandler.TipShuffleTimer = 4f;
        BackTracker = SceneKit.Obj<BackTracker>("BackTracker", root);
        VoucherValidationHandler = SceneKit.Obj<VoucherValidationHandler>("VoucherValidationHandler", root);
        ResearchHandler = SceneKit.Obj<ResearchHandler>("ResearchHandler", root);
        TechnologyHandler = SceneKit.Obj<TechnologyHandler>("TechnologyHandler", root);
        SectorManager = SceneKit.Obj<SectorManager>("SectorManager", root);

        // Both components go on the camera's own GameObject rather than under Managers.
        // ResolutionDownScaler receives three scale pairs in a fixed order, starting with (1, 1).
        CameraShake = Camera.gameObject.AddComponent<CameraShake>();
        ResolutionDownScaler = Camera.gameObject.AddComponent<ResolutionDownScaler>();
        ResolutionDownScaler.scales = new[] { new Vector2(1f, 1f), new Vector2(3f, 4f), new Vector2(1f, 2f) };

        // The frame-rate readout is a debug overlay, off in a release build.
        FPSDisplay = SceneKit.Ui<FPSDisplay>("FPSDisplay", Canvas.transform);
        FPSDisplay.FPSText = SceneKit.Text("FPSText", FPSDisplay.transform);
        FPSDisplay.gameObject.SetActive(false);

        // The holder is deactivated before BuildLanguagePanel receives it, so any object that call
        // parents to it is inactive in the hierarchy from the start.
        Transform prefabs = SceneKit.Obj("Prefabs", root).transform;
        prefabs.gameObject.SetActive(false);
        LanguagePanel = LoaderScene.BuildLanguagePanel(Canvas.transform, prefabs, null);
    }

    /// <summary>The icons the editor would have dropped into the config.</summary>
    static void SetConfigArt(GameConfig config)
    {
        // Sprites are looked up by a name built from each entry's own field: an upgrader icon
        // whose iconName is "Shield" loads "ModuleIcon_Shield", and a fleet stat loads
        // "FleetStat_" plus its StatType text. Any icon already set on the entry is overwritten.
        foreach (ModuleUpgraderIcon icon in config.ModuleUpgraderIcons)
        {
            icon.icon = SceneKit.Sprite("ModuleIcon_" + icon.iconName);
        }
        foreach (FleetStatData stat in config.AllFleetStatData)
        {
            stat.Icon = SceneKit.Sprite("FleetStat_" + stat.StatType);
        }
        // Each of the four perk classes gets a set of four level backgrounds. Each border sprite
        // covers two levels: levels one and two share PerkBorder_1, and levels three and four
        // share PerkBorder_3.
        StatIconData icons = config.AllStatIconData;
        icons.AllTypeBackground = PerkBackgrounds("All");
        icons.ArcaneTypeBackground = PerkBackgrounds("Arcane");
        icons.InfernalTypeBackground = PerkBackgrounds("Infernal");
        icons.VoidTypeBackground = PerkBackgrounds("Void");
        icons.LevelOneTwoBorder = SceneKit.Sprite("PerkBorder_1");
        icons.LevelThreeFourBorder = SceneKit.Sprite("PerkBorder_3");
    }

    /// <summary>
    /// Returns a new set on every call: PerkBackgrounds("Void") fills LevelOne to LevelFour with
    /// "PerkBg_Void_1" through "PerkBg_Void_4".
    /// </summary>
    static PerkBackgroundLevelIcons PerkBackgrounds(string shipClass)
    {
        PerkBackgroundLevelIcons icons = new PerkBackgroundLevelIcons();
        icons.LevelOne = SceneKit.Sprite("PerkBg_" + shipClass + "_1");
        icons.LevelTwo = SceneKit.Sprite("PerkBg_" + shipClass + "_2");
        icons.LevelThree = SceneKit.Sprite("PerkBg_" + shipClass + "_3");
        icons.LevelFour = SceneKit.Sprite("PerkBg_" + shipClass + "_4");
        return icons;
    }

    /// <summary>
    /// Copies into the managers scene objects that BuildCore does not create. The static fields
    /// read here stay null until they are assigned, so this must run after BuildCore and after
    /// those objects are built, or the managers receive null.
    /// </summary>
    static void LinkCore()
    {
        GameManager.PlayerShipObject = PlayerShip;
        GameManager.WarpDriveObj = WarpDrive;
        ResearchHandler.researchStrip = ResearchStrip;
        TechnologyHandler.Config = TechnologyConfig;
        IntroOfferHandler.offerPopup = IntroBundleOfferPopup;
    }
}
