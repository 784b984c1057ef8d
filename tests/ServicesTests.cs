using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The service jobs played from the settings window: local notifications around a pause, the Facebook
/// connect and disconnect, and the feedback mail.
/// </summary>
public class ServicesTests
{
    const float FrameTime = 1f / 30f;
    const string Settings = "Canvas/Settings/";

    static string OpenSettings()
    {
        Assert.True(StartTests.RunUntil(() => GameManager.Instance.PlayerShipObject.HasSpawned, 5f));
        Assert.True(Program.Click("Canvas/MenuButton"));
        Assert.True(Program.Click("Canvas/Menu/SettingsBtn"));
        EngineLoop.Step(FrameTime);
        return System.Environment.GetEnvironmentVariable("GAME_DATA_DIR");
    }

    static string[] Scheduled()
    {
        return UTNotifications.Manager.Instance.ScheduledNotifications.Select(n => n.title).OrderBy(t => t).ToArray();
    }

    /// <summary>
    /// A prepared save: one fleet ship unlocked, past the daily boss's distance, today's boss defeated.
    /// </summary>
    static StringWriter ResumeWithFleetShipAndDefeatedDailyBoss()
    {
        StringWriter log = StartTests.CaptureLog();
        string folder = StartTests.NewDataFolder();
        StartTests.Boot(folder, true);
        Assert.True(StartTests.RunUntil(() => GameManager.Instance.PlayerShipObject.HasSpawned, 5f));
        FleetManager.Instance.Ships[0].UpgradeShip(1);
        EnemyShipManager.Instance.LevelData.CurrentLevel = GameManager.Instance.Config.GameConstants.DailyBeastMinimumDistanceRequirement + 1;
        SceneKit.Set(EnemyShipManager.Instance, "LastDailyBossTime", TimeManager.Instance.ServerTime.Date);
        StartTests.Restart(folder);
        return log;
    }

    [Fact]
    public void LeavingTheGameSchedulesTheDailyBossAndNextFleetShipNotificationsAndComingBackCancelsThem()
    {
        StringWriter log = ResumeWithFleetShipAndDefeatedDailyBoss();
        string folder = OpenSettings();
        Assert.True(Program.Click(Settings + "NotifBtn"));
        Assert.True(Program.Click(Settings + "BossNotifBtn"));
        EngineLoop.Run(0.5f, FrameTime);
        Assert.DoesNotContain(Language.Get("NOTIF_FLEETSHIP_HEADER"), Scheduled());

        EngineLoop.SendApplicationPause(true);
        Assert.Equal(new[] { Language.Get("NOTIF_FLEETSHIP_HEADER"), Language.Get("NOTIF_DAILYBOSS_HEADER") }.OrderBy(t => t), Scheduled());
        // The fleet ship's comes when idle gold has paid the rest of its price, a minute later.
        double idleGold = EnemyShipManager.Instance.GetEnemyShipGoldValue()
            * GameManager.Instance.GameVariables.GetIdleGoldMultiplierWithDistanceModifier(EnemyShipManager.Instance.LevelData.CurrentLevel);
        double seconds = (int)((FleetManager.Instance.GetGoldRequiredToUnlockNextShip() - CurrencyManager.Instance.Gold.Visual) / idleGold) + 60;
        UTNotifications.LocalNotification fleet = UTNotifications.Manager.Instance.ScheduledNotifications.Single(n => n.id == (int)CustomNotificationTypes.NextFleetShipUnlock);
        Assert.InRange((fleet.triggerAtUtc - System.DateTime.UtcNow).TotalSeconds, seconds - 5, seconds);
        Assert.Contains(Language.Get("NOTIF_FLEETSHIP_BODY"), File.ReadAllText(Path.Combine(folder, "notifications.json")));

        EngineLoop.SendApplicationPause(false);
        Assert.Empty(Scheduled());
        StartTests.AssertNoErrors(log);
    }

    [Fact]
    public void ThePopupsYesTurnsItsNotificationOnAndNoKeepsItOff()
    {
        StringWriter log = ResumeWithFleetShipAndDefeatedDailyBoss();
        // As after the first idle gold collected, and after a daily boss reward.
        PopUpManager.Instance.ShowFleetNotifPopup();
        Assert.True(Program.Click("Canvas/Popups/FleetNotifPopup/YesBtn"));
        PopUpManager.Instance.ShowBossNotifPopup();
        Assert.True(Program.Click("Canvas/Popups/BossNotifPopup/YesBtn"));
        EngineLoop.Run(0.5f, FrameTime);
        EngineLoop.SendApplicationPause(true);
        Assert.Equal(2, Scheduled().Length);
        EngineLoop.SendApplicationPause(false);

        // A later daily boss reward: no this time.
        PopUpManager.Instance.ShowBossNotifPopup();
        Assert.True(Program.Click("Canvas/Popups/BossNotifPopup/NoBtn"));
        EngineLoop.Run(0.5f, FrameTime);
        EngineLoop.SendApplicationPause(true);
        Assert.Equal(new[] { Language.Get("NOTIF_FLEETSHIP_HEADER") }, Scheduled());
        EngineLoop.SendApplicationPause(false);
        StartTests.AssertNoErrors(log);
    }

