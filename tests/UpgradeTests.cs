using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The upgrade jobs played through the dock as the scene code joins it: the main ship and its
/// modules, the fleet, the abilities, and a press that cannot be paid.
/// </summary>
public class UpgradeTests
{
    const string ShipStrip = "Canvas/BottomPanel/Lists/ShipList/Content/ShipStrip/";
    const string FleetStrip = "Canvas/BottomPanel/Lists/FleetList/Content/FleetStrip(Clone)/";

    static void GiveGold(double amount)
    {
        CurrencyManager.Instance.Gold.IncrementHidden(amount);
        CurrencyManager.Instance.Gold.IncrementVisual(amount);
        EngineLoop.Step(1f / 30f);
    }

    static PlayerShip Ship
    {
        get { return GameManager.Instance.PlayerShipObject; }
    }

    [Fact]
    public void MainShipBuysOneAndBulkLevelsThenTakesAModule()
    {
        StringWriter log = StartTests.CaptureLog();
        StartTests.Boot(StartTests.NewDataFolder(), true);
        Assert.True(StartTests.RunUntil(() => Ship.HasSpawned, 5f));
        GiveGold(1000d);

        double gold = CurrencyManager.Instance.Gold.Hidden;
        double cost = Ship.NextUpgradeCost;
        double damage = Ship.GetCurrentLevelDamage();
        Assert.True(Program.Click(ShipStrip + "UpgradeButtons/UpgradeBtn"));
        Assert.Equal(2, (int)Ship.LevelData.CurrentLevel);
        Assert.Equal(gold - cost, (double)CurrencyManager.Instance.Gold.Hidden);
        Assert.True(Ship.GetCurrentLevelDamage() > damage);

        // A second press within a second offers the bulk buttons.
        Assert.True(Program.Click(ShipStrip + "UpgradeButtons/UpgradeBtn"));
        EngineLoop.Step(1f / 30f);
        int level = Ship.LevelData.CurrentLevel;
        gold = CurrencyManager.Instance.Gold.Hidden;
        Assert.True(Program.Click(ShipStrip + "UpgradeButtons/MiniUpgradeBtn"));
        Assert.True(Ship.LevelData.CurrentLevel > level + 5, "bulk bought " + (Ship.LevelData.CurrentLevel - level));
        Assert.True(CurrencyManager.Instance.Gold.Hidden < gold);

        // At the milestone the press offers two modules; the left one's bonus applies.
        GiveGold(1e9);
        Ship.Upgrade(Ship.config.ModuleSets[0].RequiredUnlockLevel - Ship.LevelData.CurrentLevel);
        EngineLoop.Step(1f / 30f);
        Assert.Equal(PlayerShipState.Milestone, Ship.CurrentState);
        damage = Ship.GetCurrentLevelDamage();
        Assert.True(Program.Click(ShipStrip + "UpgradeButtons/UpgradeBtn"));
        Assert.True(Program.Click(ShipStrip + "ModuleButtons/LeftModuleBtn"));
        Assert.Equal(1, (int)Ship.ModuleHandlerObject.ActivatedModules);
        Assert.True(Ship.GetCurrentLevelDamage() > damage, "the module gave no damage");
        StartTests.AssertNoErrors(log);
    }

