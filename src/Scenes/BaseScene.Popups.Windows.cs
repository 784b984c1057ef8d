/*
 * Builds every popup under one PopUpManager on the Canvas and hands each one to its manager field
 * by name. Ten two-stage windows come from the popupsWindowSpecs table. Plain, generic and
 * notification popups follow, each added to its static list. The voucher, feedback and intro-offer
 * popups get extra fields, and the two settings buttons are hooked to them, so those buttons must
 * exist before BuildPopupsWindows runs. LinkPopupsNoCrystals runs separately, because it needs the
 * shop row prefab and the NoCrystalsPopup made here.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class BaseScene
{
    /// <summary>
    /// One two-stage window: the PopUpManager field it fills, its key in Strings.json, its left and
    /// middle button labels, whether its left button refuses, whether it offers an ad, and its crystal
    /// price when it is bought (a confirm button then appears).
    /// </summary>
    struct PopupsWindowSpec
    {
        /// <summary>
        /// Field must exactly match a PopUpManager field name; it is also the source of the
        /// window's object name.
        /// </summary>
        public string Field, Key, Left, Middle;
        public bool CanRefuse, HasAd;
        public int Price;

        public PopupsWindowSpec(string field, string key, string left, string middle, bool canRefuse, bool hasAd, int price)
        {
            Field = field;
            Key = key;
            Left = left;
            Middle = middle;
            CanRefuse = canRefuse;
            HasAd = hasAd;
            Price = price;
        }
    }

    /// <summary>
    /// Windows are built, and added to PopUpWindows, in this order. Only goldPayload (5),
    /// refreshPayload (75) and tapperPayload (10) have a price.
    /// </summary>
    static readonly PopupsWindowSpec[] popupsWindowSpecs =
    {
        new PopupsWindowSpec("dailyBossWindow", "DAILYBOSS_REWARD", "BTN_COLLECT", "BTN_COLLECT", false, true, 0),
        new PopupsWindowSpec("idleGoldWindow", "IDLEGOLD", "BTN_COLLECT", "BTN_COLLECT", false, true, 0),
        new PopupsWindowSpec("goldBuffWindow", "GOLDBUFF", "BTN_NO_THANKS", "BTN_ACTIVATE", false, true, 0),
        new PopupsWindowSpec("goldPayloadWindow", "GOLDPAYLOAD", "BTN_NO_THANKS", "BTN_COLLECT", true, false, 5),
        new PopupsWindowSpec("refreshPayloadWindow", "REFRESHPAYLOAD", "BTN_NO_THANKS", "BTN_ACTIVATE", true, false, 75),
        new PopupsWindowSpec("tapperPayloadWindow", "TAPPERPAYLOAD", "BTN_NO_THANKS", "BTN_ACTIVATE", true, false, 10),
        new PopupsWindowSpec("goldCarrierWindow", "GOLDCARRIER", "BTN_NO_THANKS", "BTN_ACTIVATE", true, true, 0),
        new PopupsWindowSpec("goldenNovaWindow", "GOLDENNOVA", "BTN_NO_THANKS", "BTN_ACTIVATE", true, true, 0),
        new PopupsWindowSpec("crystalsQTEWindow", "CRYSTALSQTE", "BTN_NO_THANKS", "BTN_COLLECT", true, true, 0),
        new PopupsWindowSpec("goldQTEWindow", "GOLDQTE", "BTN_NO_THANKS", "BTN_COLLECT", true, true, 0),
    };

    /// <summary>
    /// PopUpManager on the holder of every popup, the dark backdrop first, then the popups, all hidden.
    /// </summary>
    static void BuildPopupsWindows()
    {
        PopUpManager manager = SceneKit.Ui<PopUpManager>("Popups", Canvas.transform);
        PopUpManager = manager;
        Transform p = manager.transform;
        // The backdrop is created before any popup, so it comes first among the siblings and Unity
        // UI draws the popups over it.
        manager.popUpPanel = SceneKit.Image("Backdrop", p).gameObject;
        manager.popUpPanel.SetActive(false);
        manager.warningIcon = SceneKit.Sprite("WarningIcon");

        PopUpWindows = new List<PopUpWindow>();
        foreach (PopupsWindowSpec spec in popupsWindowSpecs)
        {
            PopUpWindow window = BuildPopupsWindow(p, spec);
            // Each window is stored in the manager field named by spec.Field, for example
            // dailyBossWindow.
            SceneKit.Set(manager, spec.Field, window);
            PopUpWindows.Add(window);
        }

        // The chained assignment fills both the manager field and the static NoCrystalsPopup.
        manager.noCrystalsPopup = NoCrystalsPopup = BuildPopupsPlain<NoCrystalsPopup>(p, "NoCrystals", "POPUP_NOCRYSTALS");
        manager.noAdsPopup = BuildPopupsPlain<Popup>(p, "NoAds", "POPUP_NOADS");

        // The list must exist before the BuildPopupsGeneric calls, since each call adds its popup
        // to it.
        GenericPopups = new List<GenericPopup>();
        // A null handler makes the button hide the popup instead.
        manager.internetPopup = BuildPopupsGeneric(p, "InternetPopup", "BTN_OK", null);
        manager.forceQuitPopup = BuildPopupsGeneric(p, "ForceQuitPopup", "BTN_QUIT", manager.QuitGame);
        manager.forceUpdatePopup = BuildPopupsGeneric(p, "ForceUpdatePopup", "BTN_UPDATE", manager.UpdateGame);

        // This list must exist before BuildPopupsNotification adds to it.
        NotificationPopups = new List<NotificationPopup>();
        manager.fleetNotifPopup = BuildPopupsNotification(p, "FleetNotifPopup", "POPUP_NOTIF_FLEET", CustomNotificationTypes.NextFleetShipUnlock);
        manager.bossNotifPopup = BuildPopupsNotification(p, "BossNotifPopup", "POPUP_NOTIF_BOSS", CustomNotificationTypes.DailyBoss);

        VoucherPopup voucher = BuildPopupsPlain<VoucherPopup>(p, "VoucherPopup", "POPUP_VOUCHER");
        manager.voucherPopup = VoucherPopup = voucher;
        SceneKit.Set(voucher, "InputTxt", SceneKit.Ui<TMP_InputField>("Input", voucher.transform));
        SceneKit.Set(voucher, "msgTxt", SceneKit.Text("Status", voucher.transform));
        PopupsKit.Button("RedeemBtn", voucher.transform, "BTN_REDEEM", voucher.VerifyVoucherCode);
        // settingsVoucherBtn must already be built, otherwise this line throws.
        settingsVoucherBtn.onClick.AddPersistentListener(voucher.Show);

        FeedbackPopup feedback = BuildPopupsPlain<FeedbackPopup>(p, "FeedbackPopup", "POPUP_FEEDBACK");
        FeedbackPopup = feedback;
        SceneKit.Set(feedback, "InputTxt", SceneKit.Ui<TMP_InputField>("Input", feedback.transform));
        SceneKit.Set(feedback, "msgTxt", SceneKit.Text("Status", feedback.transform));
        Mailer mailer = feedback.gameObject.AddComponent<Mailer>();
        // CreateDirectory makes the "mail" folder under persistentDataPath if it is missing,
        // leaves an existing one as it is, and FullName gives its absolute path.
        mailer.PickupDirectory = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Application.persistentDataPath, "mail")).FullName;
        mailer.Address = "feedback@localhost";
        SceneKit.Set(feedback, "mailer", mailer);
        PopupsKit.Button("SendBtn", feedback.transform, "BTN_SEND", feedback.SendMail);
        settingsFeedbackBtn.onClick.AddPersistentListener(feedback.Show);

        IntroBundleOfferPopup offer = BuildPopupsPlain<IntroBundleOfferPopup>(p, "IntroOfferPopup", "POPUP_INTROOFFER");
        IntroBundleOfferPopup = offer;
        offer.GemRewardText = SceneKit.Text("GemReward", offer.transform);
        offer.NewPriceText = SceneKit.Text("Price", offer.transform);
        offer.TimeLeftText = SceneKit.Text("TimeLeft", offer.transform);
        // The buy button is only created and stored here; it gets no listener.
        offerBuyBtn = PopupsKit.Button("BuyBtn", offer.transform, "BTN_BUY");
    }

    /// <summary>
    /// State 1 holds the message and the left/right (and confirm) buttons, state 2 the result and the
    /// middle button; the game adds the listeners of these buttons itself on each show.
    /// </summary>
    static PopUpWindow BuildPopupsWindow(Transform parent, PopupsWindowSpec spec)
    {
        // Only the first letter is raised, so "dailyBossWindow" becomes "DailyBossWindow". An
        // empty Field would throw on [0].
        string name = char.ToUpper(spec.Field[0]) + spec.Field.Substring(1);
        PopUpWindow window = PopupsKit.Window<PopUpWindow>(name, parent);
        Transform w = window.transform;
        // Keys are built from the spec, for example "POPUP_IDLEGOLD_TITLE".
        window.titleText = PopupsKit.Label("Title", w, "POPUP_" + spec.Key + "_TITLE");

        GameObject state1 = SceneKit.Ui("State1", w).gameObject;
        window.messageText = PopupsKit.Label("Message", state1.transform, "POPUP_" + spec.Key + "_MSG");
        window.leftButton = PopupsKit.Button("LeftBtn", state1.transform, spec.Left);
        window.leftButtonText = PopupsKit.ButtonLabel(window.leftButton);
        // goldPayload (price 5) gets BTN_BUY; idleGold (price 0, left BTN_COLLECT) gets
        // BTN_WATCH_AD_DOUBLE; goldBuff (price 0, left BTN_NO_THANKS) gets BTN_WATCH_AD.
        string right = spec.Price > 0 ? "BTN_BUY" : spec.Left == "BTN_COLLECT" ? "BTN_WATCH_AD_DOUBLE" : "BTN_WATCH_AD";
        window.rightButton = PopupsKit.Button("RightBtn", state1.transform, right);
        window.rightButtonText = PopupsKit.ButtonLabel(window.rightButton);
        // Priced windows get a hidden confirm button and a price text on the right button. Among
        // the unpriced specs, only goldBuffWindow has CanRefuse false together with BTN_NO_THANKS,
        // so it is the only one whose left button hides the window.
        if (spec.Price > 0)
        {
            window.purchaseValue = spec.Price;
            SceneKit.Text("Price", window.rightButton.transform, "<sprite=0>" + spec.Price);
            window.confirmButton = PopupsKit.Button("ConfirmBtn", state1.transform, "BTN_CONFIRM");
            window.confirmButton.gameObject.SetActive(false);
        }
        else if (!spec.CanRefuse && spec.Left == "BTN_NO_THANKS")
        {
            // A refusal that is not a QTE's: the button closes the window itself.
            window.leftButton.onClick.AddPersistentListener(window.Hide);
        }

        // State 2 starts hidden and state 1 starts shown.
        GameObject state2 = SceneKit.Ui("State2", w).gameObject;
        state2.SetActive(false);
        window.finishedMsgTxt = PopupsKit.Label("Message", state2.transform, "POPUP_" + spec.Key + "_DONE");
        window.middleButton = PopupsKit.Button("MiddleBtn", state2.transform, spec.Middle);
        window.middleButtonText = PopupsKit.ButtonLabel(window.middleButton);

        // state_1, state_2, canRefuse and hasAd are set by name, with the values from the spec.
        SceneKit.Set(window, "state_1", state1);
        SceneKit.Set(window, "state_2", state2);
        SceneKit.Set(window, "canRefuse", spec.CanRefuse);
        SceneKit.Set(window, "hasAd", spec.HasAd);
        return window;
    }

    /// <summary>A popup with a title, a message and a close button.</summary>
    static T BuildPopupsPlain<T>(Transform parent, string name, string key) where T : Popup
    {
        T popup = PopupsKit.Window<T>(name, parent);
        PopupsKit.Label("Title", popup.transform, key + "_TITLE");
        PopupsKit.Label("Message", popup.transform, key + "_MSG");
        // The close button both hides the popup and is passed to PopupsKit.Modal.
        PopupsKit.Modal(popup, PopupsKit.Button("CloseBtn", popup.transform, "BTN_CLOSE", popup.Hide));
        return popup;
    }

    /// <summary>A generic popup whose one button hides it, or calls the given PopUpManager method.</summary>
    static GenericPopup BuildPopupsGeneric(Transform parent, string name, string buttonKey, UnityEngine.Events.UnityAction onClick)
    {
        GenericPopup popup = PopupsKit.Window<GenericPopup>(name, parent);
        Transform g = popup.transform;
        SceneKit.Set(popup, "popupIcon", SceneKit.Image("Icon", g));
        SceneKit.Set(popup, "titleTxt", SceneKit.Text("Title", g));
        SceneKit.Set(popup, "popupMsg", SceneKit.Text("Message", g));
        // With no handler given, the single button hides the popup.
        Button button = PopupsKit.Button("Btn", g, buttonKey, onClick ?? popup.Hide);
        SceneKit.Set(popup, "buttonTxt", PopupsKit.ButtonLabel(button));
        PopupsKit.Modal(popup, button);
        GenericPopups.Add(popup);
        return popup;
    }

    static NotificationPopup BuildPopupsNotification(Transform parent, string name, string key, CustomNotificationTypes type)
    {
        NotificationPopup popup = PopupsKit.Window<NotificationPopup>(name, parent);
        Transform n = popup.transform;
        PopupsKit.Label("Title", n, key + "_TITLE");
        PopupsKit.Label("Message", n, key + "_MSG");
        Toggle askAgain = SceneKit.Toggle("DontAskAgain", n, null);
        // isOn is set before the listener is added, so this setup does not call ToggleChanged.
        askAgain.isOn = false;
        askAgain.onValueChanged.AddPersistentListener(popup.ToggleChanged);
        PopupsKit.Label("Label", askAgain.transform, "POPUP_NOTIF_DONT_ASK");
        SceneKit.Set(popup, "askAgainToggle", askAgain);
        // Type tells the popup which CustomNotificationTypes value it asks about, for example
        // DailyBoss.
        SceneKit.Set(popup, "Type", type);
        PopupsKit.Button("YesBtn", n, "BTN_YES", popup.YesHandler);
        PopupsKit.Modal(popup, PopupsKit.Button("NoBtn", n, "BTN_NO", popup.NoHandler));
        NotificationPopups.Add(popup);
        return popup;
    }

    /// <summary>The smallest and largest crystal packs, rows cloned from the shop's row.</summary>
    static void LinkPopupsNoCrystals()
    {
        // Without a shop row prefab, no rows are cloned and both bars stay as they were.
        if (ShopItemBar == null)
        {
            return;
        }
        // Each call clones two more rows under the popup, so this should run only once.
        NoCrystalsPopup.MinSKUBar = Object.Instantiate(ShopItemBar, NoCrystalsPopup.transform);
        NoCrystalsPopup.MaxSKUBar = Object.Instantiate(ShopItemBar, NoCrystalsPopup.transform);
        // Renaming the clones drops the "(Clone)" suffix that Instantiate adds.
        NoCrystalsPopup.MinSKUBar.name = "MinSKUBar";
        NoCrystalsPopup.MaxSKUBar.name = "MaxSKUBar";
        // The clones are switched on in case the row they were cloned from was inactive.
        NoCrystalsPopup.MinSKUBar.gameObject.SetActive(true);
        NoCrystalsPopup.MaxSKUBar.gameObject.SetActive(true);
    }
}
