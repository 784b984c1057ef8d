/*
 * Schedules and cancels local notifications through the UTNotifications manager, keeping one entry
 * per configured notification type and saving per-type opt-outs in the game's settings save. Init
 * builds the list from Config with every entry skipped and hooks the click, receive and unpause
 * events. Load then replaces the skip flags from the save and, when the saved initialized flag is
 * true, starts initialization of the manager. Scheduling does nothing until
 * AreNotificationsInitialized is true and the entry is not skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UTNotifications;

public class NotificationHandler : Singleton<NotificationHandler>, ISaveable
{
    [ReadOnly]
    public Manager NotificationManager;

    public NotificationConfig Config;

    [ReadOnly]
    public List<CustomNotificationData> Notifications;

    private bool _areNotificationsInitialized;

    /// <summary>
    /// False as soon as any entry is skipped; true when none is skipped or the list is empty.
    /// </summary>
    public bool IsShowingNotifications
    {
        get
        {
            foreach (var notification in Notifications)
            {
                if (notification.IsSkipped == true)
                {
                    return false;
                }
            }

            return true;
        }
    }

    public bool AreNotificationsInitialized
    {
        get
        {
            return _areNotificationsInitialized;
        }
        // Setting true starts the initialization coroutine every time, even if the value was
        // already true; setting false tears nothing down.
        set
        {
            _areNotificationsInitialized = value;
            if (value == true)
            {
                StartCoroutine(InitializeNotifications());
            }
        }
    }

    public void Init()
    {
        // An assigned manager marks Init as done, so repeat calls neither rebuild the list nor add
        // the event handlers twice.
        if (NotificationManager != null)
        {
            return;
        }

        Notifications = new List<CustomNotificationData>();

        for (int i = 0; i < Config.Notifications.Count; i++)
        {
            CustomNotificationData data = new CustomNotificationData();
            data.Data = Config.Notifications[i];
            // Every entry starts skipped until Load applies the saved flags.
            data.IsSkipped = true;
            Notifications.Add(data);
        }

        NotificationManager = Manager.Instance;

        NotificationManager.OnNotificationClicked += OnNotificationClicked;
        NotificationManager.OnNotificationsReceived += OnNotificationsReceived;
        Singleton<TimeUpdater>.Instance.OnUnPauseEvent += GameUnpaused;
    }

    private void OnNotificationClicked(ReceivedNotification notification)
    {
        Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("LoginEvent:SourceNotification");
    }

    private void OnNotificationsReceived(IList<ReceivedNotification> receivedNotifications)
    {
        UnityEngine.Debug.Log("Received Notification");
    }

    private IEnumerator InitializeNotifications()
    {
        // Waits a frame at a time until Init has assigned the manager.
        while (NotificationManager == null)
        {
            yield return null;
        }

        if (NotificationManager.Initialize(true, 0, false))
        {
            UnityEngine.Debug.Log("UT Notification Initialized");

            // After a successful initialization, shown and pending notifications are cleared and
            // the badge zeroed, so anything scheduled earlier is dropped.
            NotificationManager.HideAllNotifications();
            NotificationManager.SetBadge(0);
            NotificationManager.CancelAllNotifications();
        }
    }

    private void GameUnpaused(double pauseDuration)
    {
        if (NotificationManager.NotificationsEnabled())
        {
            NotificationManager.HideAllNotifications();
            NotificationManager.SetBadge(0);
        }
    }

    public void Load()
    {
        // Saved flags are matched by index, so DisabledNotifications must have at least as many
        // entries as Notifications, in Config order; call after Init has built the list.
        AreNotificationsInitialized = Singleton<SaveHandler>.Instance.WorkingGameData.GameSettingsSave.AreNotificationsInitialized;
        for (int i = 0; i < Notifications.Count; i++)
        {
            Notifications[i].IsSkipped = Singleton<SaveHandler>.Instance.WorkingGameData.GameSettingsSave.DisabledNotifications[i];
        }
    }

    public void Save()
    {
        Singleton<SaveHandler>.Instance.WorkingGameData.GameSettingsSave.AreNotificationsInitialized = AreNotificationsInitialized;
        for (int i = 0; i < Notifications.Count; i++)
        {
            Singleton<SaveHandler>.Instance.WorkingGameData.GameSettingsSave.DisabledNotifications[i] = Notifications[i].IsSkipped;
        }
    }

    public void SetNotification(CustomNotificationTypes type, int triggerInSeconds)
    {
        var notification = Notifications.Find(item => item.Data.Type == type);

        if (notification.IsSkipped == true || AreNotificationsInitialized == false)
        {
            return;
        }

        // The type's integer value is the notification id, so cancelling first replaces any
        // pending notification of the same type.
        NotificationManager.CancelNotification((int)notification.Data.Type);
        NotificationManager.ScheduleNotification(triggerInSeconds, Language.Get(notification.Data.Header), Language.Get(notification.Data.Body), (int)notification.Data.Type, null, "spacetitans", 1);
    }

    public void CancelNotification(CustomNotificationTypes type)
    {
        if (AreNotificationsInitialized == false)
        {
            return;
        }

        var notification = Notifications.Find(item => item.Data.Type == type);
        NotificationManager.CancelNotification((int)notification.Data.Type);
    }

    public void ToggleSpecificNotifications(CustomNotificationTypes type, bool newState)
    {
        var notification = Notifications.Find(item => item.Data.Type == type);
        // newState is stored as IsSkipped, so passing true turns this type off.
        notification.IsSkipped = newState;
    }

    public bool IsNotificationShowing(CustomNotificationTypes type)
    {
        var notification = Notifications.Find(item => item.Data.Type == type);
        return notification.IsSkipped == true ? false : true;
    }

    public void SetNotificationForNextFleetShipUnlock()
    {
        double idleShipGoldValue = Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldValue() * Singleton<GameManager>.Instance.GameVariables.GetIdleGoldMultiplierWithDistanceModifier((int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel);
        double nextFleetShipUnlockCost = Singleton<FleetManager>.Instance.GetGoldRequiredToUnlockNextShip() - (double)Singleton<CurrencyManager>.Instance.Gold.Visual;

        // Returns when idle income is zero or less, or when the player is less than 1 gold short
        // of the ship.
        if (idleShipGoldValue <= 0 || nextFleetShipUnlockCost < 1)
        {
            return;
        }

        try
        {
            // The idle gold value is treated as gold per second: with 1000 gold still needed and
            // 10 per second, 1000 / 10 = 100, plus 60 gives a notification in 160 seconds. A
            // quotient below 1 truncates to 0 and schedules nothing, and one beyond int range is
            // caught as OverflowException and also schedules nothing.
            int secondsToSave = checked((int)(nextFleetShipUnlockCost / idleShipGoldValue));
            if (secondsToSave > 0)
            {
                secondsToSave += 60;
                SetNotification(CustomNotificationTypes.NextFleetShipUnlock, secondsToSave);
            }
        }
        catch (OverflowException e)
        {
            Console.WriteLine("CHECKED and CAUGHT:  " + e.ToString());
        }
    }
}