    [Fact]
    public void FleetShipUnlocksLevelsTakesItsPerkAndFires()
    {
        StringWriter log = StartTests.CaptureLog();
        string folder = StartTests.NewDataFolder();
        StartTests.Boot(folder, true);
        Assert.True(StartTests.RunUntil(() => Ship.HasSpawned, 5f));
        Ship.Upgrade(10);
        // The fleet list counts its rows on each change of gold, after the rows have looked at it.
        GiveGold(1e6);
        GiveGold(1d);
        EngineLoop.Step(1f / 30f);
        Assert.True(Program.Click("Canvas/BottomPanel/FleetTab"));
        EngineLoop.Step(1f / 30f);

        FleetShip fleetShip = FleetManager.Instance.Ships[0];
        double gold = CurrencyManager.Instance.Gold.Hidden;
        Assert.True(Program.Click(FleetStrip + "Buttons/UpgradeBtn"), "no unlock button");
        Assert.Equal(FleetShipState.Normal, fleetShip.CurrentState);
        Assert.True(CurrencyManager.Instance.Gold.Hidden < gold);

        int level = fleetShip.LevelData.CurrentLevel;
        EngineLoop.Run(1.5f, 1f / 30f);
        Assert.True(Program.Click(FleetStrip + "Buttons/UpgradeBtn"));
        Assert.Equal(level + 1, (int)fleetShip.LevelData.CurrentLevel);

        fleetShip.UpgradeUntilNextMilestone();
        fleetShip.CheckState();
        EngineLoop.Step(1f / 30f);
        Assert.Equal(FleetShipState.PerkUpgrade, fleetShip.CurrentState);
        Assert.True(Program.Click(FleetStrip + "Buttons/UpgradeBtn"));
        Assert.True(fleetShip.Perks[0].IsActivated);
        Assert.Equal(1, fleetShip.unlockedPerks);
        // With one perk of four still to come, the row shows its milestone in turn with the perk markers.
        for (int i = 0; i < 2; i++)
        {
            fleetShip.UpgradeUntilNextMilestone();
            fleetShip.CheckState();
            EngineLoop.Step(1f / 30f);
            Assert.True(Program.Click(FleetStrip + "Buttons/UpgradeBtn"));
        }
        Assert.Equal(3, fleetShip.unlockedPerks);
        Assert.True(StartTests.RunUntil(() => fleetShip.UIComponent.NextUpgrade.alpha == 1f, 12f), "the last milestone is not shown");

        // The fleet ship's shots hit the enemy with no tap: a tough one, so that no kill brings the
        // kill tutorial's pause; the shots of the taps that called it have landed first.
        EnemyShipManager enemies = EnemyShipManager.Instance;
        StartTests.TapUntil(() => enemies.EnemyShipObject.HasSpawned, "no enemy came");
        enemies.HealthData.MaximumHealth = enemies.HealthData.CurrentHealth = 1e9;
        EngineLoop.Run(1f, 1f / 30f);
        double health = enemies.HealthData.CurrentHealth;
        Assert.True(StartTests.RunUntil(() => enemies.HealthData.CurrentHealth < health, 5f), "the fleet ship did not hit");

        // The dock shows the fleet's DPS.
        Assert.True(StartTests.RunUntil(() => FleetManager.Instance.EffectiveDPS > 0d, 10f), "no fleet DPS");
        Assert.True(StartTests.RunUntil(() => Program.ShownTexts().Exists(t => t.StartsWith("Canvas/BottomPanel/DPSText") && !t.EndsWith(" 0")), 5f),
            "the dock shows no fleet DPS");

        Assert.True(Program.Click(FleetStrip + "InfoBtn"));
        EngineLoop.Step(1f / 30f);
        Assert.True(BaseScene.FleetShipPanel.gameObject.activeInHierarchy);
        Assert.Contains("Canvas/FleetShipPanel/Name: " + Language.Get(fleetShip.Name), Program.ShownTexts());

        // A ship further down a long list is newly affordable: the Fleet tab, opened again, brings its row to
        // the top. The stand-in lays out no list, so the list's length and the row's place are set here.
        RectTransform content = (RectTransform)FleetManager.Instance.Ships[5].UIComponent.transform.parent;
        content.sizeDelta = new Vector2(100f, 1000f);
        ((RectTransform)FleetManager.Instance.Ships[5].UIComponent.transform).anchoredPosition = new Vector2(0f, -150f);
        GiveGold(1e12);
        Assert.True(Program.Click("Canvas/BottomPanel/ShipTab") && Program.Click("Canvas/BottomPanel/FleetTab"));
        EngineLoop.Run(0.5f, 1f / 30f);
        Assert.Equal(150f, content.anchoredPosition.y, 1f);

        // Started again, the Fleet tab shows the ship's row as it was, and its button levels the ship.
        FleetUpgradeStrip strip = fleetShip.UIComponent;
        string[] row = { FleetStrip + "Level: " + strip.ShipLevel.text, FleetStrip + "DPS: " + strip.ShipDamage.text,
            FleetStrip + "Buttons/UpgradeBtn/Cost: " + strip.upgradeCostTxt.text };
        level = fleetShip.LevelData.CurrentLevel;
        StartTests.Restart(folder);
        Assert.True(Program.Click("Canvas/BottomPanel/FleetTab"));
        EngineLoop.Step(1f / 30f);
        Assert.All(row, text => Assert.Contains(text, Program.ShownTexts()));
        GiveGold(1e6);
        Assert.True(Program.Click(FleetStrip + "Buttons/UpgradeBtn"));
        Assert.Equal(level + 1, (int)FleetManager.Instance.Ships[0].LevelData.CurrentLevel);
        StartTests.AssertNoErrors(log);
    }

    [Fact]
    public void APressThatCannotBePaidChangesNothing()
    {
        StringWriter log = StartTests.CaptureLog();
        StartTests.Boot(StartTests.NewDataFolder(), true);
        Assert.True(StartTests.RunUntil(() => Ship.HasSpawned, 5f));
        Ship.Upgrade(14);
        Ship.ActivateModuleSet(0);
        AbilityBase laser = AbilityManager.Instance.Abilities[0];
        GiveGold(System.Math.Min(Ship.NextUpgradeCost, laser.UpgradeCost) - 1d - CurrencyManager.Instance.Gold.Hidden);
        double gold = CurrencyManager.Instance.Gold.Hidden;

        Assert.False(Program.Click(ShipStrip + "UpgradeButtons/UpgradeBtn"));
        Assert.False(Program.Click("Canvas/BottomPanel/Lists/ShipList/Content/LaserStrip/UpgradeBtn"));
        Assert.Equal(15, (int)Ship.LevelData.CurrentLevel);
        Assert.Equal(0, (int)laser.CurrentLevel);
        Assert.Equal(gold, (double)CurrencyManager.Instance.Gold.Hidden);
        StartTests.AssertNoErrors(log);
    }

