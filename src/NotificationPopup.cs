/*
 * Asks about enabling one notification type. It reports seen, yes and no to analytics with the
 * type name in the event, and stores the ask-again toggle in the popup manager.
 */
using UnityEngine;
using UnityEngine.UI;



public class NotificationPopup : Popup
{
    [SerializeField] private Toggle askAgainToggle;
    [SerializeField] private CustomNotificationTypes Type;

    public override void Show()
    {
        base.Show();
        // Event names embed the enum name, so DailyBoss gives "NotificationEvent:DailyBossSeen".
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("NotificationEvent:" + Type + "Seen", null, false);
    }
    public void YesHandler()
    {
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("NotificationEvent:" + Type + "PopUpYes", null, false);
        // Yes passes false and No passes true to ToggleSpecificNotifications; No also cancels this
        // type's notification before that call.
        Singleton<NotificationHandler>.Instance.ToggleSpecificNotifications(Type, false);
        ToggleChanged();
        Hide();

    }

    public void NoHandler()
    {
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("NotificationEvent:" + Type + "PopUpNo", null, false);
        Singleton<NotificationHandler>.Instance.CancelNotification(Type);
        Singleton<NotificationHandler>.Instance.ToggleSpecificNotifications(Type, true);
        ToggleChanged();
        Hide();
    }

    public void ToggleChanged()
    {
        // A checked toggle clears the manager's show flag for the two handled types; any other
        // type leaves both flags unchanged.
        switch (Type)
        {
            case CustomNotificationTypes.DailyBoss:
                Singleton<PopUpManager>.Instance.ShowDailyBossNotifPopup = !askAgainToggle.isOn;
                break;
            case CustomNotificationTypes.NextFleetShipUnlock:
                Singleton<PopUpManager>.Instance.ShowFleetShipNotifPopup = !askAgainToggle.isOn;
                break;
        }
    }

}
