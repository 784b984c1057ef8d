/*
 * Two-stage popup: State_1 shows an offer with its buttons, and State_2 shows the finished
 * message. Show registers this window as the popup manager's active window and wires listeners in
 * code. The right button asks for confirmation against the crystal price, shows a rewarded ad, or
 * switches straight to State_2; the left button dismisses when refusal is allowed. An "X"
 * placeholder in the texts is replaced by the given values; the templates are cached on first show
 * and restored by Hide.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;


public class PopUpWindow : Popup
{

    
    /// <summary>
    /// Roots of the two stages; Show activates one and deactivates the other.
    /// </summary>
    [SerializeField] private GameObject state_1, state_2;

    public TextMeshProUGUI titleText, messageText, finishedMsgTxt;
    public TextMeshProUGUI leftButtonText, rightButtonText, middleButtonText;
    public Button leftButton, rightButton, middleButton, confirmButton;


    /// <summary>
    /// Inspector switches: canRefuse hooks Dismiss to the left button, and hasAd makes the right
    /// button show an ad when there is no confirm button.
    /// </summary>
    [SerializeField] private bool canRefuse, hasAd;


    /// <summary>
    /// ToggleConfirm compares this crystal price with the visible crystal count.
    /// </summary>
    public int purchaseValue = 50;

    /// <summary>
    /// Holds the value for the "X" in the finished message, carried from the State_1 show to
    /// State_2.
    /// </summary>
    private string doubleMsgString = string.Empty;
    /// <summary>
    /// Unreplaced template texts; empty means not cached yet.
    /// </summary>
    private string defaultMsgString = string.Empty;
    private string defaultDoubleMsgString = string.Empty;


    public delegate void AdShownSuccess();

    /// <summary>
    /// Static, so it is shared by every window; raised when a rewarded ad finishes.
    /// </summary>
    public static AdShownSuccess AdShownSuccessEvent;


    void Awake()
    {
        // Clearing the cached defaults on language change lets the next show cache the translated
        // template.
        Language.LanguageChangeEvent += ResetDefaults;
    }

    void OnDestroy()
    {
        Language.LanguageChangeEvent -= ResetDefaults;
    }

    public void Show( PopupState state, string msg="", string doubleMsg="")
    {
        base.Show();
        Singleton<PopUpManager>.Instance.activeWindow = this;

        if (state == PopupState.State_1)
        {
            state_1.SetActive(true);
            state_2.SetActive(false);

            // The template is cached before any replacement so Hide can restore it; this relies on
            // Hide having restored the text after the previous show.
            if(defaultMsgString == string.Empty)
            {
                defaultMsgString = messageText.text;
            }

            if (doubleMsg != string.Empty)
            {
                doubleMsgString = doubleMsg;
            }
            else
            {
                doubleMsgString = string.Empty;
            }
            

            if (msg != string.Empty)
            {
                // Replace acts on every "X" character, so "Get X gems" with msg "100" becomes "Get
                // 100 gems".
                messageText.text = messageText.text.Replace("X", msg);
            }

            if (confirmButton != null)
            {
                rightButton.gameObject.SetActive(true);
                confirmButton.gameObject.SetActive(false);
                // AddListener adds again on each show, so this depends on Hide removing the
                // listeners; the confirm button's SwitchState is removed separately in Hide.
                rightButton.onClick.AddListener(ToggleConfirm);
                confirmButton.onClick.AddListener(SwitchState);
            }
            else if(hasAd)
            {
                rightButton.onClick.AddListener(ShowAd);
            }
            else
            {
                rightButton.onClick.AddListener(SwitchState);
            }
            
            if(canRefuse)
            {
                leftButton.onClick.AddListener(Dismiss);
            }

            
        }
        else
        {
            state_1.SetActive(false);
            state_2.SetActive(true);

            // finishedMsgTxt is optional; the null check here only guards caching.
            if (defaultDoubleMsgString == string.Empty && finishedMsgTxt != null)
            {
                defaultDoubleMsgString = finishedMsgTxt.text;
            }

            if (doubleMsgString != string.Empty)
                finishedMsgTxt.text = finishedMsgTxt.text.Replace("X", doubleMsgString);
            else if (finishedMsgTxt != null &&  finishedMsgTxt.text.Contains("X"))
                finishedMsgTxt.text = messageText.text;
        }
    }

    void Dismiss()
    {
        // For a QTE offer, dismissing logs the active QTE's tapped timer, spawns coins worth the
        // enemy ship's gold value and destroys the QTE before hiding.
        if (popupType == PopupType.QTE)
        {

            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent(
                "QTEEvent:OfferDismissed",
                Singleton<QTEManager>.Instance.ActiveQTES[0].TappedTimer, false);

            Singleton<CoinSpawner>.Instance.Explode(
                Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue(), -1);
            Singleton<QTEManager>.Instance.DestroyQTE();
        }

        Hide();
    }

    public override void Hide()
    {
        messageText.text = defaultMsgString;

        if (finishedMsgTxt != null)
        {
            finishedMsgTxt.text = defaultDoubleMsgString;
        }
        
        // This clears every listener on these three buttons, including any set in the inspector.
        rightButton.onClick.RemoveAllListeners();
        leftButton.onClick.RemoveAllListeners();
        middleButton.onClick.RemoveAllListeners();
        

        if (confirmButton != null)
        {
            // SwitchState was added to the confirm button in code on the State_1 show; it goes
            // here so the next show adds it once again.
            confirmButton.onClick.RemoveListener(SwitchState);
        }
        base.Hide();
    }

    void ToggleConfirm()
    { 
        // With enough crystals, the right button is swapped for the confirm button, whose click
        // calls SwitchState; otherwise the no-crystals popup opens and this popup stays in
        // State_1.
        if(Singleton<CurrencyManager>.Instance.Crystals.Visual >= purchaseValue)
        {
            rightButton.gameObject.SetActive(false);
            confirmButton.gameObject.SetActive(true);
        }
        else
        {
            Singleton<PopUpManager>.Instance.ShowNoCrystalsPopup();
        }
        
    }

    void SwitchState()
    {
        // This calls back into Show, which runs base.Show and re-registers the active window
        // again.
        Show(PopupState.State_2);
        
    }

    public void ResetDefaults()
    {
        defaultMsgString = string.Empty;
        defaultDoubleMsgString = string.Empty;
    }

    void ShowAd()
    {
        if(Singleton<AdsManager>.Instance.IsAdReady())
        {
            Singleton<AdsManager>.Instance.ShowRewardedAd(AdCallback);
        }
        else
        {
            Singleton<PopUpManager>.Instance.noAdsPopup.Show();
            // Without a ready ad, the no-ads popup opens and the active window still moves to
            // State_2.
            Singleton<PopUpManager>.Instance.activeWindow.Show(PopupState.State_2);
        }
    }

    void AdCallback(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (AdShownSuccessEvent != null)
                {
                    AdShownSuccessEvent();
                }

                // This advances the window that Show registered as active, rather than this
                // instance directly.
                Singleton<PopUpManager>.Instance.activeWindow.Show(PopupState.State_2);

                Singleton<UIManager>.Instance.AdTintPanel.Hide(true);
                // Only finished ads count toward the session total.
                Singleton<AdsManager>.Instance.adsShownThisSession++;
                if (doubleMsgString != string.Empty)
                {
                    finishedMsgTxt.text = finishedMsgTxt.text.Replace("X", doubleMsgString);
                }
                Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("AdEvent:Finished", null, true);
                
                break;
            case ShowResult.Failed:
                Debug.Log("Failed");
                
                // Failed and skipped results hide the tint panel with false and leave the popup in
                // State_1.
                Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
                Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("AdEvent:Failed", null, true);
                break;
            case ShowResult.Skipped:
                Debug.Log("Skipped");
                Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("AdEvent:Skipped", null, true);
                Singleton<UIManager>.Instance.AdTintPanel.Hide(false);
                break;
        }
    }

}