    [Fact]
    public void AbilitiesUnlockUpgradeAndRunTheirEffectAndCooldown()
    {
        StringWriter log = StartTests.CaptureLog();
        string folder = StartTests.NewDataFolder();
        StartTests.Boot(folder, true);
        Assert.True(StartTests.RunUntil(() => Ship.HasSpawned, 5f));
        Ship.Upgrade(49);
        GiveGold(1e9);
        const string list = "Canvas/BottomPanel/Lists/ShipList/Content/";

        // Before it is bought the Laser's strip tells the damage of its first level, which it then has.
        string laserText = Program.ShownTexts().Find(t => t.StartsWith(list + "LaserStrip/Description: "));
        Assert.True(Program.Click(list + "LaserStrip/UpgradeBtn"));
        Assert.Contains(" " + (float)AbilityManager.Instance.LaserAbility.CurrentStatValue + " ", laserText);

        Buff buff = AbilityManager.Instance.BuffAbility;
        double gold = CurrencyManager.Instance.Gold.Hidden;
        Assert.True(Program.Click(list + "BuffStrip/UpgradeBtn"));
        Assert.Equal(1, (int)buff.CurrentLevel);
        Assert.True(CurrencyManager.Instance.Gold.Hidden < gold);
        float stat = buff.CurrentStatValue;
        Assert.True(Program.Click(list + "BuffStrip/UpgradeBtn"));
        Assert.Equal(2, (int)buff.CurrentLevel);
        Assert.True(buff.CurrentStatValue > stat);
        EngineLoop.Step(1f / 30f);
        Assert.Equal(AbilityState.Available, buff.CurrentAbilityState);

        // Used from its icon: the bonus holds for the effect time, then the cooldown runs.
        Bonuses bonuses = GameManager.Instance.GameBonuses;
        Assert.True(Program.Click("Canvas/AbilityPanel/Buff"));
        Assert.Equal(AbilityState.Effect, buff.CurrentAbilityState);
        Assert.Equal((float)buff.CurrentStatValue, bonuses.BonusAllCriticalDamageMultiplierFromAbility);
        Assert.True(bonuses.BonusAllASMultiplier > 0f);
        Assert.False(Program.Click("Canvas/AbilityPanel/Buff"));
        Assert.True(StartTests.RunUntil(() => buff.CurrentAbilityState == AbilityState.Cooldown, buff.CurrentEffectTime + 1f));
        Assert.Equal(0f, bonuses.BonusAllCriticalDamageMultiplierFromAbility);
        // The full cooldown starts when the effect ends.
        float cooldown = buff.CurrentCooldownTime;
        Assert.InRange(cooldown, (float)buff.EffectiveCooldownTime - 0.1f, (float)buff.EffectiveCooldownTime);
        Assert.False(Program.Click("Canvas/AbilityPanel/Buff"));
        EngineLoop.Run(1f, 1f / 30f);
        Assert.InRange((float)buff.CurrentCooldownTime, cooldown - 1.1f, cooldown - 0.9f);
        // Five minutes on, the player quits (the cloud save goes out) and starts again: the cooldown goes on.
        EngineLoop.Step(300f);
        cooldown = buff.CurrentCooldownTime;
        StartTests.Quit();
        StartTests.Boot(folder, false);
        // The player sends an unpause with no pause before it as the game starts.
        EngineLoop.SendApplicationPause(false);
        buff = AbilityManager.Instance.BuffAbility;
        Assert.InRange((float)buff.CurrentCooldownTime, 1f, cooldown);
        Assert.True(StartTests.RunUntil(() => Ship.HasSpawned, 5f));
        // The shop's refresh ends the cooldown.
        buff.RefreshCooldown();
        EngineLoop.Step(1f / 30f);
        Assert.Equal(AbilityState.Available, buff.CurrentAbilityState);

        // The short use a bonus box gives shows an entry in the buff panel while it lasts.
        buff.UseSastaAbility();
        EngineLoop.Step(1f / 30f);
        Assert.Contains(Program.ShownTexts(), t => t.StartsWith("Canvas/BuffPanel/") && t.Contains(Language.Get(buff.AbilityName)));

        StartTests.AssertNoErrors(log);
    }

    [Fact]
    public void AfterARestartAnAbilityTheShipLevelReachedIsUnlockedAtOnce()
    {
        StringWriter log = StartTests.CaptureLog();
        string folder = StartTests.NewDataFolder();
        StartTests.Boot(folder, true);
        Ship.Upgrade(29);
        GiveGold(1e6);
        StartTests.Restart(folder);

        // The strips look at the loaded gold against the loaded ship level, before any gold changes.
        Assert.True(Program.Click("Canvas/BottomPanel/ShipTab"));
        Assert.True(Program.Click("Canvas/BottomPanel/Lists/ShipList/Content/SalvoStrip/UpgradeBtn"), "the unlock is not offered");
        Assert.Equal(1, (int)Object.FindObjectOfType<MissileSalvo>().CurrentLevel);
        StartTests.AssertNoErrors(log);
    }
}
