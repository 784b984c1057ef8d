using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The common quests offered after the first research, and the assistant's quest panel, played from a
/// save past the tutorial.
/// </summary>
public class QuestTests
{
    const float FrameTime = 1f / 30f;
    const string Window = "Canvas/QuestWindow/Background/";
    const string Strip = "Canvas/Jeeves/Holder/QuestBox/Strips/QuestStrip(Clone)/";

    static QuestManager Quests
    {
        get { return QuestManager.Instance; }
    }

    /// <summary>
    /// A player past the tutorial just after the first research, with 1000 gold: a new game's save,
    /// edited further by the test, then the game started again from it.
    /// </summary>
    static void ResumePastTutorial(Action<GameData> edit)
    {
        string folder = StartTests.NewDataFolder();
        StartTests.Boot(folder, true);
        StartTests.Quit();

        GameData save = JsonUtility.FromJson<GameData>(ObscuredPrefs.GetString("Cookie"));
        save.ResearchSave.ResearchLevel = ObscuredInt.Encrypt(1);
        save.GameSave.Gold = ObscuredDouble.Encrypt(1000d);
        foreach (QuestSaveData quest in save.QuestSave.ScriptedQuests)
        {
            quest.State = QuestState.Removed;
            quest.Completed = true;
        }
        edit(save);
        ObscuredPrefs.SetString("Cookie", JsonUtility.ToJson(save));
        ObscuredPrefs.Save();
        Restart(folder);
    }

    static void Restart(string folder)
    {
        StartTests.Boot(folder, false);
        Assert.True(StartTests.RunUntil(() => GameManager.Instance.PlayerShipObject.HasSpawned, 5f));
    }

    /// <summary>The common quests unlocked, with the given one accepted and the given offers.</summary>
    static void CommonQuestsSaved(GameData save, int active, DateTime refresh, params int[] offers)
    {
        save.QuestSave.readyForCommonQuests = true;
        foreach (QuestSaveData quest in save.QuestSave.CommonQuests.Where(q => q.ID == active))
        {
            quest.State = QuestState.Active;
        }
        save.QuestSave.AssignmentList = offers.ToList();
        save.QuestSave.AssignmentListRefreshTime = ObscuredLong.Encrypt(refresh.ToBinary());
    }

    static string[] Offers()
    {
        return Program.ShownTexts().Where(t => t.StartsWith(Window + "Quests/") && t.Contains("/Objective: "))
            .Select(t => t.Substring(t.IndexOf(": ") + 2)).ToArray();
    }

    static bool Accept(string objective)
    {
        AvailableQuestStrip offer = Object.FindObjectsOfType<AvailableQuestStrip>()
            .FirstOrDefault(s => s.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Any(t => t.text == objective));
        return offer != null && offer.GetComponentsInChildren<Button>().First(b => b.name == "AcceptButton").Click();
    }

    /// <summary>Taps the middle of the screen, one tap every two frames.</summary>
    static void Tap(int times)
    {
        for (int i = 0; i < times; i++)
        {
            Program.Tap(new Vector3(540f, 960f, 0f));
        }
    }

    static bool Shows(string path, string text)
    {
        return Program.ShownTexts().Contains(path + ": " + text);
    }

    /// <summary>
    /// Lets the coins, crystals and delayed calls of the test finish, so that none outlives this game
    /// into the next test; then checks the log.
    /// </summary>
    static void Settle(StringWriter log)
    {
        EngineLoop.Run(3f, FrameTime);
        StartTests.AssertNoErrors(log);
    }