    [Fact]
    public void FacebookConnectLinksTheServerAccountKeptOnRestartAndDisconnectAsksForARestart()
    {
        StringWriter log = StartTests.CaptureLog();
        StartTests.Boot(StartTests.NewDataFolder(), true);
        string folder = OpenSettings();
        Assert.Contains(Settings + "FbBtn/Label: " + Language.Get("SETTINGS_CONNECT"), Program.ShownTexts());
        string playerId = LoginHandler.Instance.PlayFabID;

        Assert.True(Program.Click(Settings + "FbBtn"));
        Assert.True(StartTests.RunUntil(() => PlayFab.LocalServer.GetPlayer().CustomIds.Count == 0, 2f), "the device id was not unlinked");
        Assert.Equal(Facebook.Unity.FB.TestUserId, PlayFab.LocalServer.GetPlayer().FacebookId);
        Assert.Contains(Settings + "FbBtn/Label: " + Language.Get("SETTINGS_DISCONNECT"), Program.ShownTexts());

        // The next start signs in through Facebook into the same account.
        StartTests.Restart(folder);
        Assert.Equal(playerId, (string)LoginHandler.Instance.PlayFabID);
        // The account's progress reaches the server with the save of the player's leaving.
        EnemyShipManager.Instance.LevelData.CurrentLevel = 7;
        EngineLoop.SendApplicationPause(true);
        EngineLoop.Run(3f, FrameTime);
        EngineLoop.SendApplicationPause(false);
        OpenSettings();
        Assert.Contains(Settings + "FbBtn/Label: " + Language.Get("SETTINGS_DISCONNECT"), Program.ShownTexts());

        Assert.True(Program.Click(Settings + "FbBtn"));
        Assert.False(LoginHandler.Instance.isLoggedInToFacebook);
        string restartPopup = "Canvas/Popups/ForceQuitPopup/Message: " + Language.Get("POPUP_FORCEQUIT_MSG");
        Assert.True(StartTests.RunUntil(() => Program.ShownTexts().Contains(restartPopup), 2f), "no restart popup");
        EngineLoop.Run(1f, FrameTime);

        // A second device's new account connects to the Facebook id that account holds: the game signs in
        // to it and asks for a restart, and the quit saves nothing of the second device over its progress.
        string second = StartTests.NewDataFolder();
        Directory.CreateDirectory(second);
        File.Copy(Path.Combine(folder, "server.json"), Path.Combine(second, "server.json"));
        StartTests.Boot(second, true);
        Assert.NotEqual(playerId, (string)LoginHandler.Instance.PlayFabID);
        OpenSettings();
        Assert.True(Program.Click(Settings + "FbBtn"));
        Assert.True(StartTests.RunUntil(() => Program.ShownTexts().Contains(restartPopup), 2f), "no restart popup on the second device");
        StartTests.Quit();
        // The local save went with the account change: the language is asked again.
        StartTests.Boot(second, true);
        Assert.Equal(playerId, (string)LoginHandler.Instance.PlayFabID);
        Assert.Equal(7, (int)EnemyShipManager.Instance.LevelData.CurrentLevel);
        // The game itself logs its successful Facebook login as an error (src/LoginHandler.cs:252).
        StartTests.AssertNoErrors(new StringWriter(new System.Text.StringBuilder(log.ToString().Replace("ERROR: FB Login successful", ""))));
    }

    [Fact]
    public void TypedFeedbackIsMailedAndThePlayerThanked()
    {
        StringWriter log = StartTests.CaptureLog();
        StartTests.Boot(StartTests.NewDataFolder(), true);
        string folder = OpenSettings();
        Assert.True(Program.Click(Settings + "FeedbackBtn"));
        BaseScene.FeedbackPopup.GetComponentInChildren<TMP_InputField>().text = "More bosses, please!";
        Assert.True(Program.Click("Canvas/Popups/FeedbackPopup/SendBtn"));

        Assert.Contains("Canvas/Popups/FeedbackPopup/Status: " + Language.Get("FEEDBACK_SENT"), Program.ShownTexts());
        string mail = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "mail")).Single());
        Assert.Contains("More bosses, please!", mail);
        Assert.Contains("Subject: Feedback " + LoginHandler.Instance.PlayFabID, mail);
        StartTests.AssertNoErrors(log);
    }
}
