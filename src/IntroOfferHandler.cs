using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// The one-time introductory crystal bundle: offered once the player has travelled
/// DistanceRequired, for one day of server time, through the in-game offer button and its popup.
/// </summary>
public class IntroOfferHandler : Singleton<IntroOfferHandler>, ISaveable
{
    /// <summary>
    /// Saved states of the offer.
    /// </summary>
    private const int StateNotStarted = 0;
    private const int StateRunning = 1;
    private const int StateOver = 2;

    /// <summary>
    /// Distance that starts the offer; the server may set it at login.
    /// </summary>
    public int DistanceRequired = 50;

    public IntroBundleOfferPopup offerPopup;

    private int state = StateNotStarted;
    private DateTime offerStartTime = DateTime.MinValue;
    private bool initialised;

    /// <summary>
    /// The offer lasts one day from here.
    /// </summary>
    public DateTime OfferStartTime
    {
        get { return offerStartTime; }
    }

    public bool IsOfferRunning
    {
        get { return state == StateRunning; }
    }

    public void Init()
    {
        Singleton<EnemyShipManager>.Instance.LevelData.LevelChangedEvent += CheckDistance;
        initialised = true;
    }

    public void Load()
    {
        var save = Singleton<SaveHandler>.Instance.WorkingGameData.IntroOfferSave;
        offerStartTime = DateTime.FromBinary(ObscuredLong.Decrypt(save.StartTime));
        state = ObscuredInt.Decrypt(save.State);

        if (state == StateRunning && HasExpired())
        {
            state = StateOver;
        }

        if (state == StateRunning)
        {
            Singleton<UIManager>.Instance.inGameScreen.ShowOfferButton();
        }
        else
        {
            Singleton<UIManager>.Instance.inGameScreen.HideOfferButton();
            CheckDistance();
        }
    }

    public void Save()
    {
        var save = Singleton<SaveHandler>.Instance.WorkingGameData.IntroOfferSave;
        save.StartTime = ObscuredLong.Encrypt(offerStartTime.ToBinary());
        save.State = ObscuredInt.Encrypt(state);
    }

    /// <summary>
    /// The offer button: fills the popup with the bundle's crystals and price and opens it.
    /// </summary>
    public void ShowOfferPopup()
    {
        if (state != StateRunning)
        {
            return;
        }

        var iap = Singleton<PurchaseManager>.Instance.GetIAP(IAPType.IntroOffer);
        string reward = iap != null ? ((int)iap.Reward).ToString() : string.Empty;
        string price = iap != null ? iap.Cost : string.Empty;

        offerPopup.Init(reward, price);
        offerPopup.Show();
    }

    /// <summary>
    /// The popup's buy button.
    /// </summary>
    public void BuyOffer()
    {
        Singleton<PurchaseManager>.Instance.BuyIntroOffer();
    }

    /// <summary>
    /// The bundle was bought: the offer ends for good.
    /// </summary>
    public void OfferPurchased()
    {
        EndOffer();
        Singleton<SaveHandler>.Instance.SaveData(true);
    }

    private void CheckDistance()
    {
        if (state != StateNotStarted)
        {
            return;
        }

        if ((int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel >= DistanceRequired)
        {
            state = StateRunning;
            offerStartTime = Singleton<TimeManager>.Instance.ServerTime;
            Singleton<UIManager>.Instance.inGameScreen.ShowOfferButton();
        }
    }

    private bool HasExpired()
    {
        return Singleton<TimeManager>.Instance.ServerTime >= offerStartTime.AddDays(1);
    }

    private void EndOffer()
    {
        state = StateOver;
        Singleton<UIManager>.Instance.inGameScreen.HideOfferButton();

        if (offerPopup != null && Singleton<GameManager>.Instance.GetPauseRequesters<Popup>().Contains(offerPopup))
        {
            offerPopup.Hide();
        }
    }

    private void Update()
    {
        if (initialised && state == StateRunning && HasExpired())
        {
            EndOffer();
        }
    }
}