    [Fact]
    public void AfterTheFirstResearchThreeOffersComeAnAcceptedOneIsPlayedKeptAndPaysCrystals()
    {
        StringWriter log = StartTests.CaptureLog();
        ResumePastTutorial(save => { });
        Assert.False(Program.Click("Canvas/InGameScreen/NewQuestsButton"));
        // The draw of the offers.
        UnityEngine.Random.InitState(10);

        // The first distance gained after the research brings the offers.
        StartTests.TapUntil(() => Program.Click("Canvas/InGameScreen/NewQuestsButton"), "no new quests button");
        Assert.True(StartTests.RunUntil(() => Offers().Length == 3, 1f), "not three offers");
        Assert.Contains("Tap the screen 100 times", Offers());
        Assert.True(Accept("Tap the screen 100 times"));
        Assert.True(StartTests.RunUntil(() => Quests.currentSelectedQuest != null, 3f), "the quest was not taken");
        QuestBase quest = Quests.currentSelectedQuest;
        Assert.Equal(28, quest.ID);
        Assert.Equal(QuestState.Active, quest.CurrentState);
        Assert.Equal(2, Offers().Length);
        // The flash on the assistant as the quest reaches him goes out again.
        EngineLoop.Run(1f, FrameTime);
        Assert.False(Quests.jeeves.GetComponentsInChildren<ParticleSystem>(true).Single(f => f.name == "Flash").gameObject.activeSelf);
        Assert.True(Program.Click(Window + "CloseButton"));

        // Some taps, then the game is closed and started again: the quest and its progress stay.
        Tap(30);
        Assert.Equal(30d, quest.Amount);
        double amount = quest.Amount;
        string folder = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        EngineLoop.SendApplicationPause(true);
        EngineLoop.SendApplicationQuit();
        Restart(folder);
        Assert.True(StartTests.RunUntil(() => Quests.currentSelectedQuest != null, 2f), "the quest was lost");
        quest = Quests.currentSelectedQuest;
        Assert.Equal(28, quest.ID);
        Assert.Equal(amount, quest.Amount);
        Assert.True(Program.Click("Canvas/InGameScreen/NewQuestsButton"));
        Assert.True(StartTests.RunUntil(() => Offers().Length == 2, 1f), "the offers were lost");
        Assert.True(Program.Click(Window + "CloseButton"));

        Tap(70);
        Assert.Equal(QuestState.Completed, quest.CurrentState);
        Assert.True(StartTests.RunUntil(() => Shows(Strip + "Quest/ActionButton/Text", "<b>Claim</b>") && Program.Click(Strip + "Quest/ActionButton"), 3f), "no claim");
        Assert.True(StartTests.RunUntil(() => CurrencyManager.Instance.Crystals.Hidden == 5d, 5f), "no crystals");
        Assert.Equal(0, Quests.activeQuestCount);
        Assert.Null(Quests.currentSelectedQuest);
        Settle(log);
    }

    [Fact]
    public void OffersPastTheirTimeAreDrawnAfreshAndTheTimerCountsToTheNextEightHourMark()
    {
        StringWriter log = StartTests.CaptureLog();
        // Offers saved an hour past their refresh time; the draw is fixed.
        ResumePastTutorial(save =>
        {
            CommonQuestsSaved(save, 0, DateTime.Now.AddHours(-1d), 38, 43, 35);
            UnityEngine.Random.InitState(3);
        });
        Assert.True(Program.Click("Canvas/InGameScreen/NewQuestsButton"));
        Assert.True(StartTests.RunUntil(() => Offers().Length == 3, 1f), "not three offers");
        Assert.NotEqual(new[] { "Destroy 20 enemies", "Earn the gold of 20 enemies", "Travel 10 light years" }, Offers());

        DateTime next = Quests.refreshTime;
        Assert.Equal(next.Date.AddHours(next.Hour / 8 * 8), next);
        TimeSpan left = next - TimeManager.Instance.ServerTime;
        Assert.InRange(left, TimeSpan.Zero, TimeSpan.FromHours(8d));
        string timer = Program.ShownTexts().First(t => t.StartsWith(Window + "Timer: ")).Substring(Window.Length + 7);
        Assert.InRange(TimeSpan.Parse(timer), left - TimeSpan.FromSeconds(2d), left);
        Settle(log);
    }

