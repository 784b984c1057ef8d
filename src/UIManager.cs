/*
 * Central UI singleton that owns references to every major panel and coordinates them. Init
 * prepares DOTween and the panels. ShowInGameUI and HideInGameUI slide the in-game panels in and
 * out, and both are blocked while the ability panel is still tweening. When the ability panel
 * finishes entering, OnUILoadedEvent fires and isIn becomes true. Other methods toggle individual
 * panels, run boss banners, and spawn pooled damage text and feedback objects from the "UIPool"
 * and "FeedbackPool" pools.
 */
using DG.Tweening;
using PathologicalGames;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : Singleton<UIManager>
{
    public TopPanel topPanel;                           //Score, boss health
    public BottomPanel bottomPanel;                     //Upgrade, settings, user stats
    public RectTransform abilityPanel;                  //Player Ability Panel
    public RectTransform coinImage;                     //Coin
    public GameObject homeScreen;                       //Title, play, shop, stats
    public InGameScreen inGameScreen;
    public UpgradePanel upgradePanel;                   //When player gets an upgrade
    [SerializeField] GameObject FloatingTextPrefab;
    [SerializeField] GameObject AbilityDamageTextPrefab;
    [SerializeField] RectTransform bossBanner;
    [SerializeField] TextMeshProUGUI bannerTxt;
    [SerializeField] GameObject CoinSpawnerPrefab;
    [SerializeField] FleetShipPanel fleetShipPanel;
    [SerializeField] Transform feedbackObjPrefab;
    [SerializeField] FleetShipFeedbackObj feedbackObj;
    [SerializeField] Transform abilityFeedbackObj;
    [SerializeField] RectTransform abilityFeedbackHolder;

    public ModulePanel modulePanel;
    public DailyBossPanel dailyBossPanel;
    public MenuPanel menuPanel;
    public PayloadPanel payloadPanel;
    public IntroManager introManager;
    public LanguagePanel languagePanel;
    public DistanceMeter distMeter;
    public TechnologyPanel TechnologyPanel;

    //Reference to this Canvas's Rect
    private RectTransform selfRect;
    public ProcessingScreen AdTintPanel; 

    private bool _isIn = false;                         //Has user clicked start? i.e. are we still setting the stage - or actually in the game
    public bool isIn { get { return _isIn; } }         //Accessors

    /// <summary>
    /// Returns the long side divided by the short side, so the value is at least 1 in either
    /// orientation; a 1920 by 1080 rect gives about 1.78. The RectTransform is looked up on first
    /// use and then cached.
    /// </summary>
    public float screenAspect
    {
        get
        {
            if(selfRect==null)
                selfRect = GetComponent<RectTransform>();

            if (selfRect.rect.width > selfRect.rect.height)
                return selfRect.rect.width / selfRect.rect.height;
            else
                return selfRect.rect.height / selfRect.rect.width;
        }
    }

    public UnityEngine.UI.Button DebugPanelTrigger;
    [SerializeField] GameObject debugPanel;
    public bool IsDebug;

    /************************************************************/
    //Variables for Delegates
    public delegate void OnUILoaded();
    /// <summary>
    /// Static, so subscribers from any scene object are kept here and invoked only after the
    /// ability panel's entry tween completes.
    /// </summary>
    public static OnUILoaded OnUILoadedEvent;

    //OnUILoadedEvent Order:
    //CurrencyUI (Gems and Coins)
    //AbilityUI (Charge/Use/Cooldown)
    //ToggleableUI (Use Ability Button)
    //TopPanel (Score, Mission Text)
    //BottomPanel (Settings/Upgrade/Stats)
    //CameraController (Zooming)
    //Missions (Enabling/Disabling of different parts of the UI)
    //LeaderboardPanel (Leaderboard Flag)
    /************************************************************/

    //Reference to Button Feedback
    public RectTransform buttonFeedbackPrefab;

    [SerializeField] private Sprite _jeevesPotrait;

    public Sprite jeevesPotrait
    {
        get { return _jeevesPotrait; }
    }

    public void Init()
    {
        // Sets tween recycling on, safe mode off, and logging to errors only. It runs before any
        // panel Init so that the panels' tweens use these settings.
        DOTween.Init(true, false, LogBehaviour.ErrorsOnly);
        InitTechnologyPanel();
        bottomPanel.Init();
        dailyBossPanel.Init();
        topPanel.UpdateGold();
        bossBanner.gameObject.SetActive(false);
        // Every change in gold lets the bottom panel re-evaluate whether to show its upgrade
        // alert.
        Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent += bottomPanel.CheckForUpgradeAlert;
    }

    public void CompleteCurrentAnimations()
    {
        // PlayingTweens can return null when nothing is playing, hence the check. Completing a
        // tween also fires its OnComplete, so this can trigger OnAbilityEntered or banner cleanup
        // at once.
        var tweens = DOTween.PlayingTweens();
        if (tweens != null)
        {
            foreach (var t in tweens)
            {
                t.Complete();
            }
        }
    }

    public void ShowInGameUI()
    {
        // Returns early while the ability panel is still moving, so overlapping show and hide
        // calls cannot fight over its position.
        if (DOTween.IsTweening(abilityPanel))
            return;
        if (Singleton<QuestManager>.Instance.AllowBottomPanel)
            bottomPanel.GetIn();
        distMeter.GetIn();
        inGameScreen.GetIn();

        if (Singleton<QuestManager>.Instance.AllowEnemySpawning)
        {
            topPanel.GetIn();          
        }

        //Display Abilities
        Singleton<AbilityManager>.Instance.buffPanel.gameObject.SetActive(true); 
        // The ability panel slides to y 150 over 0.35 s after a 0.15 s delay. isIn stays false
        // until this tween completes.
        abilityPanel.GetComponent<RectTransform>().DOAnchorPosY(150, 0.35f).SetDelay(0.15f).OnComplete(OnAbilityEntered);

        if (!Singleton<QuestManager>.Instance.jeeves.appeared && Singleton<QuestManager>.Instance.activeQuestCount > 0)
        {
            Singleton<QuestManager>.Instance.jeeves.Show();
        }
    }

    void OnAbilityEntered()
    {
        // Listeners run before _isIn turns true, so while they run isIn still reads false.
        if (OnUILoadedEvent != null)
            OnUILoadedEvent();
        _isIn = true;
    }

    /// <summary>
    /// Unlike showing, hiding sets isIn to false immediately, while the panels are still sliding
    /// out.
    /// </summary>
    public void HideInGameUI(bool hideJeeves, bool hideDistanceMeter = true)
    {
        if (DOTween.IsTweening(abilityPanel))
            return;

        Singleton<PopUpManager>.Instance.CloseAllPopups();
        TechnologyPanel.researchWindow.Hide();
        topPanel.Remove();
        StartCoroutine(bottomPanel.Remove());
        inGameScreen.Remove();
        if(hideJeeves)
            Singleton<QuestManager>.Instance.jeeves.Hide();
        if (hideDistanceMeter)
            distMeter.Remove();
        Singleton<AbilityManager>.Instance.buffPanel.gameObject.SetActive(false);
        // Slides the ability panel down to y -500, below the position it enters at.
        abilityPanel.GetComponent<RectTransform>().DOAnchorPosY(-500, 0.5f);
        _isIn = false;
    }

    public void ShowUpgradeAnim(int upgradeNumber, string stateName)
    {
        upgradePanel.gameObject.SetActive(true);
        upgradePanel.ShowUpgrade(upgradeNumber, stateName);
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_UPGRADE);
    }

    public void ShowBossBanner(bool isMegaBoss)
    {
        // Resetting first kills any banner tween already running and puts the banner back at y
        // 450, so a new banner always restarts cleanly.
        DisableBanner();
        bossBanner.gameObject.SetActive(true);

        // The banner slides to y -390 in 0.5 s. HideBanner then fades it over 1 s after a 1 s
        // delay, and DisableBanner finally resets and deactivates it.
        bossBanner.DOAnchorPosY(-390, 0.5f).OnComplete(HideBanner);
        if (isMegaBoss)
            bannerTxt.text = Language.Get("GAME_NOTIF_MEGABOSS");
        else
            bannerTxt.text = Language.Get("GAME_NOTIF_BOSS");
    }

    public void ShowFleeingBanner()
    {
        DisableBanner();
        bossBanner.gameObject.SetActive(true);

        // Same sequence as the boss banner, but it stops lower, at y -450.
        bossBanner.DOAnchorPosY(-450, 0.5f).OnComplete(HideBanner);      
        bannerTxt.text = Language.Get("GAME_NOTIF_FLED");
    }

    void HideBanner()
    {
        bossBanner.GetComponent<CanvasGroup>().DOFade(0, 1).SetDelay(1).OnComplete(DisableBanner);
    }

    void DisableBanner()
    {
        bossBanner.DOKill();
        bossBanner.GetComponent<CanvasGroup>().DOKill();
        // y 450 is the start position that both banner slides animate down from.
        bossBanner.anchoredPosition = new Vector2(bossBanner.anchoredPosition.x, 450);
        bossBanner.GetComponent<CanvasGroup>().alpha = 1;
        bossBanner.gameObject.SetActive(false);
    }

    /// <summary>
    /// targetScale defaults to 0 and is passed through unchanged for the label to interpret.
    /// </summary>
    public void SpawnDamageText(string s, Vector3 pos, bool isCrit = false, float targetScale = 0)
    {
        Transform damageText = PoolManager.Pools["UIPool"].Spawn(FloatingTextPrefab.transform);
        damageText.GetComponent<FloatingTextLabel>().Play(s, pos, isCrit, targetScale);
    }

    public void SpawnAbilityDamageText(string s, Vector3 pos)
    {
        Transform damageText = PoolManager.Pools["UIPool"].Spawn(AbilityDamageTextPrefab.transform);
        damageText.GetComponent<FloatingTextLabel>().Play(s, pos, false);
    }

    public void SwitchTechnologyPanelState(bool newState)
    {
        this.TechnologyPanel.gameObject.SetActive(newState);
    }

    public void InitTechnologyPanel()
    {
        TechnologyPanel.Init();
    }

    public void ShowDebugPanel()
    {
        // Toggles only when IsDebug is set; otherwise the call does nothing.
        if(IsDebug)
        {
            if(debugPanel.activeInHierarchy)
                debugPanel.SetActive(false);
            else
                debugPanel.SetActive(true);
        }
    }

    public void ShowFleetPanel(FleetShip ship)
    {
        // Works as a toggle: calling it while the panel is open hides it and ignores the ship
        // argument.
        if (fleetShipPanel.gameObject.activeInHierarchy)
            HideFleetPanel();
        else
        {
            fleetShipPanel.gameObject.SetActive(true);
            fleetShipPanel.SetValues(ship);
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_FLEET_OPEN);
        }
    }

    public void HideFleetPanel()
    {
        fleetShipPanel.Hide();
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_FLEET_CLOSE);
    }

    public void ShowModulePanel(PlayerShip ship)
    {
        if (modulePanel.gameObject.activeInHierarchy)
            HideModulePanel();
        else
        {
            modulePanel.gameObject.SetActive(true);
            modulePanel.SetValues(ship);
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_MODULES_OPEN);
        }
    }

    public void HideModulePanel()
    {
        modulePanel.Hide();
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_MODULES_CLOSE);
    }

    public void ShowDailyBossPanel()
    {
        // The analytics event is raised on every call, including calls that close the panel, and
        // the button sound plays in both cases.
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("DailyBossEvent:WindowOpened", (int)Singleton<EnemyShipManager>.Instance.NumberOfDaysInARow);

        if (dailyBossPanel.gameObject.activeInHierarchy)
            HideDailyBossPanel();
        else
        {
            dailyBossPanel.gameObject.SetActive(true);
        }
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_BUTTON);
    }

    public void HideDailyBossPanel()
    {
        dailyBossPanel.Hide();
    }

    public void ShowMenuPanel()
    {
        if (menuPanel.gameObject.activeInHierarchy)
            HideMenuPanel();
        else
        {
            menuPanel.ShowMenu();
            // Opening the menu hides the bottom panel; HideMenuPanel only hides the menu itself.
            bottomPanel.Hide();
        }
    }

    public void HideMenuPanel()
    {
        menuPanel.HideMenu();
    }

    //Shows Generic Button Feedback
    public void ShowButtonFeedback(Transform parent)
    {
        // get from pool
        Transform buttonFeedback = PoolManager.Pools["FeedbackPool"].Spawn(buttonFeedbackPrefab.transform);
        // Positioned at the parent before being reparented, so the effect appears where the button
        // is.
        buttonFeedback.position = parent.position;
        buttonFeedback.parent = parent;

        // Despawns 0.25 s after the particle system's duration; a 1 s effect returns to the pool
        // at 1.25 s.
        PoolManager.Pools["FeedbackPool"].Despawn(buttonFeedback, buttonFeedback.GetComponent<ParticleSystem>().main.duration + 0.25f);
    }

    public void ShowFeedback(FeedbackType feedback, string msg = "")
    {
        Transform t = PoolManager.Pools["UIPool"].Spawn(feedbackObjPrefab);
        t.GetComponent<FeedbackObj>().ShowFeedback(feedback, msg);
    }

    public void ShowSectorLoadFeedback(Transform parent)
    {
        Transform t = PoolManager.Pools["UIPool"].Spawn(feedbackObjPrefab);
        t.GetComponent<FeedbackObj>().ShowFeedback(FeedbackType.SectorLoading, string.Empty);
        // Parented after ShowFeedback has run, so the object joins the given parent already
        // playing.
        t.SetParent(parent);
    }

    public void ShowAbilityFeedback(string txt, Color color, Color txtColor)
    {
        Transform t = PoolManager.Pools["UIPool"].Spawn(abilityFeedbackObj);
        t.GetComponent<AbilityFeedbackObj>().ShowFeedback(txt, color, txtColor);
        // The pooled instance takes the prefab's rotation, because a reused instance may have been
        // rotated differently.
        t.transform.rotation = abilityFeedbackObj.transform.rotation;
        t.SetParent(abilityFeedbackHolder);
    }

    public void ShowFleetFeedback(Sprite icon, string shipName, Color color)
    {
        StartCoroutine(ShowDelayedFleetFeedback(icon, shipName, color));
    }

    IEnumerator ShowDelayedFleetFeedback(Sprite icon, string shipName, Color color)
    {
        // Waits each frame until the one shared fleet feedback object has stopped playing, so a
        // new message does not cut off the one on screen.
        var wait = new WaitUntil(() => !feedbackObj.isPlaying);
        yield return wait;
        feedbackObj.GetComponent<FleetShipFeedbackObj>().Show(icon, shipName, color);
    }
}
