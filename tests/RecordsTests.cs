using System;
using System.IO;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static StartTests;

/// <summary>
/// The record-keeping jobs: achievements, analytics events and segments, cheat reports, daily logins and the
/// loading tips, played through the scenes as the host plays them.
/// </summary>
public class RecordsTests
{
    const string ClaimButton = "Canvas/AchievementPanel/List/AchievementStrip(Clone)/ClaimButton";

    static bool Recorded(string gameAnalyticsEvent)
    {
        return GameAnalytics.RecordedEvents.Contains(gameAnalyticsEvent);
    }

    /// <summary>Lets the crystals and delayed work of the test finish, then checks the log.</summary>
    static void Settle(StringWriter log)
    {
        EngineLoop.Run(3f, 1f / 30f);
        AssertNoErrors(log);
    }

    /// <summary>A player quits as a phone closes the app, and starts the game again.</summary>
    static void Restart()
    {
        string folder = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        Quit();
        Boot(folder, false);
    }

    [Fact]
    public void TappingUnlocksTheTapperAchievementWhoseClaimAfterARestartPaysCrystals()
    {
        StringWriter log = CaptureLog();
        Boot(NewDataFolder(), true);
        SpaceTitanAchievement tapper = AchievementManager.Instance.Achievements.Find(a => a.Type == AchievementType.Tapper);
        for (int i = 0; i < 100; i++)
        {
            Program.Tap(new Vector3(540f, 960f, 0f));
        }
        Assert.True(tapper.completed, "100 taps did not unlock the tapper achievement: " + tapper.Progress);

        // The cloud save is the one taken on the restart.
        Restart();
        tapper = AchievementManager.Instance.Achievements.Find(a => a.Type == AchievementType.Tapper);
        Assert.True(Program.Click("Canvas/MenuButton"));
        Assert.True(Program.Click("Canvas/Menu/AchievementsBtn"));
        double crystals = CurrencyManager.Instance.Crystals.Hidden;
        Assert.True(Program.Click(ClaimButton), "no claimable achievement");
        Assert.Equal(crystals + 5d, (double)CurrencyManager.Instance.Crystals.Hidden);
        Assert.Equal(1, (int)tapper.Level);
        Assert.False(Program.Click(ClaimButton));
        Assert.Contains(Program.ShownTexts(), t => t.EndsWith("/AchievementStrip(Clone)/Description: Tap 1,000 times"));
        Assert.True(Recorded("design:AchievementEvent:Claimed"));
        Settle(log);
    }

    [Fact]
    public void LoaderEventsAndThePlayersSegmentsReachGameAnalyticsOnceLoggedIn()
    {
        StringWriter log = CaptureLog();
        GameAnalytics.RecordedEvents.Clear();
        Boot(NewDataFolder(), true);

        // Raised in the loader before any login, sent under the player's id once the game loaded.
        Assert.Equal(LoginHandler.Instance.PlayFabID, GameAnalytics.CustomId);
        Assert.True(Recorded("design:UIEvent:FirstLangugagePanelSeen"));
        Assert.True(Recorded("design:UIEvent:FirstLangugageSelected:en"), string.Join("\n", GameAnalytics.RecordedEvents));
        // The title data's segments give one dimension each.
        Assert.Equal("NoComic", GameAnalytics.CustomDimension01);
        Assert.Equal("Single", GameAnalytics.CustomDimension02);
        Assert.Equal("0", GameAnalytics.CustomDimension03);
        // A new player rolled on title data whose comic segment weighs two dimensions gets none of weight zero.
        AnalyticsHandler.Instance.SetupSegments("{\"Segments\": [{\"Type\": 1, \"Info\": [{\"DimensionName\": \"Comic\", \"DimensionWeight\": 0}, {\"DimensionName\": \"NoComic\", \"DimensionWeight\": 1}]}]}");
        SaveHandler.Instance.WorkingGameData.SegmentSave.ForEach(s => s.DimensionSet = string.Empty);
        AnalyticsHandler.Instance.Load();
        Assert.Equal("NoComic", GameAnalytics.CustomDimension01);
        Settle(log);
    }

    [Fact]
    public void ADetectedSpeedHackIsReportedToTheServer()
    {
        StringWriter log = CaptureLog();
        Boot(NewDataFolder(), true);
        AntiCheatHandler.Instance.TriggerSpeedHack = true;
        Assert.True(RunUntil(() => PlayFab.LocalServer.GetPlayer().CloudScriptCalls.Any(c => c.FunctionName == "CheatDetected"), 1f),
            "no cheat report reached the server");
        Assert.Contains("SpeedCheat", PlayFab.LocalServer.GetPlayer().CloudScriptCalls.Single(c => c.FunctionName == "CheatDetected").Parameter);
        Settle(log);
    }