    [Fact]
    public void TheAssistantTalksSwitchesTabsShowsTheShipUpgradeAndPaysTheClaim()
    {
        StringWriter log = StartTests.CaptureLog();
        // A tap quest taken; the ship levelling step of the tutorial still to come.
        ResumePastTutorial(save =>
        {
            // No research yet, but further than the cloud copy, so this save is the one taken.
            save.ResearchSave.ResearchLevel = ObscuredInt.Encrypt(0);
            save.EnemyShipSave.CurrentLevel = ObscuredInt.Encrypt(2);
            save.QuestSave.ScriptedQuests[7].State = QuestState.Locked;
            save.QuestSave.ScriptedQuests[7].Completed = false;
            CommonQuestsSaved(save, 27, DateTime.Now.AddHours(1d), 38, 43);
            save.QuestSave.CommonQuests[0].Amount = 20d;
        });
        QuestBase levelUp = Object.FindObjectOfType<SQ_LevelUpMainShip>();
        Assert.True(StartTests.RunUntil(() => Shows(Strip + "Message/Text", "Keep upgrading your ship."), 5f), "no message");
        Assert.True(Shows(Strip + "Message/NextButton/Text", "Next"));
        Assert.True(Program.Click(Strip + "Message/NextButton"));
        Assert.True(StartTests.RunUntil(() => Shows(Strip + "Quest/ActionButton/Text", "Show me"), 2f), "no show-me button");

        // The tabs switch between the two quests.
        QuestTab[] tabs = Object.FindObjectsOfType<QuestTab>().Where(t => t.gameObject.activeInHierarchy).ToArray();
        Assert.Equal(2, tabs.Length);
        Assert.True(tabs.First(t => t.questIndex == 27).GetComponentInChildren<Button>().Click());
        Assert.True(StartTests.RunUntil(() => Shows(Strip + "Quest/Objective", "Tap the screen 50 times"), 1f), "the tab did not switch");
        Assert.Equal(20d, Quests.currentSelectedQuest.Amount);
        Assert.Equal(27, Quests.currentQuestID);
        Assert.True(tabs.First(t => t.questIndex == 8).GetComponentInChildren<Button>().Click());
        Assert.True(StartTests.RunUntil(() => Shows(Strip + "Quest/ActionButton/Text", "Show me"), 1f), "the tab did not switch back");

        // Show me: the dock opens on the ship's upgrade button, with the arrow on it.
        Assert.True(Program.Click(Strip + "Quest/ActionButton"));
        Assert.True(StartTests.RunUntil(() => BottomPanel.IsOpen && GameObject.Find("QuestArrow") != null, 3f), "not taken to the ship");
        Assert.Equal(Tab.Ship, UIManager.Instance.bottomPanel.menuBtns.selectedTab);
        PlayerShip ship = GameManager.Instance.PlayerShipObject;
        for (int i = 0; i < 20 && ship.LevelData.CurrentLevel < 10; i++)
        {
            Assert.True(Program.Click("Canvas/BottomPanel/Lists/ShipList/Content/ShipStrip/UpgradeButtons/UpgradeBtn"));
            StartTests.RunUntil(() => false, 0.2f);
        }
        Assert.Equal(QuestState.Completed, levelUp.CurrentState);

        double gold = CurrencyManager.Instance.Gold.Hidden;
        Assert.True(StartTests.RunUntil(() => Shows(Strip + "Quest/ActionButton/Text", "<b>Claim</b>") && Program.Click(Strip + "Quest/ActionButton"), 2f), "no claim");
        Assert.True(StartTests.RunUntil(() => CurrencyManager.Instance.Gold.Hidden >= gold + levelUp.reward, 5f), "no gold");
        Assert.True(StartTests.RunUntil(() => Shows(Strip + "Message/NextButton/Text", "Dismiss") && Program.Click(Strip + "Message/NextButton"), 3f), "no dismiss");
        Assert.True(StartTests.RunUntil(() => levelUp.Completed && Quests.currentQuestID == 27, 2f), "the quest did not leave");
        Settle(log);
    }
}
