/*
 * Plays the menu's settings, language, rate and follow, help and stats windows through the Base
 * scene, using the boot, frame and log helpers of StartTests that the static using brings in. Each
 * test captures the log, boots a new player on a fresh data folder, clicks buttons by their scene
 * paths and ends by asserting no error lines. Tests that check what is kept call Restart on the
 * same folder, so the game reloads the data it saved when it quit. Press and OpenSettings wrap the
 * clicks so that every press is followed by half a second of frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static StartTests;

/// <summary>
/// The menu and its settings, language, help and stats windows, played through the Base scene as the
/// host plays them.
/// </summary>
public class SettingsTests
{
    /// <summary>
    /// Thirty frames per simulated second; every engine step in these tests advances time by this
    /// amount.
    /// </summary>
    const float FrameTime = 1f / 30f;

    /// <summary>
    /// Fails the test when Program.Click finds no active button at the path. The condition given to
    /// RunUntil is never true, so it runs the full half second, about fifteen frames, so that the
    /// press's listeners and transitions have settled before the next assertion.
    /// </summary>
    static void Press(string path)
    {
        Assert.True(Program.Click(path), "no active button at " + path);
        RunUntil(() => false, 0.5f);
    }

    /// <summary>
    /// Opens the menu, then its settings window, and asserts that the settings panel ended up
    /// active. Any test that needs the settings buttons goes through here first.
    /// </summary>
    static void OpenSettings()
    {
        Press("Canvas/MenuButton");
        Press("Canvas/Menu/SettingsBtn");
        Assert.True(BaseScene.MenuPanel.settingsPanel.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// The on/off state of a settings toggle is read from the name of its Image sprite.
    /// </summary>
    static string Sprite(string button)
    {
        return GameObject.Find("Canvas/Settings/" + button).GetComponent<Image>().sprite.name;
    }

    /// <summary>
    /// Reads the hidden crystal value again at every use, so a reward is seen as the difference
    /// between two reads.
    /// </summary>
    static double Crystals
    {
        get { return CurrencyManager.Instance.Crystals.Hidden; }
    }

    [Fact]
    public void SoundAndNotificationSettingsAreKeptAfterRestartAndTheVersionShows()
    {
        StringWriter log = CaptureLog();
        string folder = NewDataFolder();
        Boot(folder, true);
        OpenSettings();
        // Program.ShownTexts lists each visible text as "path: text", so the build version is
        // matched together with its label path.
        Assert.Contains("Canvas/Settings/BuildVersion: " + Application.version, Program.ShownTexts());
        Assert.False(NotificationHandler.Instance.IsNotificationShowing(CustomNotificationTypes.NextFleetShipUnlock));
        // Music turned off below lands within the five-second fade back of a cinematic's muted music.
        AudioManager.Instance.MuteBGM();
        AudioManager.Instance.UnMuteBGM();

        // Each toggle is pressed once, which flips it from its first-start state: sound and music
        // go off, notifications go on and boss notifications go off, as the assertions below and
        // after the restart show.
        foreach (string toggle in new[] { "SfxBtn", "MusicBtn", "NotifBtn", "BossNotifBtn" })
        {
            Press("Canvas/Settings/" + toggle);
        }
        // A category volume of zero is how a turned-off sound shows in the audio toolkit.
        Assert.Equal(0f, AudioController.GetCategory("SFX").Volume);
        Assert.Equal(0f, AudioController.GetCategory("BGM").Volume);
        Assert.Equal("sfxOff", Sprite("SfxBtn"));
        Assert.Equal("notificationsOn", Sprite("NotifBtn"));
        Press("Canvas/Settings/CloseBtn");

        // The daily boss question (asked after a doubled boss reward): "don't ask again", then no.
        PopUpManager.Instance.ShowBossNotifPopup();
        Press("Canvas/Popups/BossNotifPopup/DontAskAgain");
        Press("Canvas/Popups/BossNotifPopup/NoBtn");
        Assert.False(NotificationHandler.Instance.IsNotificationShowing(CustomNotificationTypes.DailyBoss));

        // Restart runs no frames between quit and boot, and it boots on the same folder, so
        // everything asserted next comes from the saved settings.
        Restart(folder);
        Assert.False(AudioManager.Instance.isSFXOn);
        Assert.False(AudioManager.Instance.isMusicOn);
        // StartAfresh removes the audio categories so that they come back at their configured
        // volume; a zero volume here means the load itself applied the music-off setting.
        Assert.Equal(0f, AudioController.GetCategory("BGM").Volume);
        Assert.True(NotificationHandler.Instance.IsNotificationShowing(CustomNotificationTypes.NextFleetShipUnlock));
        Assert.False(NotificationHandler.Instance.IsNotificationShowing(CustomNotificationTypes.DailyBoss));
        PopUpManager.Instance.ShowBossNotifPopup();
        // With "don't ask again" kept through the restart, the popup is asked to show but stays
        // inactive.
        Assert.False(PopUpManager.Instance.bossNotifPopup.gameObject.activeSelf);
        OpenSettings();
        Assert.Equal("musicOff", Sprite("MusicBtn"));
        Assert.Equal("bossNotifOff", Sprite("BossNotifBtn"));

        // Sound back on comes back at the configured volume.
        Press("Canvas/Settings/SfxBtn");
        Assert.Equal(1f, AudioController.GetCategory("SFX").Volume);
        Assert.Equal("sfxOn", Sprite("SfxBtn"));
        AssertNoErrors(log);
    }

    [Fact]
    public void LanguageSwitchFromTheMenuShowsTheTextsInFrench()
    {
        StringWriter log = CaptureLog();
        Boot(NewDataFolder(), true);
        // The dock is opened before each snapshot, so the English and French maps are taken from
        // the same screen and can be compared path by path.
        ResearchTests.OpenDock();
        Dictionary<string, string> english = ShownTextsByPath();

        Press("Canvas/MenuButton");
        Press("Canvas/Menu/LanguageBtn");
        Assert.True(Program.Click("Canvas/LanguagePanel/Languages/LanguageBtn(Clone)#2"));
        Press("Canvas/LanguagePanel/ConfirmBtn");
        Assert.Equal("fr", Language.CurrentLanguage());
        ResearchTests.OpenDock();
        Dictionary<string, string> french = ShownTextsByPath();

        // Every text shown from the string tables now shows the French one; the quest strip and the
        // loading tip do not listen to the language change and show it from their next update.
        Dictionary<string, string> en = Table("en"), fr = Table("fr");
        // Jeeves and Intro texts are left out. A text is kept only when its English value equals
        // some English table entry whose French entry differs, so an untranslated string is never
        // flagged. It is reported when the French snapshot still shows the same value at that
        // path. Paths that are missing from the French snapshot are not reported.
        var stale = english
            .Where(t => !t.Key.StartsWith("Canvas/Jeeves") && !t.Key.StartsWith("Canvas/Intro"))
            .Where(t => en.Any(e => e.Value == t.Value && fr[e.Key] != e.Value))
            .Where(t => french.ContainsKey(t.Key) && french[t.Key] == t.Value)
            .Select(t => t.Key + ": " + t.Value).ToList();
        // On failure, each stale text is listed as "path: text" on its own line.
        Assert.True(stale.Count == 0, string.Join("\n", stale));
        // Texts the game composes itself follow too.
        const string ship = "Canvas/BottomPanel/Lists/ShipList/Content/";
        // StartsWith is used because these strips append their own values after the table text.
        Assert.StartsWith(fr["INFO_FLEET_DPS"], french[ship + "ShipStrip/FleetDPSToDmg"]);
        Assert.StartsWith(fr["RESEARCH_UNLOCK"], french[ship + "ResearchStrip/RequiredLevel"]);

        OpenSettings();
        Assert.Contains("Canvas/Settings/Title: " + fr["MENU_SETTINGS"], Program.ShownTexts());
        Assert.Contains("Canvas/Settings/FbBtn/Label: " + fr["SETTINGS_CONNECT"], Program.ShownTexts());
        AssertNoErrors(log);
    }

    /// <summary>
    /// Splits each shown line at its first ": ", so "Canvas/A/Label: x: y" gives the key
    /// "Canvas/A/Label" and the value "x: y". When a path repeats, the later line wins. A line with
    /// no ": " makes IndexOf return -1, and Substring then throws.
    /// </summary>
    static Dictionary<string, string> ShownTextsByPath()
    {
        var texts = new Dictionary<string, string>();
        foreach (string line in Program.ShownTexts())
        {
            int colon = line.IndexOf(": ", StringComparison.Ordinal);
            texts[line.Substring(0, colon)] = line.Substring(colon + 2);
        }
        return texts;
    }

    /// <summary>
    /// Reads Data/Strings.json beside the test binaries. Its root object has one property per
    /// language code, and each of these maps string keys to texts.
    /// </summary>
    static Dictionary<string, string> Table(string language)
    {
        string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Strings.json"));
        using (JsonDocument doc = JsonDocument.Parse(json))
        {
            // The dictionary is built inside the using block because JsonElement values cannot be
            // read once their document is disposed. GetString throws on a value that is not a
            // string, and ToDictionary throws on a repeated key.
            return doc.RootElement.GetProperty(language).EnumerateObject().ToDictionary(p => p.Name, p => p.Value.GetString());
        }
    }

    /// <summary>
    /// The quality picked in play is kept for the next start; the sector loaded under the old quality
    /// is unloaded at the next sector change (here a research) and the new one loads in the new quality.
    /// </summary>
    [Fact]
    public void QualityPickedInPlayLoadsTheNextSectorAndIsKept()
    {
        StringWriter log = CaptureLog();
        ResearchTests.BootAtResearchDistance(0d, 0d);
        // The test picks whichever quality the game did not start in, so a change always happens.
        bool low = GameManager.Instance.gameQuality == QualityMode.Low;
        QualityMode picked = low ? QualityMode.High : QualityMode.Low;
        OpenSettings();
        Press("Canvas/Settings/" + (low ? "HighQBtn" : "LowQBtn"));
        Assert.Equal(picked, GameManager.Instance.gameQuality);
        // A white button colour marks the selected quality.
        Assert.Equal(Color.white, GameObject.Find("Canvas/Settings/" + (low ? "HighQBtn" : "LowQBtn")).GetComponent<Image>().color);
        Press("Canvas/Settings/CloseBtn");

        ResearchTests.OpenDock();
        Press("Canvas/BottomPanel/ShipTab");
        Press("Canvas/BottomPanel/Lists/ShipList/Content/ResearchStrip/ResearchBtn");
        Press("Canvas/ResearchWindow/ResearchBtn");
        // The research counts as ended once visual Data goes above zero, which can take up to
        // fifteen seconds of frames.
        Assert.True(RunUntil(() => CurrencyManager.Instance.Data.Visual > 0d, 15f), "the research did not end");
        // The bundle names of the new quality must be loaded and those of the old one must not.
        // For example, starting Low at sector 3 and picking High, "enemies_sector3" must be loaded
        // and "enemies_sector3_low" must not.
        string suffix = low ? "_low" : string.Empty;
        int sector = EnemyShipManager.Instance.LevelData.SectorLevel;
        foreach (string bundle in new[] { "enemies_sector", "bg_sector" })
        {
            Assert.True(BundleManager.Instance.IsLoaded(bundle + sector + (low ? string.Empty : "_low")));
            Assert.False(BundleManager.Instance.IsLoaded(bundle + sector + suffix));
        }
        Assert.DoesNotContain("Previous sector bundle is not loaded", log.ToString());

        // The data folder came from BootAtResearchDistance, and StartAfresh stored it in
        // GAME_DATA_DIR, so the restart reuses it from there.
        Restart(Environment.GetEnvironmentVariable("GAME_DATA_DIR"));
        Assert.Equal(picked, GameManager.Instance.gameQuality);
        AssertNoErrors(log);
    }

    [Fact]
    public void RateAndFollowOpenTheirLinksAndPayTheirRewardOnce()
    {
        StringWriter log = CaptureLog();
        string folder = NewDataFolder();
        Boot(folder, true);
        double crystals = Crystals;
        // OpenedUrls is not reset by a boot, so it is cleared here and the counts below start from
        // zero.
        Application.OpenedUrls.Clear();

        Press("Canvas/MenuButton");
        Press("Canvas/Menu/RateBtn");
        Assert.Equal(new[] { "https://example.com/playphone" }, Application.OpenedUrls);
        Assert.Equal(crystals + PopUpManager.Instance.RatingReward, Crystals);
        Press("Canvas/Menu/FollowBtn");
        Assert.Equal("https://example.com/follow", Application.OpenedUrls.Last());
        // Following adds a fixed 50 crystals on top of the rating reward.
        Assert.Equal(crystals + PopUpManager.Instance.RatingReward + 50, Crystals);
        Assert.DoesNotContain(Program.ShownTexts(), t => t.Contains("Reward:"));
        crystals = Crystals;
        // A second follow still opens its link, for a third URL, but pays nothing.
        Press("Canvas/Menu/FollowBtn");
        Assert.Equal(3, Application.OpenedUrls.Count);
        Assert.Equal(crystals, Crystals);
        // Restart itself runs no frames between the quit and the boot, so any work due in these
        // seconds happens here.
        EngineLoop.Run(3f, FrameTime);

        // Both rewards were paid for good: after a restart the labels stay hidden and pay nothing more.
        Restart(folder);
        crystals = Crystals;
        Press("Canvas/MenuButton");
        Assert.DoesNotContain(Program.ShownTexts(), t => t.Contains("Reward:"));
        Press("Canvas/Menu/RateBtn");
        Press("Canvas/Menu/FollowBtn");
        // The list was not cleared at the restart: the three earlier links plus these two make
        // five.
        Assert.Equal(5, Application.OpenedUrls.Count);
        Assert.Equal(crystals, Crystals);
        AssertNoErrors(log);
    }

    [Fact]
    public void HelpPagesTurnAndTheWikiLinkOpens()
    {
        StringWriter log = CaptureLog();
        Boot(NewDataFolder(), true);
        Application.OpenedUrls.Clear();
        Press("Canvas/MenuButton");
        Press("Canvas/Menu/HelpBtn");
        RectTransform pages = (RectTransform)BaseScene.HelpPanel.transform.Find("Pages");
        Press("Canvas/Help/WikiBtn");
        Assert.Equal(new[] { "http://spacetitans.wikia.com/wiki/SpaceTitans_Wiki" }, Application.OpenedUrls);
        // Click returns false on the first page because the previous button is not active there.
        Assert.False(Program.Click("Canvas/Help/PreviousBtn"));

        // Each next press moves the page strip 620 units to the left, so the fifth page sits at
        // -2480. The comparison is to two decimals.
        for (int page = 1; page < 5; page++)
        {
            Press("Canvas/Help/NextBtn");
            Assert.Equal(-620f * page, pages.anchoredPosition.x, 2);
        }
        // On the last page both the next button and the wiki button are inactive.
        Assert.False(Program.Click("Canvas/Help/NextBtn"));
        Assert.False(Program.Click("Canvas/Help/WikiBtn"));
        Press("Canvas/Help/PreviousBtn");
        Assert.Equal(-620f * 3, pages.anchoredPosition.x, 2);
        Press("Canvas/Help/CloseBtn");
        Assert.False(BaseScene.HelpPanel.gameObject.activeInHierarchy);
        AssertNoErrors(log);
    }

    [Fact]
    public void StatsShowTheShipLevelTapsAndPlayTime()
    {
        StringWriter log = CaptureLog();
        Boot(NewDataFolder(), true);
        SpaceTitanAchievement taps = AchievementManager.Instance.Achievements.Find(a => a.Type == AchievementType.Tapper);
        TapUntil(() => taps.Progress > 1, "no tap counted");
        Press("Canvas/MenuButton");
        // Bonuses with a fraction; a save of more than a day played, the last research two days ago.
        Bonuses bonuses = GameManager.Instance.GameBonuses;
        // A bonus of 0.35 is shown as "35%".
        bonuses.BonusAllDamageMultiplier = bonuses.BonusClassDamageMultiplierVoid = bonuses.BonusGoldDropMultiplier = 0.35f;
        SaveHandler.Instance.WorkingGameData.GameSave.TotalPlayTime = CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble.Encrypt(100000d);
        TimeUpdater.Instance.Load();
        // Fifty hours before server time is shown as "50:00:00", with hours not wrapping into
        // days.
        ResearchHandler.Instance.TimeSinceLastResearch = TimeManager.Instance.ServerTime.AddHours(-50);
        // The strips read their values as the panel opens; no frame runs before they are read here.
        Assert.True(Program.Click("Canvas/Menu/StatsBtn"));
        List<string> shown = Program.ShownTexts();
        Assert.Contains("Canvas/Stats/DmgMultiplier/Value: 35%", shown);
        Assert.Contains("Canvas/Stats/VoidDmgMulitpier/Value: 35%", shown);
        Assert.Contains("Canvas/Stats/GoldDropMulitpier/Value: 35%", shown);
        Assert.Contains("Canvas/Stats/TimeSinceResearch/Value: 50:00:00", shown);
        Assert.Contains("Canvas/Stats/ShipLevel/Value: " + GameManager.Instance.PlayerShipObject.LevelData.CurrentLevel, shown);
        Assert.Contains("Canvas/Stats/Tapper/Value: " + ((double)taps.Progress).DoubleToFormattedString(), shown);
        TimeSpan played = TimeSpan.FromSeconds(TimeUpdater.Instance.TotalPlayTime);
        Assert.True(played.TotalHours > 27);
        // Hours come from TotalHours, so 100000 seconds plus the seconds played since the load
        // shows as "27:46:40" or a little more.
        Assert.Contains(string.Format("Canvas/Stats/PlayTime/Value: {0:D2}:{1:D2}:{2:D2}", (int)played.TotalHours, played.Minutes, played.Seconds), shown);
        Assert.Contains("Canvas/Stats/ShipLevel/Name: " + Language.Get("STATS_SHIPLEVEL"), shown);
        Press("Canvas/Stats/CloseBtn");
        Assert.False(BaseScene.MenuPanel.statsPanel.gameObject.activeInHierarchy);
        AssertNoErrors(log);
    }
}
