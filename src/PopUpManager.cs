using UnityEngine;

/// <summary>
/// Holds the scene's popups and the shared backdrop behind them. A popup counts as open from its
/// Show to its Hide, which is the time it holds a pause request.
/// </summary>
public class PopUpManager : Singleton<PopUpManager>
{
    public PopUpWindow dailyBossWindow;
    public PopUpWindow idleGoldWindow;
    public PopUpWindow goldBuffWindow;
    public PopUpWindow goldPayloadWindow;
    public PopUpWindow refreshPayloadWindow;
    public PopUpWindow tapperPayloadWindow;
    public PopUpWindow goldCarrierWindow;
    public PopUpWindow goldenNovaWindow;
    public PopUpWindow crystalsQTEWindow;
    public PopUpWindow goldQTEWindow;

    /// <summary>
    /// The two-stage window shown last; its buttons move it to its second stage.
    /// </summary>
    [HideInInspector]
    public PopUpWindow activeWindow;

    public NoCrystalsPopup noCrystalsPopup;
    public VoucherPopup voucherPopup;
    public Popup noAdsPopup;

    /// <summary>
    /// Generic popups whose button the scene points at: Hide for the internet popup, QuitGame and
    /// UpdateGame for the other two.
    /// </summary>
    public GenericPopup internetPopup;
    public GenericPopup forceQuitPopup;
    public GenericPopup forceUpdatePopup;
    public Sprite warningIcon;

    public NotificationPopup fleetNotifPopup;
    public NotificationPopup bossNotifPopup;

    /// <summary>
    /// Dark backdrop behind every popup; shown by Popup.Show, hidden by the closing animation once
    /// no popup is open.
    /// </summary>
    public GameObject popUpPanel;

    /// <summary>
    /// Crystals given once for rating the game.
    /// </summary>
    public int RatingReward = 50;

    /// <summary>
    /// The store the rating and update buttons open.
    /// </summary>
    public TargetStore Store = TargetStore.PlayPhone;

    private bool showDailyBossNotifPopup = true;
    private bool showFleetShipNotifPopup = true;

    /// <summary>
    /// Popups currently open.
    /// </summary>
    public int activePopups
    {
        get { return Singleton<GameManager>.Instance.GetPauseRequesters<Popup>().Count; }
    }

    /// <summary>
    /// Whether the daily boss notification question may still be asked; kept in the settings
    /// save once it is loaded.
    /// </summary>
    public bool ShowDailyBossNotifPopup
    {
        get
        {
            var settings = Settings;
            return settings != null ? settings.ShowDailyBossNotificationPopup : showDailyBossNotifPopup;
        }
        set
        {
            showDailyBossNotifPopup = value;
            var settings = Settings;
            if (settings != null)
            {
                settings.ShowDailyBossNotificationPopup = value;
            }
        }
    }

    /// <summary>
    /// Whether the fleet ship notification question may still be asked; kept like the daily boss
    /// one.
    /// </summary>
    public bool ShowFleetShipNotifPopup
    {
        get
        {
            var settings = Settings;
            return settings != null ? settings.ShowFleetShipNotificationPopup : showFleetShipNotifPopup;
        }
        set
        {
            showFleetShipNotifPopup = value;
            var settings = Settings;
            if (settings != null)
            {
                settings.ShowFleetShipNotificationPopup = value;
            }
        }
    }

    private GameSettingsSaveData Settings
    {
        get
        {
            var data = Singleton<SaveHandler>.Instance.WorkingGameData;
            return data != null ? data.GameSettingsSave : null;
        }
    }

    public void ShowNoCrystalsPopup()
    {
        noCrystalsPopup.Show();
    }

    public void ShowInternetPopup()
    {
        internetPopup.Show(Language.Get("POPUP_INTERNET_TITLE"), Language.Get("POPUP_INTERNET_MSG"), warningIcon);
    }

    /// <summary>
    /// Shown after the account changed under the running game; the only way on is to restart.
    /// </summary>
    public void ShowForceQuitPopup()
    {
        forceQuitPopup.Show(Language.Get("POPUP_FORCEQUIT_TITLE"), Language.Get("POPUP_FORCEQUIT_MSG"), warningIcon);
    }

    /// <summary>
    /// Shown when the server requires a newer version than this one.
    /// </summary>
    public void ShowForceUpdatePopup()
    {
        forceUpdatePopup.Show(Language.Get("POPUP_FORCEUPDATE_TITLE"), Language.Get("POPUP_FORCEUPDATE_MSG"), warningIcon);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void UpdateGame()
    {
        OpenAppStoreLinks();
        Application.Quit();
    }

    /// <summary>
    /// Hides every open popup; each one releases its pause.
    /// </summary>
    public void CloseAllPopups()
    {
        foreach (var popup in Singleton<GameManager>.Instance.GetPauseRequesters<Popup>())
        {
            popup.Hide();
        }
    }

    /// <summary>
    /// Asks about fleet ship notifications, unless the player declined to be asked again.
    /// </summary>
    public void ShowFleetNotifPopup()
    {
        if (ShowFleetShipNotifPopup)
        {
            fleetNotifPopup.Show();
        }
    }

    public void ShowBossNotifPopup()
    {
        if (ShowDailyBossNotifPopup)
        {
            bossNotifPopup.Show();
        }
    }

    public void OpenAppStoreLinks()
    {
        string link;
        switch (Store)
        {
            case TargetStore.AppStore:
                link = Singleton<LoginHandler>.Instance.IOSLink;
                break;
            case TargetStore.PlayPhone:
                link = Singleton<LoginHandler>.Instance.PlayPhoneLink;
                break;
            default:
                link = Singleton<LoginHandler>.Instance.GooglePlayLink;
                break;
        }

        if (!string.IsNullOrEmpty(link))
        {
            Application.OpenURL(link);
        }
    }

    /// <summary>
    /// Gives the rating reward the first time only; the flag is kept in the save.
    /// </summary>
    public void RatingDone()
    {
        var settings = Settings;
        if (settings == null || settings.RatingDone)
        {
            return;
        }

        settings.RatingDone = true;
        Singleton<CrystalSpawner>.Instance.ExplodeFromPosition(RatingReward, Vector3.zero);
    }
}
