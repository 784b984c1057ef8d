/*
 * Runs the top HUD strip: gold readout, enemy HP bars, boss timer and the fight or leave boss
 * button. Awake subscribes to gold changes, player level increments and language changes, and
 * fills the two static captions that SetFightButton compares against. Enemy HP goes through
 * SetMaxHP and then UpdateEnemyHP, while Update lets a delayed bar trail the real one.
 * CheckBossButtonState reads the current enemy type from EnemyShipManager to pick the button
 * caption and to slide the boss timer in or out with DOTween tweens held in two fields.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TopPanel : MonoBehaviour
{

    public delegate void FightButtonPress();

    public delegate void TimerWarningStart();

    /// <summary>
    /// Static, so every TopPanel shares these captions; Awake and RefreshButtonText overwrite them
    /// with text from Language.Get.
    /// </summary>
    public static string BOSS_FIGHT_TXT = "Fight Boss";
    public static string BOSS_LEAVE_TXT = "Leave";

    public Image HPSlider;
    public Image DelayedHPSlider;
    public TextMeshProUGUI HPText;
    public RectTransform BossTimerHolder;
    public Image BossTimerSlider;
    [SerializeField] private RectTransform BossTimerTxtHolder;
    public TextMeshProUGUI BossTimer;
    public GameObject abilityTriggers;
    public TextMeshProUGUI PlayerGold, ResearchLvlTxt;
    public Button BossButton;
    [SerializeField] private Image bossButtonImg;
    [SerializeField] private Sprite bossFightTexture, bossLeaveTexture;
    [SerializeField] private TextMeshProUGUI BossButtonText;
    [SerializeField]
    private GameObject arrowPointer;

    private ObscuredDouble enemyMaxHp;
    private RectTransform selfRect;
    private float startY;
    /// <summary>
    /// Current slide tweens of the timer text and bar, kept so a new show or hide can wait for or
    /// kill the running one.
    /// </summary>
    private Tweener BossSliderTweener, BossTimerTweener;
    public TimerWarningStart TimerWarningEvent;
    public FightButtonPress FightButtonPressEvent;

    private void Awake()
    {
        Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent += UpdateGold;
        selfRect = GetComponent<RectTransform>();
        startY = selfRect.anchoredPosition.y;

        BOSS_FIGHT_TXT = Language.Get("BTN_FIGHT");
        BOSS_LEAVE_TXT = Language.Get("BTN_LEAVE");
        Singleton<GameManager>.Instance.PlayerShipObject.LevelData.OnLevelIncrementEvent +=
            ToggleResearchLevel;
        Language.LanguageChangeEvent += RefreshButtonText;
        ResearchLvlTxt.gameObject.SetActive(false);
    }

    private void ToggleResearchLevel(int amount)
    {
        // Once the condition holds the label is shown and the handler unsubscribes itself, so
        // later increments no longer reach it.
        if (amount > Singleton<GameManager>.Instance.Config.GameConstants.MinimumResearchDistance &&
            Singleton<ResearchHandler>.Instance.ResearchLevel > 0)
        {
            ResearchLvlTxt.gameObject.SetActive(true);
            Singleton<GameManager>.Instance.PlayerShipObject.LevelData.OnLevelIncrementEvent -=
                ToggleResearchLevel;
        }
    }

    private void Update()
    {
        // The trailing bar only ever moves down, stepping by the gap times 5 per second so it
        // eases in: a gap of 0.5 at 0.02 s per frame moves 0.05 toward the real bar.
        if (HPSlider.fillAmount < DelayedHPSlider.fillAmount)
        {
            DelayedHPSlider.fillAmount = Mathf.MoveTowards(DelayedHPSlider.fillAmount, HPSlider.fillAmount,
                Time.deltaTime * (DelayedHPSlider.fillAmount - HPSlider.fillAmount) * 5f);
        }
    }

    public void UpdateGold()
    {
        var gold = (double) Singleton<CurrencyManager>.Instance.Gold.Visual;
        // Fractions between 0 and 1 and negatives both show as 0.
        gold = gold > 0 && gold < 1 ? 0 : gold;
        gold = gold < 0 ? 0 : gold;

        PlayerGold.text = gold.DoubleToFormattedString();
    }

    public void SetMaxHP(double maxHp)
    {
        enemyMaxHp = maxHp;
        HPText.text = maxHp.DoubleToFormattedString() + " HP";
        HPSlider.fillAmount = 1;
        // Both bars restart full so the trailing bar does not animate down from the previous
        // enemy's health.
        DelayedHPSlider.fillAmount = 1;
    }

    public void UpdateEnemyHP(double currentHP)
    {
        // A living enemy below one HP is shown as 1, e.g. 0.4 reads 1 HP, so the label reaches 0
        // only when HP is 0 or less.
        currentHP = currentHP > 0 && currentHP < 1 ? 1 : currentHP;
        currentHP = currentHP < 0 ? 0 : currentHP;
        HPText.text = currentHP.DoubleToFormattedString() + " HP";

        if (currentHP <= 0)
        {
            HPSlider.fillAmount = 0;
        }

        // This overwrites the zero set above; because enemyMaxHp is set by SetMaxHP, calling
        // this first divides by zero.
        HPSlider.fillAmount = (float) (currentHP / enemyMaxHp);
    }

    public void GetIn()
    {
        if (Singleton<ResearchHandler>.Instance.ResearchLevel > 0)
        {
            ResearchLvlTxt.gameObject.SetActive(true);
        }

        // DOKill stops a slide still running on this rect so GetIn and Remove never fight; -70 is
        // the shown position and startY the hidden one.
        selfRect.DOKill();
        selfRect.DOAnchorPosY(-70, 0.25f);
    }

    public void Remove()
    {
        selfRect.DOKill();
        selfRect.DOAnchorPosY(startY, 0.25f);
    }

    public void ShowBossTimer(bool hasAbility = false)
    {
        StopTimerPulse();
        BossTimerTxtHolder.gameObject.SetActive(true);
        BossTimerHolder.gameObject.SetActive(true);

        // A running slide is not cut: the show tween is queued in its OnComplete, and since
        // DOTween's OnComplete replaces the earlier callback, a pending hide's SetActive(false) is
        // dropped and the holder stays visible.
        if (BossTimerTweener != null && BossTimerTweener.IsPlaying())
        {
            BossTimerTweener.OnComplete(() => {BossTimerTweener = BossTimerTxtHolder.DOAnchorPosX(-220, 0.2f);});
        }
        else
        {
            BossTimerTweener = BossTimerTxtHolder.DOAnchorPosX(-220, 0.2f);
        }
        if (BossSliderTweener != null && BossSliderTweener.IsPlaying())
        {
            BossSliderTweener.OnComplete(() => {BossSliderTweener = BossTimerHolder.DOAnchorPosY(-75, 0.2f);});
        }
        else
        {
            BossSliderTweener = BossTimerHolder.DOAnchorPosY(-75, 0.2f);
        }

        abilityTriggers.SetActive(hasAbility);
    }

    public void HideBossTimer()
    {
        StopTimerPulse();
        // Running slides are killed rather than awaited, and each holder is deactivated only when
        // its slide-out finishes.
        if (BossTimerTweener != null && BossTimerTweener.IsPlaying())
        {
            BossTimerTweener.Kill();
        }
        BossTimerTweener = BossTimerTxtHolder.DOAnchorPosX(-120, 0.2f)
            .OnComplete(() =>
            {
                BossTimerTxtHolder.gameObject.SetActive(false);
            });

        if (BossSliderTweener != null && BossSliderTweener.IsPlaying())
        {
            BossSliderTweener.Kill();
        }
        BossSliderTweener = BossTimerHolder.DOAnchorPosY(-53, 0.2f)
            .OnComplete(() =>
            {
                BossTimerHolder.gameObject.SetActive(false);
            });
    }

    public void StartTimerPulse()
    {
        // Alpha loops to 0 and back every 0.3 s without end until StopTimerPulse kills it.
        BossTimerSlider.DOFade(0, 0.3f).SetLoops(-1, LoopType.Yoyo);
    }

    public void StopTimerPulse()
    {
        BossTimerSlider.DOKill();
        // Killing the fade can leave the slider part transparent, so the colour is reset to opaque
        // white.
        BossTimerSlider.color = Color.white;
    }

    public void SetBossButton(bool interactable)
    {
        BossButton.interactable = interactable;
    }

    public void BossButtonPressed()
    {
        Singleton<EnemyShipManager>.Instance.ToggleBossState();
        if (FightButtonPressEvent != null)
        {
            FightButtonPressEvent();
        }
    }

    public void CheckBossButtonState()
    {
        // The button starts hidden, so an enemy type not listed below leaves it hidden.
        BossButton.gameObject.SetActive(false);
        switch (Singleton<EnemyShipManager>.Instance.CurrentEnemyType)
        {
            case EnemyType.Normal:
            case EnemyType.GoldenEnemy:
                if (Singleton<EnemyShipManager>.Instance.AvoidingBoss)
                {
                    BossButton.interactable = true;
                    BossButton.gameObject.SetActive(true);
                    SetFightButton(BOSS_FIGHT_TXT);
                }
                HideBossTimer();
                break;
            case EnemyType.MiniBoss:
            case EnemyType.MegaBoss:
            case EnemyType.DailyBoss:
                BossButton.interactable = true;
                BossButton.gameObject.SetActive(true);
                SetFightButton(BOSS_LEAVE_TXT);
                ShowBossTimer(Singleton<EnemyShipManager>.Instance.HasAbilities);
                break;
        }
    }

    private void SetFightButton(string txt)
    {
        BossButtonText.text = txt;
        // The look is chosen by comparing the caption with the current BOSS_FIGHT_TXT, which is
        // why RefreshButtonText updates the statics before calling this.
        if (txt == BOSS_FIGHT_TXT)
        {
            bossButtonImg.sprite = bossFightTexture;
            BossButtonText.fontSize = 25;

            // The save flag makes the arrow pointer appear only the first time the fight caption
            // is set for this save.
            if (!Singleton<SaveHandler>.Instance.WorkingGameData.GameSave.fightButtonShown)
            {
                Singleton<SaveHandler>.Instance.WorkingGameData.GameSave.fightButtonShown = true;
                arrowPointer.SetActive(true);
            }
        }
        else
        {
            bossButtonImg.sprite = bossLeaveTexture;
            BossButtonText.fontSize = 30;
            arrowPointer.SetActive(false);
        }
    }

    public void RefreshButtonText()
    {
        BOSS_FIGHT_TXT = Language.Get("BTN_FIGHT");
        BOSS_LEAVE_TXT = Language.Get("BTN_LEAVE");
        // Same type cases as CheckBossButtonState, but only the caption and sprite change;
        // visibility and the timer stay as they are.
        switch (Singleton<EnemyShipManager>.Instance.CurrentEnemyType)
        {
            case EnemyType.Normal:
            case EnemyType.GoldenEnemy:
                if (Singleton<EnemyShipManager>.Instance.AvoidingBoss)
                {
                    SetFightButton(BOSS_FIGHT_TXT);
                }
                break;
            case EnemyType.MiniBoss:
            case EnemyType.MegaBoss:
            case EnemyType.DailyBoss:
                SetFightButton(BOSS_LEAVE_TXT);
                break;
        }
    }

    public void HideBossButton()
    {
        BossButton.gameObject.SetActive(false);
    }
}
