using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static StartTests;

/// <summary>
/// The combat and gold jobs, played through the Base scene as the host plays them.
/// </summary>
public class CombatTests
{
    const string TutorialNext = "Canvas/Jeeves/Holder/QuestBox/Strips/QuestStrip(Clone)/Message/NextButton";

    static EnemyShipManager Enemies
    {
        get { return EnemyShipManager.Instance; }
    }

    /// <summary>Boots a new player and taps until the first enemy stands.</summary>
    static StringWriter BootToFirstEnemy()
    {
        StringWriter log = CaptureLog();
        Boot(NewDataFolder(), true);
        TapUntil(() => Enemies.EnemyShipObject.HasSpawned, "no enemy came");
        return log;
    }

    /// <summary>
    /// A player past the tap tutorial quits at the given distance (a prepared save) and starts again.
    /// </summary>
    static StringWriter ResumeAtLevel(System.Func<int> level)
    {
        StringWriter log = BootToFirstEnemy();
        TapUntil(() => Program.ShownTexts().Any(t => t.StartsWith(TutorialNext)), "the tutorial message did not come");
        string folder = System.Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        Enemies.LevelData.CurrentLevel = level();
        EngineLoop.SendApplicationPause(true);
        EngineLoop.SendApplicationQuit();
        Boot(folder, false);
        return log;
    }

    /// <summary>
    /// Lets the coins, crystals, feedback pictures and delayed notices of the test finish, so that
    /// none outlives this game into the next test; then checks the log.
    /// </summary>
    static void Settle(StringWriter log)
    {
        EngineLoop.Run(3f, 1f / 30f);
        AssertNoErrors(log);
    }

    [Fact]
    public void TapsShootProjectilesThatHitWithCritsAndShowDamageNumbers()
    {
        StringWriter log = BootToFirstEnemy();
        PlayerShip ship = GameManager.Instance.PlayerShipObject;
        double damage = ship.GetCurrentLevelDamage();
        // No chance crit on the first shot (the ship's base rate is 1 %).
        ship.LevelData.BaseCriticalRate = 0f;
        // No shot of the taps before still in flight.
        RunUntil(() => !Object.FindObjectsOfType<Projectile>().Any(p => p.gameObject.activeInHierarchy), 3f);
        Assert.True(Enemies.EnemyShipObject.HasSpawned);
        // A tougher enemy, so that both shots land on the same one.
        Enemies.HealthData.MaximumHealth = 1000d;
        Enemies.HealthData.CurrentHealth = 1000d;
        double health = Enemies.HealthData.CurrentHealth;

        Program.Tap(new Vector3(540f, 960f, 0f));
        Assert.True(RunUntil(() => Object.FindObjectsOfType<Projectile>().Any(p => p.gameObject.activeInHierarchy), 0.5f), "no projectile flew");
        Assert.True(RunUntil(() => Enemies.HealthData.CurrentHealth < health, 3f), "the shot did not hit");
        Assert.Equal(health - damage, (double)Enemies.HealthData.CurrentHealth, 6);
        Assert.Contains(Object.FindObjectsOfType<FloatingTextLabel>(), l => l.gameObject.activeInHierarchy && l.text.text == damage.DoubleToFormattedString());

        // Every shot is critical once the rate is full: it takes off the damage times the crit multiplier.
        GameManager.Instance.GameBonuses.BonusAllCriticalRate = 1f;
        health = Enemies.HealthData.CurrentHealth;
        double crit = damage * ship.GetShipCriticalDamageMultiplier();
        Assert.True(crit > damage);
        Program.Tap(new Vector3(540f, 960f, 0f));
        Assert.True(RunUntil(() => Enemies.HealthData.CurrentHealth < health, 3f), "the critical shot did not hit");
        Assert.Equal(health - crit, (double)Enemies.HealthData.CurrentHealth, 3);
        Settle(log);
    }

