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
        TapUntil(() => GameObject.Find(TutorialNext) != null, "the tutorial message did not come");
        string folder = System.Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        Enemies.LevelData.CurrentLevel = level();
        Restart(folder);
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

    /// <summary>
    /// Kills the enemy on the field by taps and checks that exactly its reward in gold is paid, then waits
    /// for the next enemy.
    /// </summary>
    static void KillForGold(double reward, string enemy)
    {
        // Past 1000 the balance is not rounded.
        CurrencyManager.Instance.Gold.IncrementHidden(1000d);
        double gold = CurrencyManager.Instance.Gold.Hidden;
        Enemies.HealthData.CurrentHealth = 1d;
        TapUntil(() => Enemies.HealthData.CurrentHealth <= 0, enemy + " was not killed");
        Assert.True(RunUntil(() => CurrencyManager.Instance.Gold.Hidden > gold, 5f), "no gold for " + enemy);
        Assert.Equal(gold + reward, (double)CurrencyManager.Instance.Gold.Hidden, 3);
        Assert.True(RunUntil(() => Enemies.EnemyShipObject.HasSpawned, 10f), "no enemy after " + enemy);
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
        TapUntil(() => GameObject.Find(TutorialNext) != null, "the tutorial message did not come");
        Assert.True(Program.Click(TutorialNext));
        Assert.True(RunUntil(() => Enemies.EnemyShipObject.HasSpawned, 10f), "the next enemy did not come");
        Assert.True(Enemies.HealthData.MaximumHealth > maxHealth, "the next enemy is no tougher");
        string distance = "Distance: " + (int)Enemies.LevelData.CurrentLevel + " LY";
        Assert.True(RunUntil(() => Program.ShownTexts().Any(t => t.EndsWith(distance)), 3f), "the distance meter does not show " + distance);

        // Half a gold comes as one coin, and coins of two bursts at once reach the counter once each.
        SpaceTitanAchievement collector = AchievementManager.Instance.Achievements.Find(a => a.Type == AchievementType.GoldCollector);
        double earned = collector.Progress;
        CoinSpawner.Instance.ExplodeFromCenter(0.5d);
        CoinSpawner.Instance.ExplodeFromCenter(100d);
        Assert.True(RunUntil(() => CoinSpawner.Instance.ActiveCoins.Count == 0, 5f), "the coins were not collected");
        Assert.Equal(earned + 100.5d, (double)collector.Progress);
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
        // The saved boss is given the other part of each kind than this enemy has.
        System.Func<string[]> parts = () => Enemies.EnemyShipObject.GetComponentsInChildren<ShipPart>().Select(p => p.name).OrderBy(n => n).ToArray();
        string[] normal = parts();
        Enemies.EnemyShipObject.savedBossPartIndices = new[] { "Head", "Wing", "Turret" }
            .Select(kind => normal.Any(n => n.Contains("Normal" + kind + "0")) ? 1 : 0).ToList();

        Assert.True(Program.Click("Canvas/TopPanel/BossButton"));
        Assert.False(Enemies.AvoidingBoss);
        Assert.True(RunUntil(() => Enemies.EnemyShipObject.HasSpawned && Enemies.CurrentEnemyType == EnemyType.MiniBoss, 10f), "the fight button did not bring the boss back");
        // Rebuilt, the returned boss keeps its own parts.
        string[] boss = parts();
        Enemies.EnemyShipObject.ReLoadEnemy();
        Assert.Equal(boss, parts());
        Settle(log);
    }

    [Theory]
    [InlineData(false, 100.0)]
    [InlineData(true, 200.0)]
    public void TheDailyBossIsFoughtItsRewardCollectedPlainOrDoubledAfterTheAdAndTheStreakGrows(bool ad, double reward)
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
        if (ad)
        {
            Assert.True(Program.Click(Program.PathOf(window.rightButton.transform)));
            Assert.True(RunUntil(() => Program.Click(Program.PathOf(window.middleButton.transform)), 5f), "the ad did not end in the collect button");
        }
        else
        {
            Assert.True(Program.Click(Program.PathOf(window.leftButton.transform)));
        }
        // The first day's reward, 100 gold, doubled after the ad.
        Assert.True(RunUntil(() => CurrencyManager.Instance.Gold.Hidden >= gold + reward, 5f), "the reward was not paid");
        Assert.Equal(gold + reward, (double)CurrencyManager.Instance.Gold.Hidden);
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
        // Idle gold needs a fleet ship: at ship level 10, with the gold, the first one is unlocked on its strip.
        GameManager.Instance.PlayerShipObject.Upgrade(9);
        // The fleet list counts its rows on each change of gold, after the rows have looked at it.
        for (int i = 0; i < 2; i++)
        {
            CurrencyManager.Instance.Gold.IncrementHidden(1e6);
            CurrencyManager.Instance.Gold.IncrementVisual(1e6);
            EngineLoop.Step(1f / 30f);
        }
        Assert.True(Program.Click("Canvas/BottomPanel/FleetTab"));
        Assert.True(Program.Click("Canvas/BottomPanel/Lists/FleetList/Content/FleetStrip(Clone)/Buttons/UpgradeBtn"), "no unlock button");
        Assert.Equal(1, FleetManager.Instance.unlockedShipsCount);
        // The dock closes again.
        Assert.True(Program.Click("Canvas/BottomPanel/DockButton"));
        EngineLoop.Run(1f, 1f / 30f);
        EngineLoop.SendApplicationPause(true);
        // An hour away passes as one frame, in which the sleeping game saves nothing.
        SaveHandler.Instance.StopSaving = true;
        EngineLoop.Step(3600f);
        SaveHandler.Instance.StopSaving = false;
        EngineLoop.SendApplicationPause(false);

        double idle = CurrencyManager.Instance.UncollectedOfflineGold;
        Assert.True(idle >= 1d, "no idle gold after an hour away: " + TimeManager.Instance.GetOfflineTime() + " " + EnemyShipManager.Instance.GetEnemyShipGoldValue() + " " + GameManager.Instance.GameVariables.GetIdleGoldMultiplierWithDistanceModifier(1));
        Assert.Contains(UIManager.Instance.inGameScreen.GetComponentsInChildren<UnityEngine.UI.Button>(), b => b.name == "IdleGoldButton" && b.gameObject.activeInHierarchy);
        // A tough enemy, so that no kill adds gold while the idle gold is collected.
        Assert.True(RunUntil(() => Enemies.EnemyShipObject.HasSpawned, 5f), "no enemy");
        Enemies.HealthData.MaximumHealth = 1e12;
        Enemies.HealthData.CurrentHealth = 1e12;
        EngineLoop.Run(1f, 1f / 30f);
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

    [Fact]
    public void TheMegaBossAssemblesAtTheThirdSectorsEndWithItsHealthAndGoldMultipliers()
    {
        // A save at the fifteenth area's end, the ship transformed once by its first module.
        StringWriter log = ResumeAtLevel(() =>
        {
            GameManager.Instance.PlayerShipObject.Upgrade(9);
            GameManager.Instance.PlayerShipObject.ActivateModuleSet(0);
            return 15 * GameManager.Instance.GameVariables.GetAreaSize();
        });
        Constants constants = GameManager.Instance.Config.GameConstants;

        Assert.True(RunUntil(() => Enemies.EnemyShipObject.HasSpawned && Enemies.CurrentEnemyType == EnemyType.MegaBoss, 10f), "no mega boss");
        Assert.Contains(Enemies.EnemyShipObject.GetComponentsInChildren<MegaBossParentPart>(), p => p.gameObject.activeInHierarchy);
        // The game waits while it assembles, then its timer runs.
        Assert.True(RunUntil(() => !GameManager.Instance.IsPaused, 5f), "the assembly did not end");
        // One segment joined for the transformation.
        Assert.Single(Enemies.EnemyShipObject.GetComponentsInChildren<MegaBossPart>(), p => p.gameObject.activeInHierarchy);
        Assert.True(UIManager.Instance.topPanel.BossTimerHolder.gameObject.activeInHierarchy, "no boss timer");
        // The area's health times (1 - 1 / boss HP reduction + the mega boss multiplier).
        double area = HNExtensions.GetCompoundedValue(Enemies.HealthData.baseHealth, Enemies.config.healthCoefficient, Enemies.LevelData.AreaLevel);
        float factor = 1f - 1f / GameManager.Instance.GameVariables.BossHPReduction + constants.MegaBossHPMultiplier;
        Assert.Equal(area * factor, (double)Enemies.HealthData.MaximumHealth, 3);
        double reward = Enemies.GetEnemyShipGoldValue() * GameManager.Instance.GameVariables.GetEnemyGoldMultiplier(EnemyType.Normal) * constants.BaseMegaBossGoldDropMultiplier;

        KillForGold(reward, "the mega boss");
        Assert.Equal(15 * GameManager.Instance.GameVariables.GetAreaSize() + 1, (int)Enemies.LevelData.CurrentLevel);
        Settle(log);
    }

    [Fact]
    public void ABossPastDistance300CloaksAtATimerMarkAndShotsMissUntilItEnds()
    {
        // A save at the first boss past the distance where bosses use abilities (not a mega boss).
        StringWriter log = ResumeAtLevel(() => 31 * GameManager.Instance.GameVariables.GetAreaSize());
        Assert.True(RunUntil(() => Enemies.EnemyShipObject.HasSpawned && Enemies.CurrentEnemyType == EnemyType.MiniBoss, 10f), "no boss");
        Assert.True(Enemies.HasAbilities);
        Assert.False(Enemies.currentAbility.IsActive);

        // At two thirds of its time the boss turns its cloak on.
        Assert.True(RunUntil(() => Enemies.currentAbility.IsActive, 12f), "the boss used no ability");
        Assert.Equal(BossAbilityType.Regenerative, Enemies.currentAbility.AbilityType);
        double health = Enemies.HealthData.CurrentHealth;
        Program.Tap(new Vector3(540f, 960f, 0f));
        Assert.True(RunUntil(() => Object.FindObjectsOfType<FloatingTextLabel>().Any(l => l.gameObject.activeInHierarchy && l.text.text == "MISS"), 2f), "the shot did not miss");
        Assert.Equal(health, (double)Enemies.HealthData.CurrentHealth);

        // It lasts three seconds; then shots hit again.
        Assert.True(RunUntil(() => !Enemies.currentAbility.IsActive, 4f), "the cloak did not end");
        TapUntil(() => Enemies.HealthData.CurrentHealth < health, "the shots did not hit after the cloak");
        Settle(log);
    }

    [Fact]
    public void AGoldenEnemyComesAtItsGuaranteedDistanceAndPaysItsGoldMultiplier()
    {
        // A save at distance 25, where a golden enemy always comes.
        StringWriter log = ResumeAtLevel(() => GameManager.Instance.Config.GameConstants.GuarenteedGoldenEnemySpawns[0]);
        Assert.True(RunUntil(() => Enemies.EnemyShipObject.HasSpawned, 10f), "no enemy");
        Assert.Equal(EnemyType.GoldenEnemy, Enemies.CurrentEnemyType);
        Assert.Contains(Enemies.EnemyShipObject.GetComponentsInChildren<ShipPart>(), p => p.name.StartsWith("GoldenEnemyHead"));
        double reward = Enemies.GetEnemyShipGoldValue() * GameManager.Instance.GameVariables.GetEnemyGoldMultiplier(EnemyType.Normal)
            * GameManager.Instance.GameVariables.GoldenEnemyGoldDropMultiplier;

        KillForGold(reward, "the golden enemy");
        // Below distance 50 the next one is a normal enemy.
        Assert.Equal(EnemyType.Normal, Enemies.CurrentEnemyType);
        Settle(log);
    }

    [Fact]
    public void MissileSalvoRocketsDamageTheEnemyWithoutATap()
    {
        StringWriter log = BootToFirstEnemy();
        // At ship level 30, with the gold, the salvo is unlocked on its strip and launched from its icon.
        GameManager.Instance.PlayerShipObject.Upgrade(29);
        CurrencyManager.Instance.Gold.IncrementHidden(1e6);
        CurrencyManager.Instance.Gold.IncrementVisual(1e6);
        EngineLoop.Step(1f / 30f);
        Assert.True(Program.Click("Canvas/BottomPanel/Lists/ShipList/Content/SalvoStrip/UpgradeBtn"));
        EngineLoop.Step(1f / 30f);
        RunUntil(() => !Object.FindObjectsOfType<Projectile>().Any(p => p.gameObject.activeInHierarchy), 3f);
        Enemies.HealthData.MaximumHealth = 1e9;
        Enemies.HealthData.CurrentHealth = 1e9;
        MissileSalvo salvo = AbilityManager.Instance.MissileSalvoAbility;
        double rocket = GameManager.Instance.PlayerShipObject.GetCurrentLevelDamage() * (float)salvo.CurrentStatValue / 100f;

        Assert.True(Program.Click("Canvas/AbilityPanel/MissileSalvo"));
        Assert.Equal(AbilityState.Effect, salvo.CurrentAbilityState);
        Assert.True(RunUntil(() => Enemies.HealthData.CurrentHealth < 1e9 - 3 * rocket, 3f), "the rockets did no damage");
        // Each rocket that reaches the enemy takes off its share of the ship's damage.
        double rockets = (1e9 - Enemies.HealthData.CurrentHealth) / rocket;
        Assert.Equal(System.Math.Round(rockets), rockets, 3);
        Settle(log);
    }
}
