/*
 * Plays the shop, the store, the voucher, the gold buff, comets and the intro offer through the
 * Base scene, booting each test with StartTests and ending on its no-error log check. Shop rows
 * are pressed through Press, which opens the shop tab whenever the row's button is hidden. Comets
 * are tapped at real pixels: Shown maps a world point through the main camera onto the 1080x1920
 * display, OnScreen keeps to a 50-pixel margin, and TapComet first taps beside a comet to show
 * that a miss collects nothing. Time moves only through EngineLoop steps and the RunUntil and
 * TapUntil waits.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The shop, the store, the voucher and the gold buff, played through the scene as the host does.
/// </summary>
public class ShopTests
{
    const float FrameTime = 1f / 30f;
    /// <summary>
    /// Scene path of the Next button on the tutorial's quest message. Clicking it dismisses the
    /// message that holds the game paused.
    /// </summary>
    const string TutorialNext = "Canvas/Jeeves/Holder/QuestBox/Strips/QuestStrip(Clone)/Message/NextButton";

    /// <summary>
    /// Returns the Currency object itself, so each read of Hidden sees the current value.
    /// </summary>
    static Currency Crystals
    {
        get { return CurrencyManager.Instance.Crystals; }
    }

    /// <summary>Presses a shop row's button, opening the shop tab first when it is closed.</summary>
    static bool Press(Button button)
    {
        // A row's button is inactive in the hierarchy while the shop tab is closed. Half a second
        // of frames lets the tab open before the click.
        if (!button.gameObject.activeInHierarchy)
        {
            Program.Click("Canvas/BottomPanel/ShopTab");
            EngineLoop.Run(0.5f, FrameTime);
        }
        return button.Click();
    }

    [Fact]
    public void CrystalItemsAreChargedAndPlayTheirPayloadElseNoCrystalsPopup()
    {
        StringWriter log = StartTests.CaptureLog();
        StartTests.Boot(StartTests.NewDataFolder(), true);
        // An enemy must be on screen for the gold burst and the enemy killer to act on.
        StartTests.TapUntil(() => EnemyShipManager.Instance.EnemyShipObject.HasSpawned, "no enemy");

        // The order matters. The refresh needs the laser on cooldown, and the enemy killer's kill
        // starts the tutorial pause that the auto-tapper branch clears.
        ShopItemType[] items = { ShopItemType.GoldBurst, ShopItemType.AbilityRefresh, ShopItemType.EnemyKiller, ShopItemType.AutoTapper };
        ShopItem burst = ShopManager.Instance.GetItem(ShopItemType.GoldBurst);
        // With no crystals, the press still succeeds but opens the no-crystals popup and charges
        // nothing.
        Assert.True(Press(burst.UIComponent.ActionButton));
        Assert.True(PopUpManager.Instance.noCrystalsPopup.gameObject.activeSelf, "no no-crystals popup");
        Assert.Equal(0d, (double)Crystals.Hidden);
        PopUpManager.Instance.noCrystalsPopup.Hide();

        // Hidden and visual crystals are raised together so that the shown balance matches the one
        // that is charged.
        Crystals.IncrementHidden(100d);
        Crystals.IncrementVisual(100d);
        // An ability on cooldown gives the refresh a price.
        AbilityBase laser = AbilityManager.Instance.Abilities[0];
        laser.Unlock();
        laser.UseAbility();
        // The refresh only has a price while an ability is cooling down, so the test waits up to
        // thirty seconds for the laser's cooldown to start.
        Assert.True(StartTests.RunUntil(() => laser.CurrentCooldownTime > 0f, 30f), "the laser did not cool down");
        foreach (ShopItemType type in items)
        {
            ShopItem item = ShopManager.Instance.GetItem(type);
            double before = Crystals.Hidden;
            double gold = CurrencyManager.Instance.Gold.Hidden;
            Assert.True(Press(item.UIComponent.ActionButton), type + " not usable");
            Assert.True(Crystals.Hidden < before, type + " was free");
            // The cost is stored as text and parsed as a whole number, so with 100 crystals a cost
            // of "25" must leave exactly 75. int.Parse throws on a cost that is not an integer.
            Assert.Equal(before - int.Parse(item.Cost), (double)Crystals.Hidden);
            Assert.True(BaseScene.PayloadPanel.gameObject.activeSelf, type + " showed no payload");
            // Every item shows the payload panel, which must close again within five seconds
            // before the next item is pressed.
            Assert.True(StartTests.RunUntil(() => !BaseScene.PayloadPanel.gameObject.activeSelf, 5f));
            if (type == ShopItemType.GoldBurst)
            {
                Assert.True(StartTests.RunUntil(() => CurrencyManager.Instance.Gold.Hidden > gold, 5f), "the gold burst paid nothing");
            }
            else if (type == ShopItemType.AbilityRefresh)
            {
                Assert.Equal(0f, (float)laser.CurrentCooldownTime);
            }
            else if (type == ShopItemType.AutoTapper)
            {
                // The enemy killer's kill was the first: the tutorial holds the game until the tap
                // tutorial's message is dismissed.
                StartTests.TapUntil(() => Program.Click(TutorialNext) || !GameManager.Instance.IsPaused, "the game stays paused");
                Assert.False(GameManager.Instance.IsPaused);
                // Held down, the screen is tapped every frame while the auto-tapper lasts.
                Assert.Equal(AbilityState.Effect, AbilityManager.Instance.AutoTapperAbility.CurrentAbilityState);
                int taps = 0;
                // Counts every tap the input handler reports while the pointer is held down.
                InputHandler.Instance.OnScreenTappedEvent += position => taps++;
                // A late ship's damage, past the float range: each tap's share stays finite.
                PlayerShip ship = GameManager.Instance.PlayerShipObject;
                // 1e40 is above the largest float, about 3.4e38, so the damage must be carried in
                // double.
                ship.LevelData.CurrentLevelDamage = 1e40;
                Input.SetPointer(new Vector3(540f, 960f, 0f), true);
                EngineLoop.Run(1f, FrameTime);
                // One more step after the release lets the held pointer's last frame be handled
                // before the count is read.
                Input.SetPointer(new Vector3(540f, 960f, 0f), false);
                EngineLoop.Step(FrameTime);
                // About thirty frames pass while the pointer is held, so more than twenty taps
                // means nearly every frame tapped.
                Assert.True(taps > 20, "the auto-tapper tapped " + taps + " times");
                // The damage of the last two seconds must be at least one tap's 1e40 and stay
                // finite, well under 1e300.
                Assert.InRange((double)ship.DamageInLastTwoSeconds, 1e40, 1e300);
            }
            // Right after use, every item's button is disabled for its reuse delay.
            Assert.False(item.UIComponent.ActionButton.interactable, type + " has no reuse delay");
        }
        StartTests.AssertNoErrors(log);
    }

    [Fact]
    public void StorePurchasesFailUnpaidAndGrantNothing()
    {
        StringWriter log = StartTests.CaptureLog();
        StartTests.Boot(StartTests.NewDataFolder(), true);

        // The true argument also searches inactive children, since the panel is hidden until a
        // purchase starts.
        TMP_Text failed = UIManager.Instance.AdTintPanel.GetComponentInChildren<TMP_Text>(true);
        ShopItemType[] skus = { ShopItemType.SKU1, ShopItemType.SKU2, ShopItemType.SKU3, ShopItemType.SKU4, ShopItemType.SKU5, ShopItemType.SKU6 };
        foreach (ShopItemType sku in skus)
        {
            Assert.True(Press(ShopManager.Instance.GetItem(sku).UIComponent.ActionButton), sku + " not buyable");
            Assert.Contains("Trying to purchase", log.ToString());
            // The stub store answers an unpaid purchase with "Billing Cancelled" within two
            // seconds.
            Assert.True(StartTests.RunUntil(() => log.ToString().Contains("Billing Cancelled"), 2f), sku + ": the store did not answer unpaid");
            Assert.True(StartTests.RunUntil(() => failed.text == Language.Get("AD_FAILED"), 5f), sku + ": no failure shown");
            // The processing screen must close after each failure, or the next SKU's press could
            // not be checked.
            Assert.True(StartTests.RunUntil(() => !UIManager.Instance.AdTintPanel.gameObject.activeSelf, 5f), sku + ": the processing screen stays");
        }
        // A restore after six unpaid purchases must bring back nothing, so crystals stay at zero.
        PurchaseManager.Instance.RestorePurchases();
        EngineLoop.Run(2f, FrameTime);
        Assert.Equal(0d, (double)Crystals.Hidden);
        Assert.DoesNotContain("Restored:", log.ToString());
        Assert.DoesNotContain("Billing Error", log.ToString());
        StartTests.AssertNoErrors(log);
    }

    [Fact]
    public void VoucherIsRefusedAndEmptyCodeToo()
    {
        StringWriter log = StartTests.CaptureLog();
        StartTests.Boot(StartTests.NewDataFolder(), true);

        VoucherPopup popup = PopUpManager.Instance.voucherPopup;
        popup.Show();
        TMP_InputField input = popup.GetComponentInChildren<TMP_InputField>();
        // The refusal is read from the popup's Status text.
        TMP_Text status = popup.transform.Find("Status").GetComponent<TMP_Text>();
        input.text = "SPRING2020";
        Assert.True(Program.Click("Canvas/Popups/VoucherPopup/RedeemBtn"));
        // The refusal is matched against the localized VOUCHER_MSG_1 text, waiting up to three
        // seconds for the answer.
        Assert.True(StartTests.RunUntil(() => status.text == Language.Get("VOUCHER_MSG_1"), 3f), "the refusal was not shown: " + status.text);

        // The second redeem is checked as the empty-code case, so it relies on Show leaving the
        // field empty.
        popup.Show();
        Assert.True(Program.Click("Canvas/Popups/VoucherPopup/RedeemBtn"));
        Assert.True(StartTests.RunUntil(() => status.text == Language.Get("VOUCHER_MSG_1"), 3f), "the empty code was not refused: " + status.text);
        Assert.Equal(0d, (double)Crystals.Hidden);
        StartTests.AssertNoErrors(log);
    }

    [Fact]
    public void GoldBuffDoublesGoldForItsTime()
    {
        StringWriter log = StartTests.CaptureLog();
        StartTests.Boot(StartTests.NewDataFolder(), true);
        // A five-second buff keeps the test short. The waits below, three seconds still active and
        // then off within four more, are sized to it.
        GoldBuffHandler.Instance.BuffDuration = 5f;
        float baseMultiplier = GameManager.Instance.GameVariables.AllGoldMultiplier;
        // Sets the enemy level to the gold buff's minimum distance requirement from the config.
        EnemyShipManager.Instance.LevelData.SetLevel(GameManager.Instance.Config.GameConstants.GoldBuffMinimumDistanceRequirement);
        EngineLoop.Run(0.5f, FrameTime);

        Assert.True(Program.Click("Canvas/InGameScreen/GoldBuffButton"), "no gold buff button");
        // The right button starts the ad, and the middle button, which collects the buff, appears
        // once the ad has finished.
        Assert.True(Press(PopUpManager.Instance.goldBuffWindow.rightButton), "no ad button");
        Assert.True(StartTests.RunUntil(() => PopUpManager.Instance.goldBuffWindow.middleButton.gameObject.activeInHierarchy, 5f), "the ad did not finish");
        Assert.True(Press(PopUpManager.Instance.goldBuffWindow.middleButton));
        Assert.True(GoldBuffHandler.Instance.IsBuffActive);
        // The buff is additive: a base of 1 with a BuffMultiplier of 1 gives 2.
        Assert.Equal(baseMultiplier + GoldBuffHandler.Instance.BuffMultiplier, GameManager.Instance.GameVariables.AllGoldMultiplier);

        EngineLoop.Run(3f, FrameTime);
        Assert.True(GoldBuffHandler.Instance.IsBuffActive);
        Assert.True(StartTests.RunUntil(() => !GoldBuffHandler.Instance.IsBuffActive, 4f), "the buff did not end");
        // When the buff ends, the multiplier returns exactly to its value from before the buff.
        Assert.Equal(baseMultiplier, GameManager.Instance.GameVariables.AllGoldMultiplier);
        StartTests.AssertNoErrors(log);
    }

    /// <summary>
    /// True for a pixel at least 50 pixels inside the 1080x1920 display.
    /// </summary>
    static bool OnScreen(Vector3 p)
    {
        return p.x > 50f && p.x < 1030f && p.y > 50f && p.y < 1870f;
    }

    /// <summary>The pixel of the 1080x1920 display where the camera shows a world point.</summary>
    static Vector3 Shown(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToViewportPoint(world);
        return new Vector3(p.x * Screen.currentResolution.width, p.y * Screen.currentResolution.height, 0f);
    }

    /// <summary>Taps the first comet on screen where the display shows it, after a tap beside it that misses.</summary>
    static QTE TapComet()
    {
        QTE comet = QTEManager.Instance.ActiveQTES[0];
        Assert.True(StartTests.RunUntil(() => OnScreen(Shown(comet.transform.position)), 15f), "the comet stayed off screen");
        Program.Tap(Shown(comet.transform.position) + new Vector3(0f, -300f, 0f));
        Assert.True(comet.TappedTimer < 0f, "a tap beside the comet collected it");
        Program.Tap(Shown(comet.transform.position));
        return comet;
    }

    [Fact]
    public void CometsSpawnOnTimeAndPayOutOrConsoleAdCometsAfterTheAd()
    {
        StringWriter log = StartTests.CaptureLog();
        StartTests.Boot(StartTests.NewDataFolder(), true);
        float start = Time.time;
        // Comets come from distance 50 on, each tick with the spawn rate's chance in percent: a
        // player this far with the comet technologies maxed.
        EnemyShipManager.Instance.LevelData.SetLevel(GameManager.Instance.Config.GameConstants.QTEPremiumMinimumDistance);
        // A spawn rate of 100 gives every tick a comet, so comets come as soon as the spawn timer
        // allows.
        GameManager.Instance.GameBonuses.BonusQTESpawnRate = 100f;
        StartTests.TapUntil(() => EnemyShipManager.Instance.EnemyShipObject.HasSpawned, "no enemy");
        float first = GameManager.Instance.Config.GameConstants.QTEMinimumSpawnTime;
        Assert.True(StartTests.RunUntil(() => QTEManager.Instance.ActiveQTES.Count > 0, first + 5f), "no comet came");
        // A comet may come up to three seconds before the minimum spawn time and still pass.
        Assert.True(Time.time - start >= first - 3f, "the comet came early");

        // A free comet pays at once; an offer waits for the player.
        double gold = CurrencyManager.Instance.Gold.Hidden + CurrencyManager.Instance.Crystals.Hidden;
        QTE comet = TapComet();
        Assert.True(comet.TappedTimer >= 0f, "the tap missed the comet");
        // When the comet opened an offer window instead of paying, the left button declines it so
        // that the comet still resolves.
        if (PopUpManager.Instance.activeWindow != null && PopUpManager.Instance.activeWindow.gameObject.activeSelf)
        {
            Assert.True(PopUpManager.Instance.activeWindow.leftButton.Click());
        }
        Assert.True(StartTests.RunUntil(() => CurrencyManager.Instance.Gold.Hidden + CurrencyManager.Instance.Crystals.Hidden > gold
            || AbilityManager.Instance.Abilities.Any(a => a.CurrentAbilityState == AbilityState.Effect), 5f), "the comet paid nothing");
        Assert.True(StartTests.RunUntil(() => QTEManager.Instance.ActiveQTES.Count == 0, 2f), "the comet stayed");

        // Ad comets: dismissing pays the consolation and the comet leaves; accepting pays after the ad:
        // gold, the golden enemy (its ability), crystals, the golden nova (its ability).
        PopUpManager popups = PopUpManager.Instance;
        // GoldenReward comes twice, first declined for the consolation and then accepted. Every
        // other type is accepted once.
        var offers = new[] { (AdQTEType.GoldenReward, popups.goldQTEWindow, false), (AdQTEType.GoldenReward, popups.goldQTEWindow, true),
            (AdQTEType.GoldenEnemy, popups.goldCarrierWindow, true), (AdQTEType.Crystals, popups.crystalsQTEWindow, true),
            (AdQTEType.GoldenNova, popups.goldenNovaWindow, true) };
        foreach ((AdQTEType type, PopUpWindow window, bool accept) in offers)
        {
            // AdTypeToSpawn makes the next comet carry the given ad type, and at the full spawn
            // rate it comes within a second.
            QTEManager.Instance.AdTypeToSpawn = type;
            Assert.True(StartTests.RunUntil(() => QTEManager.Instance.ActiveQTES.Count > 0, 1f));
            TapComet();
            Assert.True(window.gameObject.activeSelf, "no comet offer: " + type);
            gold = CurrencyManager.Instance.Gold.Hidden;
            double crystals = Crystals.Hidden;
            int ads = AdsManager.Instance.adsShownThisSession;
            if (accept)
            {
                Assert.True(window.rightButton.Click());
                Assert.True(StartTests.RunUntil(() => window.middleButton.gameObject.activeInHierarchy, 5f), "the ad did not finish: " + type);
                // Exactly one more ad must have been counted for each accepted offer.
                Assert.Equal(ads + 1, AdsManager.Instance.adsShownThisSession);
                Assert.True(window.middleButton.Click());
            }
            else
            {
                Assert.True(window.leftButton.Click());
            }
            if (type == AdQTEType.GoldenEnemy)
            {
                Assert.True(StartTests.RunUntil(() => EnemyShipManager.Instance.CurrentEnemyType == EnemyType.GoldenEnemy && EnemyShipManager.Instance.EnemyShipObject.HasSpawned, 10f),
                    "no golden enemy came");
                Assert.Equal(AbilityState.Effect, AbilityManager.Instance.GoldenEnemyAbility.CurrentAbilityState);
            }
            else if (type == AdQTEType.GoldenNova)
            {
                Assert.Equal(AbilityState.Effect, AbilityManager.Instance.SpiritBombAbility.CurrentAbilityState);
            }
            else if (type == AdQTEType.Crystals)
            {
                Assert.True(StartTests.RunUntil(() => Crystals.Hidden > crystals, 5f), "no crystals paid");
            }
            else
            {
                Assert.True(StartTests.RunUntil(() => CurrencyManager.Instance.Gold.Hidden > gold, 5f), "no payout, accepted: " + accept);
            }
            // Both the comet and its window must be gone before the next offer is forced.
            Assert.True(StartTests.RunUntil(() => QTEManager.Instance.ActiveQTES.Count == 0 && !window.gameObject.activeSelf, 2f), "the comet stayed: " + type);
        }

        // Without the technologies about one tick in three brings a comet: one in a few minutes.
        GameManager.Instance.GameBonuses.BonusQTESpawnRate = 0f;
        // SpawnQTE is called directly, with no frames between calls. At about one in three the
        // expected count is near 33, and the assertion allows as few as 15.
        for (int i = 0; i < 100; i++)
        {
            QTEManager.Instance.SpawnQTE();
        }
        Assert.True(QTEManager.Instance.ActiveQTES.Count >= 15, "comets in 100 ticks: " + QTEManager.Instance.ActiveQTES.Count);
        StartTests.AssertNoErrors(log);
    }

    [Fact]
    public void IntroOfferComesAtTheTitleDataDistanceAndCountsDown()
    {
        StringWriter log = StartTests.CaptureLog();
        StartTests.Boot(StartTests.NewDataFolder(), true);
        // The required distance is 50, the value the title data gives.
        Assert.Equal(50, IntroOfferHandler.Instance.DistanceRequired);
        EnemyShipManager.Instance.LevelData.SetLevel(IntroOfferHandler.Instance.DistanceRequired - 1);
        EngineLoop.Run(0.5f, FrameTime);
        // At one below the required distance the offer button is not active, so Click returns
        // false.
        Assert.False(Program.Click("Canvas/InGameScreen/OfferButton"), "the offer came too early");

        EnemyShipManager.Instance.LevelData.SetLevel(IntroOfferHandler.Instance.DistanceRequired);
        EngineLoop.Run(0.5f, FrameTime);
        Assert.True(Program.Click("Canvas/InGameScreen/OfferButton"), "no offer button");
        EngineLoop.Run(0.5f, FrameTime);
        TMP_Text timeLeft = BaseScene.IntroBundleOfferPopup.TimeLeftText;
        Assert.True(BaseScene.IntroBundleOfferPopup.gameObject.activeInHierarchy, "no offer popup");
        // The countdown starts a second under a full day, and two seconds of frames later it shows
        // 23:59:57.
        Assert.EndsWith("23:59:59", timeLeft.text);
        EngineLoop.Run(2f, FrameTime);
        Assert.EndsWith("23:59:57", timeLeft.text);
        StartTests.AssertNoErrors(log);
    }
}
