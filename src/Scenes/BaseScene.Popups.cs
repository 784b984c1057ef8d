using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class BaseScene
{
    public static MenuPanel MenuPanel;
    public static PopUpManager PopUpManager;
    public static List<PopUpWindow> PopUpWindows;
    public static NoCrystalsPopup NoCrystalsPopup;
    public static VoucherPopup VoucherPopup;
    public static List<GenericPopup> GenericPopups;
    public static List<NotificationPopup> NotificationPopups;
    public static IntroBundleOfferPopup IntroBundleOfferPopup;
    public static ProcessingScreen ProcessingScreen;
    public static DailyBossPanel DailyBossPanel;
    public static FeedbackPopup FeedbackPopup;
    public static HelpPanel HelpPanel;
    public static SocialConnect SocialConnect;
    public static List<StatStrip> StatStrips;

    /// <summary>
    /// These buttons are made in BuildPopups and get their listeners in LinkPopups, so LinkPopups
    /// must run second.
    /// </summary>
    static Button menuOpenBtn, settingsSfxBtn, settingsMusicBtn, settingsVoucherBtn, settingsFeedbackBtn, menuLanguageBtn, offerBuyBtn;

    static void BuildPopups()
    {
        // The menu goes first because it makes settingsVoucherBtn and settingsFeedbackBtn, which
        // BuildPopupsWindows subscribes to.
        BuildPopupsMenu();
        BuildPopupsDailyBoss();
        BuildPopupsWindows();
        BuildPopupsProcessing();
    }

    static void LinkPopups()
    {
        MenuPanel.achievementPanel = AchievementPanel;
        // Each link below is skipped when its target is null, which leaves the button with no
        // listener from here.
        if (UIManager != null)
        {
            menuOpenBtn.onClick.AddPersistentListener(UIManager.ShowMenuPanel);
        }

        // Sound toggles: the manager flips the setting, then the menu redraws its icons.
        if (AudioManager != null)
        {
            settingsSfxBtn.onClick.AddPersistentListener(AudioManager.ToggleSFX);
            settingsMusicBtn.onClick.AddPersistentListener(AudioManager.ToggleMusic);
        }
        // This listener is added after the toggles, so it runs after them. Without an AudioManager
        // the buttons only redraw.
        settingsSfxBtn.onClick.AddPersistentListener(MenuPanel.UpdateSettingsPanel);
        settingsMusicBtn.onClick.AddPersistentListener(MenuPanel.UpdateSettingsPanel);
        if (LanguagePanel != null)
        {
            menuLanguageBtn.onClick.AddPersistentListener(LanguagePanel.Show);
        }

        if (IntroOfferHandler != null)
        {
            offerBuyBtn.onClick.AddPersistentListener(IntroOfferHandler.BuyOffer);
        }

        LinkPopupsNoCrystals();
    }

    /// <summary>
    /// The menu and the three windows it opens (settings, help, stats); each window's close button
    /// presses the menu's toggle again, so the closing analytics are sent.
    /// </summary>
    static void BuildPopupsMenu()
    {
        // The open button sits on the canvas, not inside the menu, so it stays visible while the
        // menu is closed.
        menuOpenBtn = SceneKit.Button("MenuButton", Canvas.transform);
        MenuPanel menu = PopupsKit.Window<MenuPanel>("Menu", Canvas.transform);
        MenuPanel = menu;
        Transform m = menu.transform;
        PopupsKit.Label("Title", m, "MENU_TITLE");

        Button achievements = PopupsKit.Button("AchievementsBtn", m, "MENU_ACHIEVEMENTS", menu.ShowAchievements);
        MenuScreenBtn achievementBtn = achievements.gameObject.AddComponent<MenuScreenBtn>();
        GameObject alert = SceneKit.Image("Alert", achievements.transform).gameObject;
        alert.SetActive(false);
        SceneKit.Set(achievementBtn, "notifObj", alert);

        PopupsKit.Button("SettingsBtn", m, "MENU_SETTINGS", menu.ShowSettings);
        PopupsKit.Button("HelpBtn", m, "MENU_HELP", menu.ShowHelp);
        PopupsKit.Button("StatsBtn", m, "MENU_STATS", menu.ShowStats);
        menuLanguageBtn = PopupsKit.Button("LanguageBtn", m, "MENU_LANGUAGE");
        Button rate = PopupsKit.Button("RateBtn", m, "MENU_RATE", menu.RateUsPressed);
        Button follow = PopupsKit.Button("FollowBtn", m, "MENU_FOLLOW", menu.FollowUsPressed);
        PopupsKit.Modal(menu, PopupsKit.Button("CloseBtn", m, "BTN_CLOSE", menu.HideMenu));

        Animator settings = BuildPopupsSettings(menu);
        Animator help = BuildPopupsHelp(menu);
        Animator stats = BuildPopupsStats(menu);

        // The keys are MenuPanel field names and are set by name, so a renamed field needs its key
        // changed here.
        var fields = new Dictionary<string, object>
        {
            { "settingsPanel", settings },
            { "helpPanel", help },
            { "statsPanel", stats },
            { "achievementBtn", achievementBtn },
            { "rateRewardTxt", SceneKit.Text("Reward", rate.transform) },
            { "followRewardTxt", SceneKit.Text("Reward", follow.transform) },
            { "followReward", 50 },
            { "animator", menu.GetComponent<Animator>() },
            { "activeColor", new Color(0.1f, 0.1f, 0.1f, 1f) },
            { "disabledColor", new Color(0.6f, 0.6f, 0.6f, 1f) },
        };
        // For example, "sfxOn" loads the sprite "sfxOn" into the field "sfxOn_Texture".
        foreach (string sprite in new[] { "sfxOn", "sfxOff", "musicOn", "musicOff", "notificationsOn", "notificationsOff", "bossNotifOn", "bossNotifOff" })
        {
            fields.Add(sprite + "_Texture", SceneKit.Sprite(sprite));
        }
        foreach (var field in fields)
        {
            SceneKit.Set(menu, field.Key, field.Value);
        }
    }

    static Animator BuildPopupsSettings(MenuPanel menu)
    {
        // The panel is parented to the canvas, not the menu, and MenuPanel receives it as
        // "settingsPanel".
        Animator panel = PopupsKit.Window<Animator>("Settings", Canvas.transform);
        Transform s = panel.transform;
        PopupsKit.Label("Title", s, "MENU_SETTINGS");

        settingsSfxBtn = PopupsKit.Button("SfxBtn", s, "SETTINGS_SFX");
        settingsMusicBtn = PopupsKit.Button("MusicBtn", s, "SETTINGS_MUSIC");
        Button notif = PopupsKit.Button("NotifBtn", s, "SETTINGS_NOTIFICATIONS", menu.ToggleNotifications);
        Button bossNotif = PopupsKit.Button("BossNotifBtn", s, "SETTINGS_BOSS_NOTIFICATIONS", menu.ToggleDailyBossNotifications);

        Button fb = SceneKit.Button("FbBtn", s);
        SocialConnect = fb.gameObject.AddComponent<SocialConnect>();
        fb.onClick.AddPersistentListener(SocialConnect.LinkToSocial);
        TextMeshProUGUI fbText = SceneKit.Text("Label", fb.transform, Language.Get("SETTINGS_CONNECT"));
        SocialConnect.TitleText = fbText;

        PopupsKit.Label("QualityTitle", s, "SETTINGS_QUALITY");
        TMP_Dropdown selector = SceneKit.Ui<TMP_Dropdown>("QualitySelector", s);
        // The dropdown is kept for MenuPanel but hidden; the three buttons below replace it.
        selector.gameObject.SetActive(false);
        string[] qualities = { "High", "Medium", "Low" };
        for (int i = 0; i < qualities.Length; i++)
        {
            // The copy is needed because the lambda captures a variable. The shared loop variable
            // would read 3 at every click.
            int option = i;
            Button quality = PopupsKit.Button(qualities[i] + "QBtn", s, "SETTINGS_QUALITY_" + qualities[i].ToUpper());
            quality.onClick.AddListener(() => menu.SetQuality(option));
            // Index 0 is High, 1 Medium and 2 Low. For example, High fills "highQBtn" and
            // "highTxt" and uses the label key "SETTINGS_QUALITY_HIGH".
            SceneKit.Set(menu, qualities[i].ToLower() + "QBtn", quality.GetComponent<Image>());
            SceneKit.Set(menu, qualities[i].ToLower() + "Txt", PopupsKit.ButtonLabel(quality));
        }

        settingsVoucherBtn = PopupsKit.Button("VoucherBtn", s, "SETTINGS_VOUCHER");
        settingsFeedbackBtn = PopupsKit.Button("FeedbackBtn", s, "SETTINGS_FEEDBACK");
        menu.playFabIDTxt = SceneKit.Text("PlayerID", s);
        TextMeshProUGUI version = SceneKit.Text("BuildVersion", s);
        Button close = PopupsKit.Button("CloseBtn", s, "BTN_CLOSE", menu.ShowSettings);
        PopupsKit.Modal(panel, close);

        SceneKit.Set(menu, "sfxBtn", settingsSfxBtn.GetComponent<Image>());
        SceneKit.Set(menu, "musicBtn", settingsMusicBtn.GetComponent<Image>());
        SceneKit.Set(menu, "notifBtn", notif.GetComponent<Image>());
        SceneKit.Set(menu, "dailyBossNotifBtn", bossNotif.GetComponent<Image>());
        SceneKit.Set(menu, "fbBtn", fb);
        SceneKit.Set(menu, "fbBtnTxt", fbText);
        SceneKit.Set(menu, "qualitySelector", selector);
        SceneKit.Set(menu, "buildVersionTxt", version);
        return panel;
    }

    /// <summary>Help pages side by side on a strip that slides one page per step.</summary>
    static Animator BuildPopupsHelp(MenuPanel menu)
    {
        // totalPages is given this same count, so the page loop and HelpPanel agree.
        const int pages = 5;
        HelpPanel help = PopupsKit.Window<HelpPanel>("Help", Canvas.transform);
        HelpPanel = help;
        Transform h = help.transform;
        PopupsKit.Label("Title", h, "MENU_HELP");
        RectTransform strip = SceneKit.Ui("Pages", h);
        for (int i = 1; i <= pages; i++)
        {
            RectTransform page = SceneKit.Ui("Page" + i, strip);
            // Pages are 620 units apart on the strip, so Page3 sits at x = 1240.
            page.anchoredPosition = new Vector2((i - 1) * 620f, 0f);
            PopupsKit.Label("Title", page, "HELP_TITLE_" + i);
            PopupsKit.Label("Text", page, "HELP_TEXT_" + i);
        }
        SceneKit.Set(help, "scrollingPanel", strip);
        SceneKit.Set(help, "totalPages", pages);
        SceneKit.Set(help, "nextBtn", PopupsKit.Button("NextBtn", h, "BTN_NEXT", help.MoveToNext));
        SceneKit.Set(help, "previousBtn", PopupsKit.Button("PreviousBtn", h, "BTN_PREVIOUS", help.MoveToPrevious));
        SceneKit.Set(help, "wikiBtn", PopupsKit.Button("WikiBtn", h, "HELP_WIKI", help.GoToWiki));
        PopupsKit.Modal(help, PopupsKit.Button("CloseBtn", h, "BTN_CLOSE", menu.ShowHelp));
        return help.GetComponent<Animator>();
    }

    /// <summary>One strip per current stat, some achievement counters and the total play time.</summary>
    static Animator BuildPopupsStats(MenuPanel menu)
    {
        Animator panel = PopupsKit.Window<Animator>("Stats", Canvas.transform);
        Transform s = panel.transform;
        PopupsKit.Label("Title", s, "MENU_STATS");
        StatStrips = new List<StatStrip>();

        // The stat names below are the enum members as spelled. ToString builds the label key from
        // them, so ShipLevel gives "STATS_SHIPLEVEL".
        var current = new[]
        {
            CurrentStatType.ShipLevel, CurrentStatType.AliiedShipLevels, CurrentStatType.DmgMultiplier,
            CurrentStatType.VoidDmgMulitpier, CurrentStatType.ArcaneDmgMulitpier, CurrentStatType.InfernalDmgMulitpier,
            CurrentStatType.GoldDropMulitpier, CurrentStatType.TimeSinceResearch,
        };
        var achievements = new[]
        {
            AchievementType.EnemyKiller, AchievementType.BossKiller, AchievementType.LightYearTraveller,
            AchievementType.GoldCollector, AchievementType.GemCollector, AchievementType.QTETapper,
            AchievementType.Tapper, AchievementType.CriticalHitDealer, AchievementType.Researcher,
        };
        foreach (CurrentStatType stat in current)
        {
            AddPopupsStatStrip(s, stat.ToString(), "statType", stat);
        }
        foreach (AchievementType achievement in achievements)
        {
            AddPopupsStatStrip(s, achievement.ToString(), "achType", achievement);
        }
        // The play time strip has no type field, so both its types stay None.
        AddPopupsStatStrip(s, "PlayTime", null, null);

        PopupsKit.Modal(panel, PopupsKit.Button("CloseBtn", s, "BTN_CLOSE", menu.ShowStats));
        return panel;
    }

    static void AddPopupsStatStrip(Transform parent, string name, string typeField, object type)
    {
        StatStrip strip = SceneKit.Ui<StatStrip>(name, parent);
        PopupsKit.Label("Name", strip.transform, "STATS_" + name.ToUpper());
        SceneKit.Set(strip, "result", SceneKit.Text("Value", strip.transform));
        // Both types start as None, and at most one is then overwritten, so no strip ever carries
        // two types.
        SceneKit.Set(strip, "achType", AchievementType.None);
        SceneKit.Set(strip, "statType", CurrentStatType.None);
        if (typeField != null)
        {
            SceneKit.Set(strip, typeField, type);
        }
        StatStrips.Add(strip);
    }

    /// <summary>The week of streak rewards; the fight button is wired by DailyBossPanel.Init.</summary>
    static void BuildPopupsDailyBoss()
    {
        // The arrays are indexed 0 to 6, while the objects are named Day1 to Day7.
        const int days = 7;
        DailyBossPanel panel = SceneKit.Ui<DailyBossPanel>("DailyBoss", Canvas.transform);
        panel.gameObject.SetActive(false);
        DailyBossPanel = panel;
        Transform d = panel.transform;
        PopupsKit.Label("Title", d, "DAILYBOSS_TITLE");
        PopupsKit.Label("Info", d, "DAILYBOSS_INFO");

        var rewards = new TextMeshProUGUI[days];
        var backgrounds = new Image[days];
        var marks = new GameObject[days];
        for (int i = 0; i < days; i++)
        {
            Image day = SceneKit.Image("Day" + (i + 1), d);
            PopupsKit.Label("Name", day.transform, "DAILYBOSS_DAY");
            SceneKit.Text("Number", day.transform, (i + 1).ToString());
            rewards[i] = SceneKit.Text("Reward", day.transform);
            backgrounds[i] = day;
            marks[i] = SceneKit.Image("Collected", day.transform).gameObject;
            marks[i].SetActive(false);
        }
        SceneKit.Set(panel, "dayRewardTxts", rewards);
        SceneKit.Set(panel, "dayBGs", backgrounds);
        SceneKit.Set(panel, "dayCollectedMarks", marks);
        SceneKit.Set(panel, "todaySprite", SceneKit.Sprite("DayToday"));
        SceneKit.Set(panel, "otherDaySprite", SceneKit.Sprite("DayOther"));
        // The fight button gets no listener here.
        SceneKit.Set(panel, "fightButton", PopupsKit.Button("FightBtn", d, "BTN_FIGHT"));
        PopupsKit.Modal(panel, PopupsKit.Button("CloseBtn", d, "BTN_CLOSE", panel.Hide));
    }

    /// <summary>The overlay shown while an ad or a purchase is processed.</summary>
    static void BuildPopupsProcessing()
    {
        ProcessingScreen screen = SceneKit.Ui<ProcessingScreen>("Processing", Canvas.transform);
        screen.gameObject.SetActive(false);
        ProcessingScreen = screen;
        // The CanvasGroup is added here, so the prefab-less screen has one for cnvGrp.
        SceneKit.Set(screen, "cnvGrp", screen.gameObject.AddComponent<CanvasGroup>());
        SceneKit.Set(screen, "staticCircle", SceneKit.Image("StaticCircle", screen.transform));
        SceneKit.Set(screen, "rotatingCircle", SceneKit.Image("RotatingCircle", screen.transform));
        SceneKit.Set(screen, "msgTxt", SceneKit.Text("Message", screen.transform));
        SceneKit.Set(screen, "processingColor", Color.white);
        SceneKit.Set(screen, "successColor", Color.green);
        SceneKit.Set(screen, "failedColor", Color.red);
    }
}
