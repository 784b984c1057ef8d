/*
 * Plays the research (prestige) and technology flows through the UI, starting from a save moved to
 * the research distance. BootAtResearchDistance boots a fresh data folder and taps through the tap
 * tutorial, then quits. It rewrites the "Cookie" save in ObscuredPrefs with the ship and enemy
 * levels, gold, crystals and Data, and boots again on that folder. OpenResearchWindow opens the
 * research window through the dock and the ship list, and returns the payout parsed from its Total
 * text. The tests check that number against the Data counter after a research. RunUntil with a
 * predicate that is always false just advances the engine for the given seconds, so that panels
 * and delayed work can finish.
 */
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Research (the prestige reset) and technologies, played from a save that has reached the
/// research distance.
/// </summary>
public class ResearchTests
{
    const float FrameTime = 1f / 30f;

    [Fact]
    public void ResearchPaysDataRaisesTheLevelAndStartsOver()
    {
        StringWriter log = StartTests.CaptureLog();
        // No crystals and no Data, so the payout later seen on the Data counter comes from this
        // research alone.
        BootAtResearchDistance(0d, 0d);
        double gold = CurrencyManager.Instance.Gold.Hidden;
        Assert.True(gold > 0d);

        // The payout is read before the research, because the research resets the distance it is
        // computed from.
        int payout = OpenResearchWindow();
        Assert.True(payout >= 1);

        Assert.True(Program.Click("Canvas/ResearchWindow/ResearchBtn"));
        // The counter's Visual value counts up over time, so the test waits on it; the stored
        // Hidden value is then checked against the same payout.
        Assert.True(StartTests.RunUntil(() => CurrencyManager.Instance.Data.Visual == payout, 15f), "no Data credited");
        Assert.Equal(payout, (double)CurrencyManager.Instance.Data.Hidden);
        // A plain research takes the research level from 0 to 1 and sets both the enemy distance
        // and the player ship back to level 1.
        Assert.Equal(1, (int)ResearchHandler.Instance.ResearchLevel);
        Assert.Equal(1, (int)EnemyShipManager.Instance.LevelData.CurrentLevel);
        Assert.Equal(1, (int)GameManager.Instance.PlayerShipObject.LevelData.CurrentLevel);

        // The game goes on: the enemies come back and the ship's shots earn gold again.
        StartTests.TapUntil(() => CurrencyManager.Instance.Gold.Hidden > 0d, "no gold after the research");
        StartTests.AssertNoErrors(log);
    }

    [Fact]
    public void AdvancedResearchCostsCrystalsAndIsRefusedWithTooFew()
    {
        StringWriter log = StartTests.CaptureLog();
        // It starts with 600 crystals and is left with 100 after the advanced research, so that
        // research costs 500 here; the second attempt, with 100, must be refused.
        BootAtResearchDistance(600d, 0d);
        int distance = EnemyShipManager.Instance.LevelData.CurrentLevel;

        int payout = OpenResearchWindow();
        Assert.True(Program.Click("Canvas/ResearchWindow/AdvancedResearchBtn"));
        Assert.True(StartTests.RunUntil(() => CurrencyManager.Instance.Data.Visual == payout, 15f), "no Data credited");
        Assert.Equal(100d, (double)CurrencyManager.Instance.Crystals.Hidden);
        Assert.Equal(1, (int)ResearchHandler.Instance.ResearchLevel);
        // The advanced research keeps the progress.
        Assert.Equal(distance, (int)EnemyShipManager.Instance.LevelData.CurrentLevel);

        // Gives the first research's windows and counters a second to finish before the window is
        // opened again.
        StartTests.RunUntil(() => false, 1f);
        OpenResearchWindow();
        Assert.True(Program.Click("Canvas/ResearchWindow/AdvancedResearchBtn"));
        StartTests.RunUntil(() => false, 1f);
        // The refusal shows the no-crystals popup and leaves the level, the crystals and the Data
        // untouched.
        Assert.True(BaseScene.NoCrystalsPopup.gameObject.activeInHierarchy);
        Assert.Equal(1, (int)ResearchHandler.Instance.ResearchLevel);
        Assert.Equal(100d, (double)CurrencyManager.Instance.Crystals.Hidden);
        Assert.Equal((double)payout, (double)CurrencyManager.Instance.Data.Hidden);
        StartTests.AssertNoErrors(log);
    }

