/*
 * Drives one tappable comet. StartQTE mirrors its spline when needed, flies it along the path,
 * registers it with QTEManager and listens for screen taps, and a tap within CollectionDistance
 * calls CollectQTE. CollectQTE picks a category (premium; ad-backed when an ad is ready; otherwise
 * free). Unless a setter already fixed the subtype, it then makes a weighted random pick from that
 * category's config list. Premium and ad subtypes open a popup whose middle button calls
 * RewardQTE, while free subtypes call RewardQTE at once. RewardQTE grants the reward and ends in
 * DestroyQTE, which clears the subtypes and returns the object to the "QTE" pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;

public class QTE : MonoBehaviour
{
    /// <summary>
    /// World-space radius around the comet within which a tap counts as a hit; ScreenTapped
    /// compares it with Vector3.Distance.
    /// </summary>
    public float CollectionDistance;

    /// <summary>
    /// Local-space waypoints used for a left-to-right pass; StartQTE works on a copied array and
    /// negates x for the other direction, so this list is left unchanged.
    /// </summary>
    public List<Vector3> SplinePoints;

    /// <summary>
    /// While the comet flies, PremiumFX shows for premium comets and FreeFX for all others;
    /// CollectQTE hides both on tap.
    /// </summary>
    public Transform PremiumFX;
    public Transform FreeFX;
    private bool _isPremium;
    private bool IsFreeQTE;
    /// <summary>
    /// None means the subtype has not been chosen yet, and CollectQTE then rolls one; StartQTE and
    /// DestroyQTE reset all three.
    /// </summary>
    private PremiumQTEType PremiumType;
    private AdQTEType AdType;
    private FreeQTEType FreeType;
    /// <summary>
    /// Cleared by StartQTE and set only through SetFreeType, so SetFreeType must run after StartQTE
    /// for the flag to survive; it adds an extra analytics event on free collection.
    /// </summary>
    public bool IsPredefinedQTE;
    /// <summary>
    /// Seconds since StartQTE, sent as the value of each "Tapped" analytics event.
    /// </summary>
    private float AliveTimer;
    /// <summary>
    /// -1 means not tapped yet. CollectQTE sets it to 0 and Update then counts it up, so RewardQTE
    /// reports the time between tap and acceptance.
    /// </summary>
    public float TappedTimer;

    bool isPremium
    {
        get
        {
            return _isPremium;
        }
    }

    /// <summary>
    /// Tap handler attached by StartQTE and detached on collect or destroy, so each flight can be
    /// collected once. The tap position is compared with the comet's world position; for example,
    /// with CollectionDistance 1.5, a tap 1.2 units away collects it.
    /// </summary>
    private void ScreenTapped(Vector3 tapPos)
    {
        if (Vector3.Distance(transform.position, tapPos) <= CollectionDistance)
        {
            CollectQTE();
        }
    }

    /// <summary>
    /// Prepares a pooled instance for a new flight. Because it resets every subtype and the
    /// predefined flag, SetPremiumType, SetAdType and SetFreeType only take effect when called
    /// after it.
    /// </summary>
    public void StartQTE(bool isPremium, bool isLeftToRight, bool isFreeQTE = false)
    {
        Singleton<InputHandler>.Instance.OnScreenTappedEvent += ScreenTapped;
        PremiumType = PremiumQTEType.None;
        AdType = AdQTEType.None;
        FreeType = FreeQTEType.None;
        // With sign -1 a waypoint (3, 2, 0) becomes (-3, 2, 0), mirroring the whole path across
        // the local y axis.
        int sign = isLeftToRight ? 1 : -1;
        Vector3[] points = SplinePoints.ToArray();
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = new Vector3(points[i].x * sign, points[i].y, points[i].z);
        }
        // Places the comet on the first waypoint so the flight does not begin from wherever the
        // pooled object was left.
        transform.localPosition = points[0];
        // Thirty-second linear flight through the waypoints, oriented slightly ahead along the
        // path; if the comet is never tapped, completion calls DestroyQTE.
        transform.DOLocalPath(points, 30.0f).SetLookAt(0.01f, Vector3.back, Vector3.right).SetEase(Ease.Linear).OnComplete(DestroyQTE);
        // Removed again only inside DestroyQTE, together with the pool despawn.
        Singleton<QTEManager>.Instance.ActiveQTES.Add(this);
        _isPremium = isPremium;
        IsFreeQTE = isFreeQTE;
        PremiumFX.gameObject.SetActive(_isPremium);
        FreeFX.gameObject.SetActive(!_isPremium);
        AliveTimer = 0;
        TappedTimer = -1;
        IsPredefinedQTE = false;
    }

    /// <summary>
    /// TappedTimer stays at -1 and does not advance until CollectQTE starts it.
    /// </summary>
    private void Update()
    {
        AliveTimer += Time.deltaTime;
        if (TappedTimer >= 0)
        {
            TappedTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// A preset subtype makes CollectQTE skip the random roll for that category.
    /// </summary>
    public void SetPremiumType(PremiumQTEType type)
    {
        PremiumType = type;
    }

    public void SetAdType(AdQTEType type)
    {
        AdType = type;
    }

    public void SetFreeType(FreeQTEType type, bool isPredefined)
    {
        FreeType = type;
        IsPredefinedQTE = isPredefined;
    }

    /// <summary>
    /// Resolves a hit: chooses a category and subtype, then either opens a popup or grants the
    /// reward at once, and stops the comet.
    /// </summary>
    public void CollectQTE()
    {
        // Raised first, for every collection regardless of category.
        if(Singleton<QTEManager>.Instance.OnQTECollectedEvent != null)
        {
            Singleton<QTEManager>.Instance.OnQTECollectedEvent();
        }
        // Detached here so further taps on the halted comet cannot collect it again.
        Singleton<InputHandler>.Instance.OnScreenTappedEvent -= ScreenTapped;
        // Weighted pick over 0..100: each loop walks its entries in order, taking the first whose
        // Chance covers the remaining roll and subtracting each skipped Chance. With chances 50,
        // 30, 20 and a roll of 65, the first entry fails (65 > 50), the roll becomes 15, and 15 <=
        // 30 selects the second entry.
        float roll = UnityEngine.Random.Range(0f, 100f);
        // Category precedence: premium first; then ad when an ad is ready and the comet was not
        // started as free; otherwise free.
        if (_isPremium)
        {
            if (PremiumType == PremiumQTEType.None)
            {
                for (int i = 0; i < Singleton<QTEManager>.Instance.Config.PremiumQTE.Count; i++)
                {
                    if (roll <= Singleton<QTEManager>.Instance.Config.PremiumQTE[i].Chance)
                    {
                        // An entry is unlocked at or past its MinimumDistance level, or once
                        // research level is above 0. A locked entry still has its Chance
                        // subtracted, which leaves the roll at or below 0, so the pick falls
                        // through to a later unlocked entry; in the 50/30/20 example, a locked
                        // second entry passes a roll of -15 to the third.
                        if(Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel >= Singleton<QTEManager>.Instance.Config.PremiumQTE[i].MinimumDistance ||
                            Singleton<ResearchHandler>.Instance.ResearchLevel > 0)
                        {
                            PremiumType = Singleton<QTEManager>.Instance.Config.PremiumQTE[i].Type;
                            break;
                        }
                    }
                    roll -= Singleton<QTEManager>.Instance.Config.PremiumQTE[i].Chance;
                }
            }
            // Each popup's middle button gets RewardQTE as a listener. The comet stays spawned,
            // with its tween killed below, until RewardQTE runs.
            switch (PremiumType)
            {
                // This is reached when the chances sum to less than the roll, or when every
                // matching entry is locked. No popup opens in that case, so the comet leaves.
                case PremiumQTEType.None:
                    Debug.LogError("Roll was incorrect. Check Algorithm");
                    DestroyQTE();
                    break;
                case PremiumQTEType.GoldBurst:
                    // The displayed amount is the enemy ship gold value times GoldBurstMultiplier;
                    // the actual grant happens through the shop item in RewardQTE.
                    Singleton<PopUpManager>.Instance.goldPayloadWindow.Show(PopupState.State_1, (Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue() * Singleton<GameManager>.Instance.Config.GameConstants.GoldBurstMultiplier).DoubleToFormattedString(), string.Empty);
                    Singleton<PopUpManager>.Instance.goldPayloadWindow.middleButton.onClick.AddListener(RewardQTE);
                    break;
                case PremiumQTEType.AbilityUse:
                    Singleton<PopUpManager>.Instance.refreshPayloadWindow.Show(PopupState.State_1, string.Empty, string.Empty);
                    Singleton<PopUpManager>.Instance.refreshPayloadWindow.middleButton.onClick.AddListener(RewardQTE);
                    break;
                case PremiumQTEType.AutoTapper:
                    Singleton<PopUpManager>.Instance.tapperPayloadWindow.Show(PopupState.State_1, string.Empty, string.Empty);
                    Singleton<PopUpManager>.Instance.tapperPayloadWindow.middleButton.onClick.AddListener(RewardQTE);
                    break;

            }
            // The subtype name is appended to the event key, for example
            // "QTEEvent:PremiumQTETappedGoldBurst".
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("QTEEvent:PremiumQTETapped" + PremiumType.ToString(), AliveTimer);
        }
        else if (Singleton<AdsManager>.Instance.IsAdReady() && !IsFreeQTE)
        {
            if (AdType == AdQTEType.None)
            {
                for (int i = 0; i < Singleton<QTEManager>.Instance.Config.AdQTE.Count; i++)
                {
                    if (roll <= Singleton<QTEManager>.Instance.Config.AdQTE[i].Chance)
                    {
                        if (Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel >= Singleton<QTEManager>.Instance.Config.AdQTE[i].MinimumDistance ||
                            Singleton<ResearchHandler>.Instance.ResearchLevel > 0)
                        {
                            // A GoldenNova pick is dropped while the SpiritBomb ability is in its
                            // Effect state. The break then ends the roll with AdType still None,
                            // which becomes GoldenReward below.
                            if (Singleton<QTEManager>.Instance.Config.AdQTE[i].Type == AdQTEType.GoldenNova && Singleton<AbilityManager>.Instance.SpiritBombAbility.CurrentAbilityState == AbilityState.Effect)
                            {
                                AdType = AdQTEType.None;
                            }
                            else
                            {
                                AdType = Singleton<QTEManager>.Instance.Config.AdQTE[i].Type;
                            }
                            break;
                        }
                    }
                    roll -= Singleton<QTEManager>.Instance.Config.AdQTE[i].Chance;
                }
            }
            // This fallback also covers a roll beyond the sum of chances or all matching entries
            // locked, so an ad comet always offers a reward.
            if (AdType == AdQTEType.None)
            {
                AdType = AdQTEType.GoldenReward;
            }
            switch (AdType)
            {
                case AdQTEType.GoldenEnemy:
                    Singleton<PopUpManager>.Instance.goldCarrierWindow.Show(PopupState.State_1, Singleton<AbilityManager>.Instance.GoldenEnemyAbility.EffectiveCooldownTime.ToString(), string.Empty);
                    Singleton<PopUpManager>.Instance.goldCarrierWindow.middleButton.onClick.AddListener(RewardQTE);
                    break;
                case AdQTEType.GoldenNova:
                    // The nova payout is the ship gold value scaled by the ability's stat taken as
                    // a percent, with a floor of 1; for example, gold value 500 and stat 20 give
                    // 500 × 0.2 = 100.
                    double value = Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue() * ((float)Singleton<AbilityManager>.Instance.SpiritBombAbility.CurrentStatValue / 100.0f);
                    if (value < 1)
                    {
                        value = 1;
                    }
                    Singleton<PopUpManager>.Instance.goldenNovaWindow.Show(PopupState.State_1, (value).DoubleToFormattedString(), string.Empty);
                    Singleton<PopUpManager>.Instance.goldenNovaWindow.middleButton.onClick.AddListener(RewardQTE);
                    break;
                case AdQTEType.Crystals:
                    Singleton<PopUpManager>.Instance.crystalsQTEWindow.Show(PopupState.State_1, string.Empty, string.Empty);
                    Singleton<PopUpManager>.Instance.crystalsQTEWindow.middleButton.onClick.AddListener(RewardQTE);
                    break;
                case AdQTEType.GoldenReward:
                    Singleton<PopUpManager>.Instance.goldQTEWindow.Show(PopupState.State_1, (Singleton<GameManager>.Instance.Config.GameConstants.QTEGoldPayoutWithADMultiplier * Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue()).DoubleToFormattedString(), string.Empty);
                    Singleton<PopUpManager>.Instance.goldQTEWindow.middleButton.onClick.AddListener(RewardQTE);
                    break;
            }
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("QTEEvent:AdQTETapped" + AdType.ToString(), AliveTimer);
        }
        else
        {
            // Free comets show no popup; every free subtype is granted immediately through
            // RewardQTE.
            if(FreeType == FreeQTEType.None)
            {
                for (int i = 0; i < Singleton<QTEManager>.Instance.Config.FreeQTE.Count; i++)
                {
                    if (roll <= Singleton<QTEManager>.Instance.Config.FreeQTE[i].Chance)
                    {
                        if (Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel >= Singleton<QTEManager>.Instance.Config.FreeQTE[i].MinimumDistance ||
                            Singleton<ResearchHandler>.Instance.ResearchLevel > 0)
                        {
                            FreeType = Singleton<QTEManager>.Instance.Config.FreeQTE[i].Type;
                            // An ability reward is dropped when that ability is already in its
                            // Effect state. The loop then ends with FreeType None, so the comet
                            // falls back to GoldenReward below.
                            switch (FreeType)
                            {
                                case FreeQTEType.NuclearSalvo:
                                    if(Singleton<AbilityManager>.Instance.MissileSalvoAbility.CurrentAbilityState == AbilityState.Effect)
                                    {
                                        FreeType = FreeQTEType.None;
                                    }
                                    break;
                                case FreeQTEType.OverDrive:
                                    if (Singleton<AbilityManager>.Instance.BuffAbility.CurrentAbilityState == AbilityState.Effect)
                                    {
                                        FreeType = FreeQTEType.None;
                                    }
                                    break;
                                case FreeQTEType.DisruptorField:
                                    if (Singleton<AbilityManager>.Instance.DebuffAbility.CurrentAbilityState == AbilityState.Effect)
                                    {
                                        FreeType = FreeQTEType.None;
                                    }
                                    break;
                                case FreeQTEType.TwinDragon:
                                    if (Singleton<AbilityManager>.Instance.DoubleAttackAbility.CurrentAbilityState == AbilityState.Effect)
                                    {
                                        FreeType = FreeQTEType.None;
                                    }
                                    break;

                            }
                            break;
                        }
                    }
                    roll -= Singleton<QTEManager>.Instance.Config.FreeQTE[i].Chance;
                }
            }
            if (FreeType == FreeQTEType.None)
            {
                FreeType = FreeQTEType.GoldenReward;
            }
            switch (FreeType)
            {
                case FreeQTEType.NuclearSalvo:
                case FreeQTEType.OverDrive:
                case FreeQTEType.DisruptorField:
                case FreeQTEType.TwinDragon:
                case FreeQTEType.Crystals:
                case FreeQTEType.GoldenReward:
                    RewardQTE();
                    break;
            }
            // Predefined comets send this event in addition to the general free event.
            if (IsPredefinedQTE)
            {
                Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("QTEEvent:PredefinedQTETapped" + FreeType.ToString(), AliveTimer);
            }
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("QTEEvent:FreeQTETapped" + FreeType.ToString(), AliveTimer);
        }
        // Kills the path tween so the comet halts where it was tapped; a killed DOTween tween does
        // not fire OnComplete, so DestroyQTE is not triggered while a popup is open.
        transform.DOKill();
        PremiumFX.gameObject.SetActive(false);
        FreeFX.gameObject.SetActive(false);
        Dictionary<string, object> dict = new Dictionary<string, object>();
        if (PremiumType != PremiumQTEType.None)
        {
            dict.Add("Type", "Premium");
            dict.Add("SubType", PremiumType.ToString());
        }
        else if (AdType != AdQTEType.None)
        {
            dict.Add("Type", "Ad");
            dict.Add("SubType", AdType.ToString());
        }
        else
        {
            dict.Add("Type", "Free");
            dict.Add("SubType", FreeType.ToString());
        }
        // Starts the acceptance timer that RewardQTE reports.
        TappedTimer = 0;
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_QTE_TAP);
    }

    /// <summary>
    /// Runs the premium, ad and free switches in turn, granting the reward for each subtype that is
    /// not None, then despawns the comet. Popup buttons call it for premium and ad comets, and
    /// CollectQTE calls it directly for free ones.
    /// </summary>
    public void RewardQTE()
    {
        if (PremiumType != PremiumQTEType.None)
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("QTEEvent:PremiumQTEAccepted" + PremiumType.ToString(), TappedTimer);
        }
        switch (PremiumType)
        {
            case PremiumQTEType.GoldBurst:
                Debug.Log("Premium QTE Reward : Gold Burst");
                Singleton<ShopManager>.Instance.ShopItems.Find(item => item.Type == ShopItemType.GoldBurst).UseItem(true, false);
                // These three events record distance level, research level and visible crystal
                // balance at the moment the gold shipment is taken.
                Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("ShopEvent:GoldShipmentBoughtDistance", (float)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel);
                Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("ShopEvent:GoldShipmentBoughtResearch", (float)Singleton<ResearchHandler>.Instance.ResearchLevel);
                Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("ShopEvent:GoldShipmentBoughtCrystals", (float)Singleton<CurrencyManager>.Instance.Crystals.Visual);
                Singleton<PopUpManager>.Instance.goldPayloadWindow.Hide();
                break;
            case PremiumQTEType.AbilityUse:
                Debug.Log("Premium QTE Reward : All Ability Used");
                
                // Costs 75 crystals, checked against the Visual balance. On success every ability
                // in AbilityManager gets UsePremiumAbility. Otherwise the no-crystals popup
                // appears and the method returns before hiding the refresh window and before
                // DestroyQTE, so the comet stays spawned with its popup open.
                if (Singleton<CurrencyManager>.Instance.Crystals.Visual >= 75)
                {
                    Singleton<CurrencyManager>.Instance.Crystals.Decrement(75);
                    foreach (AbilityBase ability in Singleton<AbilityManager>.Instance.Abilities)
                    {
                        ability.UsePremiumAbility();
                    }
                }
                else
                {
                    Singleton<PopUpManager>.Instance.ShowNoCrystalsPopup();
                    return;
                }
                    Singleton<PopUpManager>.Instance.refreshPayloadWindow.Hide();
                break;
            case PremiumQTEType.AutoTapper:
                Debug.Log("Premium QTE Reward : Auto Tapper Started");
                Singleton<ShopManager>.Instance.ShopItems.Find(item => item.Type == ShopItemType.AutoTapper).UseItem(true, false);
                Singleton<PopUpManager>.Instance.tapperPayloadWindow.Hide();
                break;
        }
        if (AdType != AdQTEType.None)
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("QTEEvent:AdQTEAccepted" + AdType.ToString(), TappedTimer);
        }
        switch (AdType)
        {
            case AdQTEType.GoldenEnemy:
                    Debug.Log("Ad QTE Reward : Golden Enemy Spawn");
                    Singleton<AbilityManager>.Instance.GoldenEnemyAbility.UseAbility();
                    Singleton<PopUpManager>.Instance.goldCarrierWindow.Hide();
                break;
            case AdQTEType.GoldenNova:
                Debug.Log("Ad QTE Reward : Spirit Bomb Ability");
                Singleton<AbilityManager>.Instance.SpiritBombAbility.UseSastaAbility();
                Singleton<PopUpManager>.Instance.goldenNovaWindow.Hide();
                break;
            case AdQTEType.Crystals:
                Debug.Log("Ad QTE Reward : Crystals");
                // The number of crystals comes from QTEPremiumPayoutWithADMultiplier; they burst
                // from the comet's position toward the bottom panel's DPS text position.
                Singleton<CrystalSpawner>.Instance.ExplodeFromPosition(Singleton<GameManager>.Instance.Config.GameConstants.QTEPremiumPayoutWithADMultiplier, transform.position, Singleton<UIManager>.Instance.bottomPanel.menuBtns.dpsTxtPosition);
                Singleton<PopUpManager>.Instance.crystalsQTEWindow.Hide();
                break;
            case AdQTEType.GoldenReward:
                Debug.Log("Ad QTE Reward : Gold");
                Singleton<CoinSpawner>.Instance.Explode((Singleton<GameManager>.Instance.Config.GameConstants.QTEGoldPayoutWithADMultiplier * Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue()), -1);
                Singleton<PopUpManager>.Instance.goldQTEWindow.Hide();
                break;
        }
        switch (FreeType)
        {
            case FreeQTEType.NuclearSalvo:
                Debug.Log("Free QTE Reward : Missile Salvo Ability");
                Singleton<AbilityManager>.Instance.MissileSalvoAbility.UseSastaAbility();
                break;
            case FreeQTEType.OverDrive:
                Debug.Log("Free QTE Reward : Buff Ability");
                Singleton<AbilityManager>.Instance.BuffAbility.UseSastaAbility();
                break;
            case FreeQTEType.DisruptorField:
                Debug.Log("Free QTE Reward : Debuff Ability");
                Singleton<AbilityManager>.Instance.DebuffAbility.UseSastaAbility();
                break;
            case FreeQTEType.TwinDragon:
                Debug.Log("Free QTE Reward : Double Attack Ability");
                Singleton<AbilityManager>.Instance.DoubleAttackAbility.UseSastaAbility();
                break;
            case FreeQTEType.Crystals:
                Debug.Log("Free QTE Reward : Crystals");
                Singleton<CrystalSpawner>.Instance.ExplodeFromPosition(Singleton<GameManager>.Instance.Config.GameConstants.QTEPremiumPayoutWithoutADMultiplier, transform.position, Singleton<UIManager>.Instance.bottomPanel.menuBtns.dpsTxtPosition);
                // Free crystal and gold rewards also show a buff-panel notice with its icon
                // hidden. It fades in over 0.15 s, fades out over 0.15 s after a 2.5 s delay, then
                // despawns.
                BuffPanelElement crystalElement = Singleton<AbilityManager>.Instance.buffPanel.SpawnBuffElement();
                crystalElement.icon.enabled = false;
                // "<sprite=0>" is a TextMeshPro rich-text tag that inlines sprite 0 of the active
                // sprite asset before the amount.
                crystalElement.text.text = "+ <sprite=0> " + Singleton<GameManager>.Instance.Config.GameConstants.QTEPremiumPayoutWithoutADMultiplier.ToString();
                crystalElement.canvasGrp.DOFade(1.0f, 0.15f);
                crystalElement.canvasGrp.DOFade(0.0f, 0.15f).SetDelay(2.5f).OnComplete(crystalElement.Despawn);
                break;
            case FreeQTEType.GoldenReward:
                Debug.Log("Free QTE Reward : Gold");
                // Gold payout is QTEGoldPayoutWithoutADMultiplier times the enemy ship gold value;
                // for example, 3 × 200 = 600, which is shown formatted after "<sprite=1>".
                double goldValue = Singleton<GameManager>.Instance.Config.GameConstants.QTEGoldPayoutWithoutADMultiplier * Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue();
                Singleton<CoinSpawner>.Instance.Explode(goldValue, -1);
                BuffPanelElement goldElement = Singleton<AbilityManager>.Instance.buffPanel.SpawnBuffElement();
                goldElement.icon.enabled = false;
                goldElement.text.text = "+ <sprite=1> " + goldValue.DoubleToFormattedString();
                goldElement.canvasGrp.DOFade(1.0f, 0.15f);
                goldElement.canvasGrp.DOFade(0.0f, 0.15f).SetDelay(2.5f).OnComplete(goldElement.Despawn);
                break;
        }
        // Last step, because DestroyQTE resets the subtypes this method reads.
        DestroyQTE();
    }

    /// <summary>
    /// Ends a flight, whether from RewardQTE or from the path tween completing. Removing a handler
    /// that is not attached has no effect in C#, so unsubscribing again after CollectQTE does
    /// nothing. Resetting the subtypes gives the pooled instance a clean start on its next spawn.
    /// </summary>
    public void DestroyQTE()
    {
        Singleton<InputHandler>.Instance.OnScreenTappedEvent -= ScreenTapped;
        PremiumType = PremiumQTEType.None;
        AdType = AdQTEType.None;
        FreeType = FreeQTEType.None;
        // The IsSpawned check makes a repeated call do nothing, and ActiveQTES removal happens
        // only together with an actual despawn.
        if (PoolManager.Pools["QTE"].IsSpawned(transform))
        {
            PoolManager.Pools["QTE"].Despawn(transform);
            Singleton<QTEManager>.Instance.ActiveQTES.Remove(this);
        }
    }
}