    [Fact]
    public void KilledEnemiesBurstGoldThatIsCollectedAndTheDistanceAdvances()
    {
        StringWriter log = BootToFirstEnemy();
        int level = Enemies.LevelData.CurrentLevel;
        double maxHealth = Enemies.HealthData.MaximumHealth;
        double gold = CurrencyManager.Instance.Gold.Hidden;

        TapUntil(() => Enemies.LevelData.CurrentLevel > level, "the enemy was not killed");
        Assert.True(RunUntil(() => CurrencyManager.Instance.Gold.Hidden > gold && Object.FindObjectsOfType<CoinCollectible>().All(c => !c.gameObject.activeInHierarchy), 5f),
            "the gold coins were not collected");
        // The tutorial holds the next enemy until its message is dismissed.
        TapUntil(() => Program.ShownTexts().Any(t => t.StartsWith(TutorialNext)), "the tutorial message did not come");
        Assert.True(Program.Click(TutorialNext));
        Assert.True(RunUntil(() => Enemies.EnemyShipObject.HasSpawned, 10f), "the next enemy did not come");
        Assert.True(Enemies.HealthData.MaximumHealth > maxHealth, "the next enemy is no tougher");
        string distance = "Distance: " + (int)Enemies.LevelData.CurrentLevel + " LY";
        Assert.True(RunUntil(() => Program.ShownTexts().Any(t => t.EndsWith(distance)), 3f), "the distance meter does not show " + distance);
        Settle(log);
    }

    [Fact]
    public void ABossNotKilledInTimeFleesAndTheFightButtonBringsItBack()
    {
        // A save at the first boss: the game resumes there.
        StringWriter log = ResumeAtLevel(() => GameManager.Instance.GameVariables.GetAreaSize());

        Assert.True(RunUntil(() => Enemies.EnemyShipObject.HasSpawned && Enemies.CurrentEnemyType == EnemyType.MiniBoss, 10f), "no boss at the area's end");
        Assert.True(UIManager.Instance.topPanel.BossTimerHolder.gameObject.activeInHierarchy, "no boss timer");
        Assert.False(Enemies.AvoidingBoss);
        // Not a shot for 30 s: the boss flees and the area's enemies come again.
        Assert.True(RunUntil(() => Enemies.AvoidingBoss, 32f), "the boss did not flee on time-out");
        Assert.True(RunUntil(() => Enemies.EnemyShipObject.HasSpawned && Enemies.CurrentEnemyType == EnemyType.Normal, 10f));

        Assert.True(Program.Click("Canvas/TopPanel/BossButton"));
        Assert.False(Enemies.AvoidingBoss);
        Assert.True(RunUntil(() => Enemies.EnemyShipObject.HasSpawned && Enemies.CurrentEnemyType == EnemyType.MiniBoss, 10f), "the fight button did not bring the boss back");
        Settle(log);
    }

    [Fact]
    public void TheDailyBossIsFoughtItsRewardDoubledAfterTheAdAndTheStreakGrows()
    {
        // A save past the daily boss's distance, its last kill long ago: the game resumes there.
        StringWriter log = ResumeAtLevel(() => GameManager.Instance.Config.GameConstants.DailyBeastMinimumDistanceRequirement + 1);
        Assert.Equal(0, (int)Enemies.NumberOfDaysInARow);

        Assert.True(RunUntil(() => Program.Click("Canvas/InGameScreen/DailyBossButton"), 5f), "no daily boss button");
        Assert.True(RunUntil(() => Program.Click("Canvas/DailyBoss/FightBtn"), 3f), "no fight button");
        Assert.True(RunUntil(() => Enemies.EnemyShipObject.HasSpawned && Enemies.CurrentEnemyType == EnemyType.DailyBoss, 10f), "the daily boss did not come");
        // Its last blow: the boss is left with one hit's health.
        Enemies.HealthData.CurrentHealth = 1d;
        TapUntil(() => Enemies.HealthData.CurrentHealth <= 0, "the daily boss was not killed");

        PopUpWindow window = PopUpManager.Instance.dailyBossWindow;
        Assert.True(RunUntil(() => window.gameObject.activeInHierarchy, 5f), "no reward window");
        double gold = CurrencyManager.Instance.Gold.Hidden;
        Assert.True(Program.Click(Program.PathOf(window.rightButton.transform)));
        Assert.True(RunUntil(() => Program.Click(Program.PathOf(window.middleButton.transform)), 5f), "the ad did not end in the collect button");
        // The first day's reward, 100 gold, doubled.
        Assert.True(RunUntil(() => CurrencyManager.Instance.Gold.Hidden >= gold + 200d, 5f), "the doubled reward was not paid");
        Assert.Equal(1, (int)Enemies.NumberOfDaysInARow);
        Settle(log);
    }