    [Fact]
    public void TechnologiesUnlockLevelUpRetireAndRaiseDamageGoldAndPayout()
    {
        StringWriter log = StartTests.CaptureLog();
        // 1000 Data pays for every unlock. 2 crystals fall one short of retiring a level 2
        // technology (3) but exactly pay for retiring a level 1 one.
        BootAtResearchDistance(2d, 1000d);
        Variables variables = GameManager.Instance.GameVariables;
        float damage = variables.AllDamageMultiplier;
        float gold = variables.AllGoldMultiplier * variables.GoldDropMultiplier;
        float payoutMultiplier = variables.CreditPayoutMultiplier;

        OpenDock();
        Assert.True(Program.Click("Canvas/BottomPanel/TechTab"));
        StartTests.RunUntil(() => false, 0.5f);
        const string unlock = "Canvas/BottomPanel/Lists/TechList/Content/Header/ResearchBtn";
        Assert.True(Program.Click(unlock));
        StartTests.RunUntil(() => false, 0.5f);
        Assert.Equal(1, TechnologyHandler.Instance.TotalTechnologiesResearched);
        // The first unlock costs 1 Data: 1000 becomes 999.
        Assert.Equal(999d, (double)CurrencyManager.Instance.Data.Hidden);
        Technology first = Unlocked().Single();
        Assert.Equal(1, (int)first.CurrentTechnologyLevel);
        // Which technology unlocks first, and so which bonus it gives, is not fixed, so any damage
        // gain passes.
        Assert.True(variables.AllDamageMultiplier > damage || variables.GetClassBonusDamage(ShipClass.Arcane) > 0f
            || variables.GetClassBonusDamage(ShipClass.Void) > 0f || variables.GetClassBonusDamage(ShipClass.Infernal) > 0f);

        // Level up from the row, then open its info.
        int cost = first.NextUpgradeCost;
        Assert.True(first.UIComponent.UpgradeButton.Click());
        Assert.Equal(2, (int)first.CurrentTechnologyLevel);
        Assert.Equal(999d - cost, (double)CurrencyManager.Instance.Data.Hidden);
        Assert.True(first.UIComponent.unlockedStrip.transform.Find("InfoBtn").GetComponent<Button>().Click());
        StartTests.RunUntil(() => false, 0.5f);
        Assert.True(BaseScene.TechnologyInfoWindow.gameObject.activeInHierarchy);
        Assert.Equal(Language.Get(first.Name), Text("Canvas/TechnologyInfoWindow/Name"));

        // Retiring a level 2 technology costs 3 crystals: refused with 2.
        Assert.True(Program.Click("Canvas/TechnologyInfoWindow/ExtractBtn"));
        StartTests.RunUntil(() => false, 0.5f);
        Assert.True(BaseScene.NoCrystalsPopup.gameObject.activeInHierarchy);
        Assert.Equal(2, (int)first.CurrentTechnologyLevel);
        Assert.True(Program.Click("Canvas/Popups/NoCrystals/CloseBtn"));
        Assert.True(Program.Click("Canvas/TechnologyInfoWindow/CloseBtn"));
        StartTests.RunUntil(() => false, 1f);

        // Unlock every other technology, so every set is complete.
        for (int i = 0; i < 17; i++)
        {
            // The same header button unlocks the next technology on each press: 1 + 17 gives the
            // 18 counted below.
            Assert.True(Program.Click(unlock), "unlock " + i);
            StartTests.RunUntil(() => false, 0.1f);
        }
        StartTests.RunUntil(() => false, 0.5f);
        Assert.Equal(18, TechnologyHandler.Instance.TotalTechnologiesResearched);
        Assert.True(variables.AllDamageMultiplier > damage);
        Assert.True(variables.AllGoldMultiplier * variables.GoldDropMultiplier > gold);
        float setBonus = GameManager.Instance.Config.GameConstants.CreditPayoutPerSetMultiplier;
        // Each of the six completed sets adds CreditPayoutPerSetMultiplier; the check allows float
        // rounding to 3 decimals.
        Assert.Equal(payoutMultiplier + 6 * setBonus, variables.CreditPayoutMultiplier, 3);

        // The payout counts every technology and the set bonus: 1 for the distance, 2 a technology.
        int basePoints = 1 + 18 * 2;
        // basePoints is 1 + 36 = 37. With a multiplier of 0.5, for example, the window shows 37 +
        // floor(18.5) = 55.
        Assert.Equal(basePoints + Mathf.FloorToInt(basePoints * variables.CreditPayoutMultiplier), OpenResearchWindow());
        Assert.True(Program.Click("Canvas/ResearchWindow/CloseBtn"));
        StartTests.RunUntil(() => false, 1f);

        // Retire a level 1 technology for 2 crystals: its set is no longer complete.
        Technology other = Unlocked().First(t => t != first && (int)t.CurrentTechnologyLevel == 1);
        double data = CurrencyManager.Instance.Data.Hidden;
        // The refund is worked out before the retirement, from the technology's RevokeGain and the
        // last unlock cost.
        int refund = (int)other.RevokeGain + TechnologyHandler.Instance.LastTechnologyUnlockCost;
        Assert.True(Program.Click("Canvas/BottomPanel/TechTab"));
        Assert.True(other.UIComponent.unlockedStrip.transform.Find("InfoBtn").GetComponent<Button>().Click());
        StartTests.RunUntil(() => false, 0.5f);
        // ExtractBtn is pressed twice. Afterwards the test expects the 2 crystals spent, the level
        // at 0 and the Data grown by the refund.
        Assert.True(Program.Click("Canvas/TechnologyInfoWindow/ExtractBtn"));
        Assert.True(Program.Click("Canvas/TechnologyInfoWindow/ExtractBtn"));
        StartTests.RunUntil(() => false, 2f);
        Assert.Equal(0, (int)other.CurrentTechnologyLevel);
        Assert.Equal(0d, (double)CurrencyManager.Instance.Crystals.Hidden);
        Assert.Equal(data + refund, (double)CurrencyManager.Instance.Data.Hidden);
        Assert.Equal(17, TechnologyHandler.Instance.TotalTechnologiesResearched);
        // Breaking one set leaves five complete sets.
        Assert.Equal(payoutMultiplier + 5 * setBonus, variables.CreditPayoutMultiplier, 3);
        StartTests.AssertNoErrors(log);
    }