    [Fact]
    public void AReturnOnALaterDayRaisesTheDailyLoginEvents()
    {
        StringWriter log = CaptureLog();
        Boot(NewDataFolder(), true);
        // A save as left by a player who started three days ago and last played yesterday.
        DateTime today = TimeManager.Instance.ServerTime.Date;
        DailyLoginHandler.Instance.FirstLoginTime = today.AddDays(-3);
        DailyLoginHandler.Instance.LastLoginTime = today.AddDays(-1);
        GameAnalytics.RecordedEvents.Clear();
        Restart();

        int day = (DailyLoginHandler.Instance.LastLoginTime - DailyLoginHandler.Instance.FirstLoginTime).Days;
        Assert.True(day >= 3);
        int distance = EnemyShipManager.Instance.LevelData.CurrentLevel;
        Assert.True(Recorded("design:DailyLoginEvent:Day" + day + ":Distance:" + distance), string.Join("\n", GameAnalytics.RecordedEvents));
        Assert.Contains(GameAnalytics.RecordedEvents, e => e.StartsWith("design:DailyLoginEvent:Day" + day + ":Data:"));
        Settle(log);
    }

    [Fact]
    public void ATipShowsWhileTheGameLoadsAndGoesOnceItPlays()
    {
        StringWriter log = CaptureLog();
        string folder = NewDataFolder();
        Boot(folder, true);
        Quit();

        // The restart of Boot, watched frame by frame: a returning player goes straight to "Base".
        StartAfresh(folder);
        string tip = null;
        Func<string> shownTip = () => Program.ShownTexts().FirstOrDefault(t => t.StartsWith("Canvas/Intro/Info/Tip: "));
        Assert.True(RunUntil(() => (tip = shownTip()) != null, 5f), "no tip while loading");
        Assert.False(GameManager.Instance.HasGameLoaded);
        string[] tips = Enumerable.Range(1, 19).Select(n => "Canvas/Intro/Info/Tip: " + Language.Get("TIP_" + n)).ToArray();
        Assert.Contains(tip, tips);
        Assert.True(RunUntil(() => GameManager.Instance.HasGameLoaded, 10f));
        Assert.Null(shownTip());
        Settle(log);
    }

    [Fact]
    public void AfterAClaimTheRepeatableAchievementAimsAtItsNextMilestoneAndTheAdViewerAtTheSameAgain()
    {
        StringWriter log = CaptureLog();
        Boot(NewDataFolder(), true);
        SpaceTitanAchievement repeatable = AchievementManager.Instance.RepeatableAchievement;
        const string claim = "Canvas/AchievementPanel/List/RepeatableAchievement/ClaimButton";
        Assert.True(Program.Click("Canvas/MenuButton"));
        Assert.True(Program.Click("Canvas/Menu/AchievementsBtn"));
        Assert.False(Program.Click(claim));

        // Six technologies owned: past the first target (1) and the second (5), short of the third (10).
        TechnologyHandler.Instance.OnTechnologyUnlockEvent(6);
        double crystals = CurrencyManager.Instance.Crystals.Hidden;
        Assert.True(Program.Click(claim));
        Assert.Equal(crystals + 5d, (double)CurrencyManager.Instance.Crystals.Hidden);
        Assert.True(repeatable.completed, "the carried-over progress did not meet the next target at once");
        Assert.True(Program.Click(claim));
        Assert.Equal(crystals + 15d, (double)CurrencyManager.Instance.Crystals.Hidden);
        Assert.Equal(2, (int)repeatable.Level);
        Assert.False(Program.Click(claim));
        Assert.Contains("Canvas/AchievementPanel/List/RepeatableAchievement/Progress: 6/10", Program.ShownTexts());

        // The ad viewer's milestone comes round again from zero after each claim.
        SpaceTitanAchievement adViewer = AchievementManager.Instance.Achievements.Find(a => a.Type == AchievementType.LoyalAdViewer);
        for (int i = 1; i <= 2; i++)
        {
            PopUpWindow.AdShownSuccessEvent();
            Assert.True(Program.Click(ClaimButton), "ad " + i + " left nothing to claim");
            Assert.Equal(crystals + 15d + 5d * i, (double)CurrencyManager.Instance.Crystals.Hidden);
            Assert.Equal(0, (int)adViewer.Level);
            Assert.Equal(0d, (double)adViewer.Progress);
            Assert.False(Program.Click(ClaimButton));
        }

        // The crystals of these claims count for the crystal collector once they reach the counter.
        SpaceTitanAchievement gems = AchievementManager.Instance.Achievements.Find(a => a.Type == AchievementType.GemCollector);
        Assert.True(RunUntil(() => gems.completed, 3f), "collected crystals did not count: " + gems.Progress);
        Assert.True(Program.Click(ClaimButton));
        Assert.Equal(crystals + 30d, (double)CurrencyManager.Instance.Crystals.Hidden);

        // A milestone reached and not yet claimed is kept as such across a restart, not reached anew.
        TechnologyHandler.Instance.OnTechnologyUnlockEvent(10);
        GameAnalytics.RecordedEvents.Clear();
        Restart();
        Assert.True(AchievementManager.Instance.RepeatableAchievement.completed);
        Assert.False(Recorded("design:AchievementEvent:Completed:" + (int)AchievementType.TechnologyOwner), string.Join("\n", GameAnalytics.RecordedEvents));
        Settle(log);
    }
}
