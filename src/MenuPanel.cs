/*
 * Drives the main menu overlay and the settings, help, stats and achievement panels opened from
 * it. Each Show method toggles: if its panel is already active it runs the matching Hide,
 * otherwise it activates the panel and closes the menu through HideMenu. Settings, help and stats
 * close by firing a "Close" animator trigger, while achievements close through the panel's own
 * Hide. UpdateSettingsPanel redraws the toggle icons, connect label and quality highlight from the
 * audio, notification, login and game managers; it runs before the settings panel opens and after
 * each notification toggle. The rate and follow buttons carry a crystal reward label, and the
 * follow reward is paid once through followDone.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuPanel : MonoBehaviour
{
    public AchievementPanel achievementPanel;

    public Animator settingsPanel;
    public Animator helpPanel;
    public Animator statsPanel;

    [SerializeField]
    MenuScreenBtn achievementBtn;

    [SerializeField]
    Image sfxBtn, musicBtn, notifBtn, dailyBossNotifBtn;

    [SerializeField]
    Button fbBtn;
    [SerializeField]
    TextMeshProUGUI fbBtnTxt;

    [SerializeField]
    TMP_Dropdown qualitySelector;
    [SerializeField]
    Image highQBtn, mediumQBtn, lowQBtn;
    [SerializeField]
    TextMeshProUGUI highTxt, mediumTxt, lowTxt;

    [SerializeField]
    Sprite sfxOn_Texture, sfxOff_Texture;
    [SerializeField]
    Sprite musicOn_Texture, musicOff_Texture;
    [SerializeField]
    Sprite notificationsOn_Texture, notificationsOff_Texture;
    [SerializeField]
    Sprite bossNotifOn_Texture, bossNotifOff_Texture;

    [SerializeField]
    Color activeColor, disabledColor;

    [SerializeField]
    TextMeshProUGUI rateRewardTxt, followRewardTxt;

    [ReadOnly]
    public TextMeshProUGUI playFabIDTxt;

    [SerializeField]
    TextMeshProUGUI buildVersionTxt;


    [SerializeField]
    private int followReward;
    /// <summary>
    /// Set once the follow reward has been paid; while it is true ShowMenu hides the follow reward
    /// label and FollowUsPressed pays nothing.
    /// </summary>
    public bool followDone = false;

    [SerializeField]
    private Animator animator;

    /// <summary>
    /// Seconds since the stats panel last opened: Update adds the frame time every frame and
    /// ShowStats resets it on open.
    /// </summary>
    float StatsTimer;

    private void Start()
    {
        // Falls back to Application.version when no "BuildCode" value is stored.
        buildVersionTxt.text = ObscuredPrefs.GetString("BuildCode", Application.version);
    }

    private void Update()
    {
        StatsTimer += Time.deltaTime;
    }

    #region Buttons

    public void ShowAchievements()
    {
        if (achievementPanel.gameObject.activeInHierarchy)
        {
            HideAchievements();
        }
        else
        {
            achievementPanel.gameObject.SetActive(true);
            // Opening a panel closes the menu, so the menu's close sound plays alongside the
            // panel's open sound.
            HideMenu();

            AudioManager.Instance.PlaySFX(AudioConstants.UI_ACH_OPEN);
        }
    }
    public void HideAchievements()
    {
        // Achievements close through the panel's own Hide method rather than an animator trigger,
        // and the menu is not reopened here.
        achievementPanel.Hide();

        AudioManager.Instance.PlaySFX(AudioConstants.UI_ACH_CLOSE);
    }

    public void ShowSettings()
    {
        if (settingsPanel.gameObject.activeInHierarchy)
        {
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:SettingsPanelClosed");
            HideSettings();
        }
        else
        {
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:SettingsPanelOpened");
            // The icons are refreshed before activation so the panel opens showing the current
            // state.
            UpdateSettingsPanel();
            settingsPanel.gameObject.SetActive(true);
            HideMenu();

            AudioManager.Instance.PlaySFX(AudioConstants.UI_SETTINGS_OPEN);
        }
    }

    public void HideSettings()
    {
        AudioManager.Instance.PlaySFX(AudioConstants.UI_SETTINGS_CLOSE);
        // Game data is saved each time the settings panel closes, before its close animation is
        // triggered.
        SaveHandler.Instance.SaveData(false);
        // The object is not deactivated here, and ShowSettings checks activeInHierarchy, so the
        // panel counts as open until the object itself is turned off.
        settingsPanel.SetTrigger("Close");
    }

    public void ShowHelp()
    {
        if (helpPanel.gameObject.activeInHierarchy)
        {
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:HelpPanelClosed");
            HideHelp();
        }
        else
        {
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:HelpPanelOpened");
            AudioManager.Instance.PlaySFX(AudioConstants.UI_HELP_OPEN);
            HideMenu();
            helpPanel.gameObject.SetActive(true);
        }
    }

    public void HideHelp()
    {
        helpPanel.SetTrigger("Close");
        AudioManager.Instance.PlaySFX(AudioConstants.UI_MENU_CLOSE);
    }

    public void ShowStats()
    {
        if (statsPanel.gameObject.activeInHierarchy)
        {
            // StatsTimer was set to 0 when the panel opened, so this sends how long the stats
            // panel stayed open.
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:StatsPanelClosed", StatsTimer);
            HideStats();
        }
        else
        {
            // Reset on every open, so a panel closed 12.5 s after opening reports 12.5.
            StatsTimer = 0;
            AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:StatsPanelOpened");
            AudioManager.Instance.PlaySFX(AudioConstants.UI_STATS_OPEN);
            HideMenu();
            statsPanel.gameObject.SetActive(true);
        }
    }

    public void HideStats()
    {
        statsPanel.SetTrigger("Close");
        AudioManager.Instance.PlaySFX(AudioConstants.UI_STATS_CLOSE);
    }
    #endregion

    #region Popups
    public void UpdateSettingsPanel()
    {

        if (AudioManager.Instance.isSFXOn)
        {
            sfxBtn.sprite = sfxOn_Texture;
        }
        else
        {
            sfxBtn.sprite = sfxOff_Texture;
        }

        if (AudioManager.Instance.isMusicOn)
        {
            musicBtn.sprite = musicOn_Texture;
        }
        else
        {
            musicBtn.sprite = musicOff_Texture;
        }

        if (NotificationHandler.Instance.IsNotificationShowing(CustomNotificationTypes.NextFleetShipUnlock))
        {
            notifBtn.sprite = notificationsOn_Texture;
        }
        else
        {
            notifBtn.sprite = notificationsOff_Texture;
        }

        if (NotificationHandler.Instance.IsNotificationShowing(CustomNotificationTypes.DailyBoss))
        {
            dailyBossNotifBtn.sprite = bossNotifOn_Texture;
        }
        else
        {
            dailyBossNotifBtn.sprite = bossNotifOff_Texture;
        }

        if (LoginHandler.Instance.isLoggedInToFacebook)
        {
            fbBtnTxt.text = Language.Get("SETTINGS_DISCONNECT");            
        }
        else
        {
            fbBtnTxt.text = Language.Get("SETTINGS_CONNECT");
        }

        // Exactly one quality button is white with the active text colour; the else branch covers
        // Low and any other QualityMode value.
        if (GameManager.Instance.gameQuality == QualityMode.High)
        {
            highQBtn.color = Color.white;
            mediumQBtn.color = Color.grey;
            lowQBtn.color = Color.grey;

            highTxt.color = activeColor;
            mediumTxt.color = disabledColor;
            lowTxt.color = disabledColor;
        }
        else if (GameManager.Instance.gameQuality == QualityMode.Medium)
        {
            highQBtn.color = Color.grey;
            mediumQBtn.color = Color.white;
            lowQBtn.color = Color.grey;

            highTxt.color = disabledColor;
            mediumTxt.color = activeColor;
            lowTxt.color = disabledColor;
        }
        else
        {
            highQBtn.color = Color.grey;
            mediumQBtn.color = Color.grey;
            lowQBtn.color = Color.white;

            highTxt.color = disabledColor;
            mediumTxt.color = disabledColor;
            lowTxt.color = activeColor;
        }

    }
    #endregion

    #region PublicMethods + Properties
    /// <summary>
    /// The badge is cleared first so it disappears once AchievementManager stops reporting an
    /// upgrade; the return value says whether it is shown now.
    /// </summary>
    public bool CheckForUpgrade()
    {
        bool upgAvailable = false;
        achievementBtn.HideUpgradeAlert();

        if (AchievementManager.Instance.UpgradeAvailable)
        {
            achievementBtn.ShowUpgradeAlert();
            upgAvailable = true;
        }

        return upgAvailable;
    }

    public void ToggleNotifications()
    {
        // turnOff is true when this notification type is currently showing, and the analytics
        // event reports "enabled" only when it was not showing.
        bool turnOff = NotificationHandler.Instance.IsNotificationShowing(CustomNotificationTypes.NextFleetShipUnlock);

        NotificationHandler.Instance.ToggleSpecificNotifications(CustomNotificationTypes.NextFleetShipUnlock, turnOff);

        AnalyticsHandler.Instance.RaiseAnalyticsEvent("NotificationEvent:NextFleetShipUnlock" + (!turnOff ? "enabled" : "disabled"));

        // Redraws the settings icons so the button reflects the new state at once.
        UpdateSettingsPanel();
    }

    public void ToggleDailyBossNotifications()
    {
        // Same flow as ToggleNotifications, for the DailyBoss notification type.
        bool turnOff = NotificationHandler.Instance.IsNotificationShowing(CustomNotificationTypes.DailyBoss);

        NotificationHandler.Instance.ToggleSpecificNotifications(CustomNotificationTypes.DailyBoss, turnOff);

        AnalyticsHandler.Instance.RaiseAnalyticsEvent("NotificationEvent:DailyBoss" + (!turnOff ? "enabled" : "disabled"));

        UpdateSettingsPanel();
    }

    public void ShowMenu()
    {
        gameObject.SetActive(true);

        if (SaveHandler.Instance.WorkingGameData.GameSettingsSave.RatingDone)
        {
            rateRewardTxt.gameObject.SetActive(false);
        }
        else
        {
            // <sprite=0> is a TextMeshPro inline sprite tag placed before the reward amount.
            rateRewardTxt.text = Language.Get("INFO_FREE").ToUpper() + "  <sprite=0>" + PopUpManager.Instance.RatingReward;
        }

        if (followDone)
        {
            followRewardTxt.gameObject.SetActive(false);
        }
        else
        {
            followRewardTxt.text = Language.Get("INFO_FREE").ToUpper() + "  <sprite=0>" + followReward;
        }

        AudioManager.Instance.PlaySFX(AudioConstants.UI_MENU_OPEN);
    }

    public void HideMenu()
    {
        animator.SetTrigger("Close");

        AudioManager.Instance.PlaySFX(AudioConstants.UI_MENU_CLOSE);
    }

    public void RateUsPressed()
    {
        PopUpManager.Instance.OpenAppStoreLinks();
        // RatingDone runs on every press, before the reward label is hidden.
        PopUpManager.Instance.RatingDone();

        AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:RateUsPressed");

        rateRewardTxt.gameObject.SetActive(false);
    }

    public void FollowUsPressed()
    {
        Application.OpenURL(LoginHandler.Instance.FollowLink);

        followRewardTxt.gameObject.SetActive(false);

        AnalyticsHandler.Instance.RaiseAnalyticsEvent("UIEvent:FollowUsPressed");
        
        // Only the first press pays out; later presses still open the link and hide the label.
        if (!followDone)
        {
            followDone = true;
            // Crystals burst from the reward label's world position, in the amount set in
            // followReward.
            CrystalSpawner.Instance.ExplodeFromPosition(followReward, followRewardTxt.transform.position);
        }
    }

    public void SetQuality(int newQuality)
    {
        // Dropdown options start at 0 while the QualityMode values used here start at 1, so option
        // 0 becomes (QualityMode)1 and option 2 becomes (QualityMode)3.
        GameManager.Instance.ChangeQuality((QualityMode)(newQuality + 1));
    }
    #endregion
}