    [Fact]
    public void TheSectorsLastBossWarpsToTheNextSectorWithItsMessageAndBackground()
    {
        // A save at the boss that ends the first sector (five areas).
        StringWriter log = ResumeAtLevel(() => 5 * GameManager.Instance.GameVariables.GetAreaSize());
        int sector = Enemies.LevelData.SectorLevel;
        ScrollingLayer background = BGManager.Instance.bgLayer;
        Assert.NotNull(background);

        Assert.True(RunUntil(() => Enemies.EnemyShipObject.HasSpawned && Enemies.LevelData.IsBoss(), 10f), "no boss at the sector's end");
        Enemies.HealthData.CurrentHealth = 1d;
        TapUntil(() => Enemies.HealthData.CurrentHealth <= 0, "the boss was not killed");
        Assert.True(RunUntil(() => GameManager.Instance.WarpDriveObj.isWarping, 5f), "no warp");
        // The sector-clear message is a feedback picture.
        bool message = false;
        Assert.True(RunUntil(() =>
        {
            message |= Object.FindObjectsOfType<FeedbackObj>().Any(f => f.transform.Find(FeedbackType.SectorClear.ToString()).gameObject.activeSelf);
            return Enemies.EnemyShipObject.HasSpawned && !GameManager.Instance.WarpDriveObj.isWarping;
        }, 20f), "the warp did not end in the next sector");
        Assert.Equal(sector + 1, Enemies.LevelData.SectorLevel);
        Assert.True(message, "no sector-clear message");
        Assert.NotSame(background, BGManager.Instance.bgLayer);
        Assert.NotEqual(background.name, BGManager.Instance.bgLayer.name);
        Settle(log);
    }

    [Fact]
    public void CrystalDropsAreCreditedAndCollected()
    {
        StringWriter log = BootToFirstEnemy();
        double crystals = CurrencyManager.Instance.Crystals.Hidden;

        CrystalSpawner.Instance.Explode(7);
        Assert.Equal(crystals + 7, (double)CurrencyManager.Instance.Crystals.Hidden);
        Assert.True(RunUntil(() => CurrencyManager.Instance.Crystals.Visual == crystals + 7, 5f), "the crystals were not collected");
        Settle(log);
    }

    [Theory]
    [InlineData(false, 1.0)]
    [InlineData(true, 1.5)]
    public void TimeAwayGivesIdleGoldCollectedPlainOrAfterTheAd(bool ad, double factor)
    {
        StringWriter log = BootToFirstEnemy();
        // Idle gold needs a fleet ship: the first one joins as its unlock does.
        FleetManager.Instance.AddToFleet(FleetManager.Instance.Ships[0]);
        FleetManager.Instance.Ships[0].UpgradeShip(1);
        Assert.Equal(1, FleetManager.Instance.unlockedShipsCount);
        EngineLoop.SendApplicationPause(true);
        // An hour away passes as one frame, in which the sleeping game saves nothing.
        SaveHandler.Instance.StopSaving = true;
        EngineLoop.Step(3600f);
        SaveHandler.Instance.StopSaving = false;
        EngineLoop.SendApplicationPause(false);

        double idle = CurrencyManager.Instance.UncollectedOfflineGold;
        Assert.True(idle >= 1d, "no idle gold after an hour away: " + TimeManager.Instance.GetOfflineTime() + " " + EnemyShipManager.Instance.GetEnemyShipGoldValue() + " " + GameManager.Instance.GameVariables.GetIdleGoldMultiplierWithDistanceModifier(1));
        Assert.Contains(UIManager.Instance.inGameScreen.GetComponentsInChildren<UnityEngine.UI.Button>(), b => b.name == "IdleGoldButton" && b.gameObject.activeInHierarchy);
        double gold = CurrencyManager.Instance.Gold.Hidden;
        Assert.True(Program.Click("Canvas/InGameScreen/IdleGoldButton"));
        PopUpWindow window = PopUpManager.Instance.idleGoldWindow;
        Assert.True(RunUntil(() => window.gameObject.activeInHierarchy, 2f));
        if (ad)
        {
            // The ad plays, then the window offers the larger amount.
            Assert.True(Program.Click(Program.PathOf(window.rightButton.transform)));
            Assert.True(RunUntil(() => Program.Click(Program.PathOf(window.middleButton.transform)), 5f), "the ad did not end in the collect button");
        }
        else
        {
            Assert.True(Program.Click(Program.PathOf(window.leftButton.transform)));
        }
        Assert.True(RunUntil(() => CurrencyManager.Instance.Gold.Hidden > gold, 10f), "the idle gold was not credited");
        Assert.Equal(gold + idle * factor, (double)CurrencyManager.Instance.Gold.Hidden, 0);
        Assert.Equal(0d, (double)CurrencyManager.Instance.UncollectedOfflineGold);
        Settle(log);
    }
}