    [Fact]
    public void ResearchPayoutGrowsWithTheDistance()
    {
        StartTests.Boot(StartTests.NewDataFolder(), true);
        // ((850 - 550) / 150)^1.9 = 3.73, floored; the base multiplier adds its floored share (at least 1).
        EnemyShipManager.Instance.LevelData.SetLevel(850);
        // This refreshes the research window's Distance and Total texts that WindowText reads
        // below.
        ResearchHandler.Instance.CalculateDataPoints();
        float multiplier = GameManager.Instance.GameVariables.CreditPayoutMultiplier;
        // The multiplier's share of the 3 distance points is floored, with at least 1 when the
        // multiplier is positive. For example, 0.2 gives floor(0.6) = 0, raised to 1, and 0 gives
        // 0.
        int bonus = Mathf.Max(multiplier > 0f ? 1 : 0, Mathf.FloorToInt(3 * multiplier));
        Assert.Equal("<sprite=2>3", WindowText("Distance"));
        Assert.Equal("<sprite=2>" + (3 + bonus), WindowText("Total"));
    }

    static System.Collections.Generic.IEnumerable<Technology> Unlocked()
    {
        // Technologies of every set with a level above zero. The query is lazy, so each
        // enumeration sees the current levels.
        return TechnologyHandler.Instance.Sets.SelectMany(s => s.Technologies).Where(t => (int)t.CurrentTechnologyLevel > 0);
    }

