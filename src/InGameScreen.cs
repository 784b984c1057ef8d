/*
 * Drives the in-game side bar of buttons: it slides the bar in and out, toggles the daily boss,
 * idle gold, gold buff and offer buttons, and opens the matching popups. Each popup handler first
 * checks for a network connection and shows the internet popup when there is none. The idle gold
 * and gold buff handlers register reward callbacks on the popup's buttons. Those callbacks hide
 * the popup, raise analytics, play a sound and grant the reward; idle gold is credited by a
 * coroutine after a particle burst.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InGameScreen : MonoBehaviour
{
    [SerializeField] private Button dailyBossBtn, idleGoldBtn;
    [SerializeField] private GameObject IdleGoldArrow;
    [SerializeField] private ParticleSystem idleGoldEffect;
    [SerializeField] private Button goldBuffBtn;
    [SerializeField] private GameObject timerHolder;
    [SerializeField] private TextMeshProUGUI timerTxtBox;
    public Button OfferButton;
    [SerializeField] private RectTransform offerRing;

    private RectTransform selfRect;
    /// <summary>
    /// X position recorded in Awake. Remove slides the bar back here, while GetIn slides it to a
    /// fixed -62.5.
    /// </summary>
    private float startX;

    /// <summary>
    /// Reads and writes the text of the gold buff timer label, which DisableGoldBuffBtn shows and
    /// the other two gold buff methods hide.
    /// </summary>
    public string timerTxt
    {
        set
        {
            timerTxtBox.text = value;
        }
        get
        {
            return timerTxtBox.text;
        }
    }

    private void Awake()
    {
        selfRect = GetComponent<RectTransform>();
        startX = selfRect.anchoredPosition.x;
    }

    public void GetIn()
    {
        gameObject.SetActive(true);
        // Kills any running slide first, so an in tween and an out tween never fight over the same
        // position.
        selfRect.DOKill();
        selfRect.DOAnchorPosX(-62.5f, 0.25f);
    }

    public void Remove()
    {
        selfRect.DOKill();
        selfRect.DOAnchorPosX(startX, 0.25f);
    }

    public void ShowDailyBossButton()
    {
        dailyBossBtn.interactable = true;
        dailyBossBtn.gameObject.SetActive(true);
    }

    public void HideDailyBossButton()
    {
        dailyBossBtn.interactable = false;
        dailyBossBtn.gameObject.SetActive(false);
    }

    public void ShowIdleGoldBtn(bool isFirstTime)
    {
        idleGoldBtn.interactable = true;
        idleGoldBtn.gameObject.SetActive(true);
        IdleGoldArrow.gameObject.SetActive(isFirstTime);
    }

    public void HideIdleGoldBtn()
    {
        idleGoldBtn.interactable = false;
        IdleGoldArrow.gameObject.SetActive(false);
        idleGoldBtn.gameObject.SetActive(false);
    }

    public void ShowGoldBuffBtn()
    {
        goldBuffBtn.interactable = true;
        goldBuffBtn.gameObject.SetActive(true);
        timerHolder.SetActive(false);
    }

    public void HideGoldBuffBtn()
    {
        goldBuffBtn.interactable = false;
        goldBuffBtn.gameObject.SetActive(false);
        timerHolder.SetActive(false);
    }

    /// <summary>
    /// Keeps the gold buff button visible but unclickable and shows its timer. This is the third
    /// state beside ShowGoldBuffBtn and HideGoldBuffBtn, which both hide the timer.
    /// </summary>
    public void DisableGoldBuffBtn()
    {
        goldBuffBtn.gameObject.SetActive(true);
        goldBuffBtn.interactable = false;
        timerHolder.SetActive(true);
    }

    public void ShowOfferButton()
    {
        OfferButton.gameObject.SetActive(true);
        // Each call replaces the endless relative spin on the ring with one of a random period of
        // 0.5 to 2.5 seconds; hiding the button does not stop it.
        offerRing.DOKill();
        offerRing.DORotate(new Vector3(0, 0, 360), Random.Range(0.5f, 2.5f), RotateMode.Fast).SetRelative(true).SetLoops(-1, LoopType.Restart);
    }

    public void HideOfferButton()
    {
        OfferButton.gameObject.SetActive(false);
    }

    public void HandleIdleGoldBtn()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Singleton<PopUpManager>.Instance.ShowInternetPopup();
            return;
        }

        // The first-time-user event fires only while the save records that idle gold has never
        // been received.
        if (!Singleton<SaveHandler>.Instance.WorkingGameData.GameSave.HasRecievedIdleGold)
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("FTUEEvent:IdleGoldWindowOpened", null, false);
        }

        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("IdleGoldEvent:WindowOpened", null, false);

        Debug.Log("Uncollected offline gold : " + ((double)Singleton<CurrencyManager>.Instance.UncollectedOfflineGold).DoubleToFormattedString());

        // The window gets the base amount and a bonus figure of 1.5 times it, so 1,000 uncollected
        // gold is offered as 1,000 or 1,500.
        Singleton<PopUpManager>.Instance.idleGoldWindow.Show(PopupState.State_1, ((double)Singleton<CurrencyManager>.Instance.UncollectedOfflineGold).DoubleToFormattedString(), ((double)Singleton<CurrencyManager>.Instance.UncollectedOfflineGold * 1.5).DoubleToFormattedString());

        // The left button collects the base amount and the middle button the bonus; both paths end
        // in CreditIdleGold.
        Singleton<PopUpManager>.Instance.idleGoldWindow.leftButton.onClick.AddListener(RewardIdleGold);
        Singleton<PopUpManager>.Instance.idleGoldWindow.middleButton.onClick.AddListener(RewardBonusIdleGold);
    }

    public void HandleGoldBuffBtn()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Singleton<PopUpManager>.Instance.ShowInternetPopup();
            return;
        }

        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("GoldBoosterEvent:WindowOpened", null, false);
        Singleton<PopUpManager>.Instance.goldBuffWindow.Show(PopupState.State_1, string.Empty, string.Empty);

        // The middle button activates the buff; the left button only plays the close sound.
        Singleton<PopUpManager>.Instance.goldBuffWindow.middleButton.onClick.AddListener(RewardGoldBuff);
        Singleton<PopUpManager>.Instance.goldBuffWindow.leftButton.onClick.AddListener(CloseGoldBuff);
    }

    public void HandleDailyBossBtn()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Singleton<PopUpManager>.Instance.ShowInternetPopup();
            return;
        }

        Singleton<UIManager>.Instance.ShowDailyBossPanel();
    }

    void RewardGoldBuff()
    {
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("GoldBoosterEvent:Activated", null, false);
        Singleton<UIManager>.Instance.payloadPanel.ShowGoldTechnologyUI();
        Singleton<GoldBuffHandler>.Instance.ActivateGoldBuff();
        Singleton<PopUpManager>.Instance.goldBuffWindow.Hide();
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_GOLDBOOST_ACTIVATE);
    }


    void CloseGoldBuff()
    {
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_GOLDBOOST_CLOSE);
    }

    void RewardIdleGold()
    {
        // Hides the button before the coroutine starts, so it is inactive and not interactable
        // while the gold is being credited.
        HideIdleGoldBtn();
        Singleton<PopUpManager>.Instance.idleGoldWindow.Hide();
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("IdleGoldEvent:GoldCollected", null, false);
        StartCoroutine(CreditIdleGold(false));
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_IDLEGOLD_COLLECT);
    }

    void RewardBonusIdleGold()
    {
        HideIdleGoldBtn();
        Singleton<PopUpManager>.Instance.idleGoldWindow.Hide();
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("IdleGoldEvent:GoldDoubled", null, false);
        StartCoroutine(CreditIdleGold(true));
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.UI_IDLEGOLD_COLLECT);
    }

    /// <summary>
    /// Spawns the idle gold particle effect from the "Particles" pool, schedules its despawn half a
    /// second after the effect's duration, and credits the gold halfway through. With a 2 s effect,
    /// gold arrives at 1 s and the effect returns to the pool at 2.5 s. The doubled flag is passed
    /// straight to CollectOfflineGold.
    /// </summary>
    IEnumerator CreditIdleGold(bool doubled)
    {
        Transform effect = PathologicalGames.PoolManager.Pools["Particles"].Spawn(idleGoldEffect.transform);
        effect.GetComponent<ParticleSystem>().Play(true);
        PathologicalGames.PoolManager.Pools["Particles"].Despawn(effect, effect.GetComponent<ParticleSystem>().main.duration + 0.5f);
        var wait = new WaitForSeconds(effect.GetComponent<ParticleSystem>().main.duration * 0.5f);
        yield return wait;

        Singleton<CurrencyManager>.Instance.CollectOfflineGold(doubled);
    }

}
