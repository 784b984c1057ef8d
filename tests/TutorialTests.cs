using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static StartTests;

/// <summary>
/// The tutorial chain (the scripted quests), played through the Base scene as the host plays it: Jeeves's
/// message box, its Next/Dismiss and Claim buttons, and the highlighted copies of the real buttons on the
/// tutorial overlay.
/// </summary>
public class TutorialTests
{
    const string Strip = "Canvas/Jeeves/Holder/QuestBox/Strips/QuestStrip(Clone)/";
    const string Next = Strip + "Message/NextButton";
    const string Claim = Strip + "Quest/ActionButton";
    const string Overlay = "Canvas/TutorialOverlay/";

    /// <summary>The steps' states and the texts in Jeeves's box, for a failure's message.</summary>
    static string States()
    {
        return string.Join(", ", QuestManager.Instance.GetComponents<QuestBase>().Where(q => q.ID <= 17).Select(q => q.ID + ":" + q.CurrentState + (q.Completed ? "+" : "")))
            + (GameManager.Instance.IsPaused ? " paused | " : " | ") + string.Join(" | ", Program.ShownTexts().Where(t => t.Contains("Jeeves")));
    }

    static QuestBase Quest(int id)
    {
        return QuestManager.Instance.GetComponents<QuestBase>().First(q => q.ID == id);
    }

    /// <summary>Jeeves's box shows the text of the key in full (an objective up to its target number).</summary>
    static bool Shows(string key)
    {
        string text = Language.Get(key);
        string head = text.Split("<TARGET>")[0];
        return Program.ShownTexts().Any(t => t.StartsWith(Strip) && (t.EndsWith(": " + text) || text != head && t.Contains(": " + head)));
    }

    /// <summary>Waits for the step's message (typed letter by letter) and presses its button.</summary>
    static void Press(string key)
    {
        Assert.True(RunUntil(() => Shows(key), 5f), "no message " + key + ": " + States());
        Assert.True(Program.Click(Next), "no button under " + key);
    }

    /// <summary>Presses the step's button once it has turned into the Claim button.</summary>
    static bool ClaimLit()
    {
        return Program.ShownTexts().Contains(Claim + "/Text: <b>" + Language.Get("QUESTS_NEW_CLAIM") + "</b>") && Program.Click(Claim);
    }

    /// <summary>
    /// Follows the highlighted copies on the tutorial overlay (the dock button, a tab, ...) as a player follows
    /// the pointer, until the copy of the named button is there; presses that one.
    /// </summary>
    static void PressCopy(string name)
    {
        Assert.True(RunUntil(() =>
        {
            string[] copies = Object.FindObjectsOfType<UnityEngine.UI.Button>().Select(b => Program.PathOf(b.transform))
                .Where(p => p.StartsWith(Overlay)).ToArray();
            return Program.Click(Overlay + name + "(Clone)") || copies.Length > 0 && Program.Click(copies[0]) && false;
        }, 8f), "no highlighted " + name + " " + States());
    }

    /// <summary>Taps four times a second for up to a minute (a few enemies' worth at the ship's first levels).</summary>
    static void TapLongUntil(Func<bool> condition, string failure)
    {
        bool done = condition();
        for (int i = 0; i < 240 && !done; i++)
        {
            Program.Tap(new Vector3(540f, 960f, 0f));
            done = RunUntil(condition, 0.25f);
        }
        Assert.True(done, failure + " " + States());
    }

    /// <summary>
    /// The log lines of this test must hold no error but the two the game's own code logs on the way: a
    /// message typed while Jeeves's box is still closed (it is typed again once the box opens), and a
    /// skipped step taken out of a slot it never had.
    /// </summary>
    static void AssertOnlyKnownErrors(StringWriter log)
    {
        StringWriter rest = new StringWriter();
        foreach (string line in log.ToString().Split('\n').Where(l => !l.Contains("container is inactive") && !l.Contains("quest to slot when none")))
        {
            rest.WriteLine(line);
        }
        AssertNoErrors(rest);
    }