    /// <summary>Opens the research window from the Ship list; returns the Data payout it shows.</summary>
    static int OpenResearchWindow()
    {
        OpenDock();
        Assert.True(Program.Click("Canvas/BottomPanel/ShipTab"));
        StartTests.RunUntil(() => false, 0.5f);
        Assert.True(Program.Click("Canvas/BottomPanel/Lists/ShipList/Content/ResearchStrip/ResearchBtn"));
        StartTests.RunUntil(() => false, 0.5f);
        Assert.True(BaseScene.ResearchWindow.gameObject.activeInHierarchy);
        string total = Text("Canvas/ResearchWindow/Total");
        Assert.StartsWith("<sprite=2>", total);
        // "<sprite=2>42" gives 42; any other text after the prefix makes int.Parse throw.
        return int.Parse(total.Substring("<sprite=2>".Length));
    }

    /// <summary>
    /// A player who has played past the start, quit, and whose local save then stands at the
    /// research distance with the given crystals and Data.
    /// </summary>
    internal static void BootAtResearchDistance(double crystals, double data)
    {
        string folder = StartTests.NewDataFolder();
        StartTests.Boot(folder, true);
        QuestBase tapQuest = Object.FindObjectOfType<SQ_FTUE_Tap>();
        // Tapping goes on until the tap tutorial's quest is removed, so the saved player is past
        // the start.
        StartTests.TapUntil(() => tapQuest.CurrentState >= QuestState.Removed, "the tap tutorial did not end");
        StartTests.Quit();

        int level = GameManager.Instance.Config.GameConstants.MinimumResearchDistance;
        // The save is GameData as JSON under the "Cookie" key; its number fields hold values
        // encrypted through the ObscuredInt and ObscuredDouble Encrypt calls.
        GameData save = JsonUtility.FromJson<GameData>(ObscuredPrefs.GetString("Cookie"));
        save.PlayerShipSave.PlayerShipLevel = ObscuredInt.Encrypt(level);
        save.EnemyShipSave.CurrentLevel = ObscuredInt.Encrypt(level);
        save.GameSave.Gold = ObscuredDouble.Encrypt(1000d);
        save.GameSave.Crystals = ObscuredDouble.Encrypt(crystals);
        // Data is kept in the save's Credits field.
        save.GameSave.Credits = ObscuredDouble.Encrypt(data);
        ObscuredPrefs.SetString("Cookie", JsonUtility.ToJson(save));
        // Saves the changed prefs before the next Boot reads them.
        ObscuredPrefs.Save();

        // Boots the same folder with false, as a restart does, so the edited save is loaded.
        StartTests.Boot(folder, false);
        Assert.True(StartTests.RunUntil(() => GameManager.Instance.PlayerShipObject.HasSpawned, 5f));
        Assert.Equal(level, (int)GameManager.Instance.PlayerShipObject.LevelData.CurrentLevel);
    }

    internal static void OpenDock()
    {
        // The dock button is pressed only when the panel is closed, so calling this again does not
        // close it.
        if (!BottomPanel.IsOpen)
        {
            Assert.True(Program.Click("Canvas/BottomPanel/DockButton"));
            StartTests.RunUntil(() => false, 1f);
        }
    }

    static string WindowText(string name)
    {
        // Looks under the research window's own transform, while Text below searches the scene by
        // full path and so finds active objects only.
        return BaseScene.ResearchWindow.transform.Find(name).GetComponent<TMPro.TMP_Text>().text;
    }

    static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<TMPro.TMP_Text>().text;
    }
}