    /// <summary>
    /// A player past the first enemy whose save has the scripted steps "done" finished and the others not
    /// begun (the values of prepare set as well), started again.
    /// </summary>
    static StringWriter ResumeWith(Func<int, bool> done, Action prepare)
    {
        StringWriter log = CaptureLog();
        string folder = NewDataFolder();
        Boot(folder, true);
        TapUntil(() => EnemyShipManager.Instance.EnemyShipObject.HasSpawned, "no enemy came");
        prepare();
        FieldInfo state = typeof(QuestBase).GetField("_currentState", BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (QuestBase quest in QuestManager.Instance.GetComponents<QuestBase>().Where(q => q.ID <= 17))
        {
            state.SetValue(quest, done(quest.ID) ? QuestState.Removed : QuestState.Locked);
        }
        Restart(folder);
        return log;
    }

    [Fact]
    public void TheFirstStepsPlayByTapsAndClicksAndDoNotComeBackAfterARestart()
    {
        StringWriter log = CaptureLog();
        string folder = NewDataFolder();
        Boot(folder, true);

        // Tap ten times; the tap ring shows meanwhile.
        Assert.True(RunUntil(() => Shows("QUEST_TAP_OBJ"), 10f), "no tap step");
        Assert.True(Object.FindObjectsOfType<Transform>().Any(t => t.name == "TapRing" && t.gameObject.activeInHierarchy), "no tap ring");
        TapUntil(() => Shows("QUEST_TAP_DONE"), "the tap step did not end");
        Press("QUEST_TAP_DONE");

        // Destroy five enemies, then claim the gold.
        Press("QUEST_KILLENEMIES_INTRO");
        Assert.True(Shows("QUEST_KILLENEMIES_OBJ"));
        double gold = CurrencyManager.Instance.Gold.Hidden;
        TapLongUntil(() => Program.Click(Claim), "the claim button did not light up");
        Assert.True(RunUntil(() => CurrencyManager.Instance.Gold.Hidden >= gold + Quest(2).reward + 5, 5f), "no reward");
        Press("QUEST_KILLENEMIES_DONE");

        // Level up the ship through the highlighted dock button and upgrade button.
        Press("QUEST_LEVELUPSHIP_INTRO");
        PressCopy("DockButton");
        PressCopy("UpgradeBtn");
        Assert.Equal(2, (int)GameManager.Instance.PlayerShipObject.LevelData.CurrentLevel);
        Press("QUEST_LEVELUPSHIP_DONE");

        // The boss: the game is paused for the message, the fight starts with its button.
        Press("QUEST_KILLBOSS_INTRO");
        Assert.False(GameManager.Instance.IsPaused);
        TapLongUntil(() => Program.Click(Claim), "the boss was not beaten");
        Press("QUEST_KILLBOSS_DONE");
        Assert.True(RunUntil(() => Shows("QUEST_LEVELUPMAINSHIP_INTRO"), 5f), "the ship level step did not follow");
        Assert.All(new[] { 1, 2, 3, 4 }, id => Assert.True(Quest(id).Completed));

        // Restarted, the finished steps stay finished and none of their messages comes back.
        Restart(folder);
        Assert.True(RunUntil(() => QuestManager.Instance.currentQuestID == 8, 5f), "the ship level step did not come back");
        Program.Click("Canvas/Jeeves/Holder/Portrait");
        Assert.True(RunUntil(() => Shows("QUEST_LEVELUPMAINSHIP_OBJ"), 5f));
        Assert.All(new[] { 1, 2, 3, 4 }, id => Assert.True(Quest(id).Completed && Quest(id).UIComponent == null));
        Assert.False(Shows("QUEST_TAP_OBJ") || Shows("QUEST_KILLBOSS_OBJ"));
        AssertOnlyKnownErrors(log);
    }

    [Fact]
    public void TheModuleAndFleetStepsPlayThroughTheHighlightedButtons()
    {
        // A save past the boss, the ship at level 9, gold enough for the fleet.
        StringWriter log = ResumeWith(id => id <= 4 || id == 6, () =>
        {
            GameManager.Instance.PlayerShipObject.Upgrade(8);
            CurrencyManager.Instance.Gold.SetHidden(1e6);
            CurrencyManager.Instance.Gold.Sync();
        });
        PlayerShip ship = GameManager.Instance.PlayerShipObject;
        const string shipButton = "Canvas/BottomPanel/Lists/ShipList/Content/ShipStrip/UpgradeButtons/UpgradeBtn";
        const string fleetButton = "Canvas/BottomPanel/Lists/FleetList/Content/FleetStrip(Clone)/Buttons/UpgradeBtn";

        // Ship level 10: its Show-me button opens the dock, the ship's button does the rest.
        Press("QUEST_LEVELUPMAINSHIP_INTRO");
        Assert.True(Program.Click(Claim));
        Assert.True(RunUntil(() => Program.Click(shipButton), 3f));
        Assert.True(RunUntil(ClaimLit, 3f), "no claim at ship level 10");
        Press("QUEST_LEVELUPMAINSHIP_DONE");

        // The module, at ship level 10 while the game is paused: the ship's highlighted button shows the
        // module buttons, highlighted in turn. Nothing is highlighted before its message's button, so the
        // module cannot be installed while the step's intro is up.
        Assert.True(RunUntil(() => Shows("QUEST_MODULE_INTRO"), 5f), States());
        EngineLoop.Run(1f, 1f / 30f);
        Assert.DoesNotContain(Object.FindObjectsOfType<UnityEngine.UI.Button>(), b => Program.PathOf(b.transform).StartsWith(Overlay));
        Press("QUEST_MODULE_INTRO");
        PressCopy("LeftModuleBtn");
        Assert.Equal(1, (int)ship.ModuleHandlerObject.ActivatedModules);
        Press("QUEST_MODULE_DONE");

        // Holding 1000 gold already, the harvest step is skipped; the Quadrupo is next. (Its highlighted copy,
        // made within the module step's end, is cleared by that end: the Show-me button leads the way.)
        Press("QUEST_UNLOCKQUADRUPO_INTRO");
        Assert.True(RunUntil(() => Program.Click(Claim), 2f));
        Assert.True(RunUntil(() => Program.Click(fleetButton + "#1"), 2f), "the fleet list did not open");
        Assert.Equal(1, (int)FleetManager.Instance.Ships[0].LevelData.CurrentLevel);
        Press("QUEST_UNLOCKQUADRUPO_DONE");

        // The Mirage and the Quadrupo's levels come together, in two tabs; the first tab's message is cut
        // short when the second step arrives, its Next button still leads on.
        Assert.True(RunUntil(() => Quest(11).CurrentState == QuestState.Active, 2f));
        EngineLoop.Run(0.5f, 1f / 30f);
        Assert.True(Program.Click(Next));
        Press("QUEST_LEVELQUADRUPO_INTRO");
        Assert.True(RunUntil(() => Shows("QUEST_LEVELQUADRUPO_OBJ"), 2f), States());
        Assert.True(Program.Click("Canvas/Jeeves/Holder/QuestBox/Tabs/QuestTab(Clone)/Button#1"));
        Assert.True(RunUntil(() => Shows("QUEST_UNLOCKMIRAGE_OBJ"), 2f), States());
        Assert.True(Program.Click("Canvas/Jeeves/Holder/QuestBox/Tabs/QuestTab(Clone)/Button#2"));
        for (int i = 1; i < 10; i++)
        {
            Assert.True(RunUntil(() => Program.Click(fleetButton + "#1"), 2f), "no Quadrupo upgrade");
        }
        Assert.True(RunUntil(ClaimLit, 3f), "no claim at Quadrupo level 10");
        Press("QUEST_LEVELQUADRUPO_DONE");
        Press("QUEST_UPGRADEQUADRUPO_INTRO");
        Assert.True(RunUntil(() => Program.Click(fleetButton + "#1"), 2f), "no perk upgrade");
        Press("QUEST_UPGRADEQUADRUPO_DONE");
        Assert.True(Program.Click(fleetButton + "#2"));
        Press("QUEST_UNLOCKMIRAGE_DONE");

        // Ship level 25: its message is cut short as it comes with the Mirage's end, its Next button leads
        // on; then its Show-me button, and the ship's button until the claim.
        Assert.True(RunUntil(() => Quest(13).CurrentState == QuestState.Active && Program.Click(Next), 3f), States());
        Assert.True(RunUntil(() => Program.Click(Claim), 2f));
        Assert.True(RunUntil(() => ClaimLit() || Program.Click(shipButton) && false, 10f), "no claim at ship level 25 " + States());
        Press("QUEST_LEVELUPMAINSHIP2_DONE");
        Assert.All(new[] { 5, 7, 8, 9, 10, 11, 12, 13 }, id => Assert.True(RunUntil(() => Quest(id).Completed, 1f), "step " + id + " " + States()));
        EngineLoop.Run(2f, 1f / 30f);

        // The laser step waits for ship level 50, the game running on meanwhile.
        Assert.True(Quest(14).CurrentState == QuestState.Listening && !GameManager.Instance.IsPaused, States());
        ship.Upgrade(25);
        Press("QUEST_UNLOCKLASER_INTRO");
        AssertOnlyKnownErrors(log);
    }

    [Fact]
    public void TheCinematicBossAtDistance20IsBuffedFleesAndHandsBackTheGame()
    {
        // A save with every other step done, at distance 19.
        StringWriter log = ResumeWith(id => id != 6, () => EnemyShipManager.Instance.LevelData.CurrentLevel = 19);
        EnemyShipManager enemies = EnemyShipManager.Instance;
        Assert.True(RunUntil(() => enemies.EnemyShipObject.HasSpawned, 5f));
        enemies.HealthData.CurrentHealth = 1d;
        TapUntil(() => enemies.LevelData.CurrentLevel == 20, "distance 20 not reached");

        // The in-game screen leaves, the boss comes with a hundredfold health, Jeeves warns.
        Press("QUEST_CINEMATIC_INTRO");
        Assert.True(enemies.HealthData.MaximumHealth > 1000d, "the boss was not buffed: " + enemies.HealthData.MaximumHealth);
        Assert.False(GameManager.Instance.IsPaused);
        // It escapes when its timer runs low, however hard it is hit.
        Assert.True(RunUntil(() => Shows("QUEST_CINEMATIC_DONE"), 40f), "the boss did not flee " + States());
        Press("QUEST_CINEMATIC_DONE");
        Assert.True(RunUntil(() => Quest(6).Completed && !GameManager.Instance.IsPaused && UIManager.Instance.bottomPanel.isOnScreen, 5f), "the game did not come back " + States());
        EngineLoop.Run(2f, 1f / 30f);
        AssertOnlyKnownErrors(log);
    }

    [Fact]
    public void AShipLevelStepFinishedWhileJeevesIsAwayStillBringsHimBackWithItsClaim()
    {
        // A new player on the ship level step, the ship at level 9, reaching the cinematic boss.
        StringWriter log = ResumeWith(id => id <= 4, () =>
        {
            GameManager.Instance.PlayerShipObject.Upgrade(8);
            CurrencyManager.Instance.Gold.SetHidden(1e6);
            CurrencyManager.Instance.Gold.Sync();
            EnemyShipManager.Instance.LevelData.CurrentLevel = 19;
        });
        EnemyShipManager enemies = EnemyShipManager.Instance;
        Press("QUEST_LEVELUPMAINSHIP_INTRO");
        Assert.True(RunUntil(() => enemies.EnemyShipObject.HasSpawned, 5f));
        enemies.HealthData.CurrentHealth = 1d;
        TapUntil(() => enemies.LevelData.CurrentLevel == 20, "distance 20 not reached");
        Press("QUEST_CINEMATIC_INTRO");
        Assert.True(RunUntil(() => Shows("QUEST_CINEMATIC_DONE"), 40f), "the boss did not flee " + States());
        Press("QUEST_CINEMATIC_DONE");
        Assert.True(RunUntil(() => UIManager.Instance.bottomPanel.isOnScreen && enemies.EnemyShipObject.HasSpawned, 5f));

        // The sector's last enemy falls; as the warp takes the screen, the player presses Show me on
        // Jeeves's way out (his box, open since the boss, goes with him): the dock comes back over the
        // warp and the ship reaches level 10 there, Jeeves away.
        enemies.LevelData.CurrentLevel = 50;
        enemies.HealthData.CurrentHealth = 1d;
        TapUntil(() => GameManager.Instance.IsPaused, "no warp");
        Assert.True(RunUntil(() => Program.Click(Claim), 1f), "no Show me in the warp " + States());
        Assert.True(RunUntil(() => Program.Click("Canvas/BottomPanel/Lists/ShipList/Content/ShipStrip/UpgradeButtons/UpgradeBtn"), 2f));
        Assert.Equal(QuestState.Completed, Quest(8).CurrentState);

        // Jeeves comes back with the claim.
        Assert.True(RunUntil(ClaimLit, 10f), "no claim " + States());
        Press("QUEST_LEVELUPMAINSHIP_DONE");
        AssertOnlyKnownErrors(log);
    }

    [Fact]
    public void TheLaserResearchAndGoldShipmentStepsPlayThroughTheHighlightedButtons()
    {
        // A save past the fleet steps, the ship at level 49 with its first module: the laser step comes at 50.
        StringWriter log = ResumeWith(id => id <= 13, () =>
        {
            PlayerShip playerShip = GameManager.Instance.PlayerShipObject;
            playerShip.Upgrade(24);
            playerShip.ActivateModuleSet(0);
            playerShip.Upgrade(24);
            EnemyShipManager.Instance.LevelData.CurrentLevel = 120;
            CurrencyManager.Instance.Gold.SetHidden(1e6);
            CurrencyManager.Instance.Gold.Sync();
        });
        PlayerShip ship = GameManager.Instance.PlayerShipObject;
        AbilityBase laser = AbilityManager.Instance.LaserAbility;
        Assert.True(Program.Click("Canvas/BottomPanel/DockButton"));
        Assert.True(RunUntil(() => Program.Click("Canvas/BottomPanel/Lists/ShipList/Content/ShipStrip/UpgradeButtons/UpgradeBtn"), 3f));
        Assert.Equal(50, (int)ship.LevelData.CurrentLevel);

        Press("QUEST_UNLOCKLASER_INTRO");
        PressCopy("UpgradeBtn");
        Assert.True(laser.IsUnlocked);
        Press("QUEST_UNLOCKLASER_DONE");

        Press("QUEST_USELASER_INTRO");
        PressCopy("Laser");
        Assert.True(RunUntil(() => laser.CurrentAbilityState != AbilityState.Available, 1f), "the laser did not fire");
        Press("QUEST_USELASER_DONE");

        // Research opens at ship level 100 (a while after the last step, Jeeves has left).
        EngineLoop.Run(1f, 1f / 30f);
        ship.Upgrade(50);
        Press("QUEST_PERFORMRESEARCH_INTRO");
        PressCopy("ResearchBtn");
        double data = CurrencyManager.Instance.Data.Hidden;
        Assert.True(RunUntil(() => Program.Click(Claim), 3f), "the research step gave no claim");
        Assert.True(RunUntil(() => CurrencyManager.Instance.Data.Hidden > data, 5f), "no credits paid");
        Press("QUEST_PERFORMRESEARCH_DONE");
        Assert.True(Program.Click("Canvas/ResearchWindow/CloseBtn"));

        // The free gold shipment comes at distance 500: the enemy of distance 499 is down to its last hit.
        Assert.True(RunUntil(() => EnemyShipManager.Instance.EnemyShipObject.HasSpawned, 5f), "no enemy after the research window " + States());
        EnemyShipManager.Instance.LevelData.CurrentLevel = 499;
        EnemyShipManager.Instance.HealthData.CurrentHealth = 1d;
        TapUntil(() => Quest(17).CurrentState == QuestState.Active, "no gold shipment step at distance 500 " + States());
        double gold = CurrencyManager.Instance.Gold.Hidden;
        // The sector's warp closed Jeeves's box: the player opens it.
        EngineLoop.Run(3f, 1f / 30f);
        if (!Shows("QUEST_GOLDSHIPMENT_INTRO"))
        {
            Assert.True(Program.Click("Canvas/Jeeves/Holder/Portrait"));
        }
        Press("QUEST_GOLDSHIPMENT_INTRO");
        PressCopy("BuyBtn");
        Assert.True(RunUntil(() => CurrencyManager.Instance.Gold.Hidden > gold, 5f), "the shipment paid no gold");
        Press("QUEST_GOLDSHIPMENT_DONE");
        Assert.True(RunUntil(() => Quest(17).Completed, 3f));

        // Ability-use, ability-unlock and perk quests set up without their ability or ship (no custom data) start and end.
        foreach (QuestBase bare in new QuestBase[] { QuestManager.Instance.gameObject.AddComponent<Q_ActivateAbility>(),
            QuestManager.Instance.gameObject.AddComponent<Q_UnlockAbility>(), QuestManager.Instance.gameObject.AddComponent<Q_UpgradeFleetShip>() })
        {
            bare.SetParams(QuestManager.Instance.config.commonQuests[0]);
            bare.CurrentState = QuestState.Active;
            bare.CurrentState = QuestState.Removed;
            Object.Destroy(bare);
        }
        EngineLoop.Run(2f, 1f / 30f);
        AssertOnlyKnownErrors(log);
    }
}
