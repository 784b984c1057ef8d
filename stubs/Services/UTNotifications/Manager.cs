// Stand-in for the UTNotifications plugin: no system notifications here. Scheduled local notifications are
// kept in Manager.Instance.ScheduledNotifications (cancel and cancel-all remove them) and, as the device keeps
// them after the game closes, written to "notifications.json" under Application.persistentDataPath; nothing
// is ever received or clicked while the game runs in this process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UTNotifications
{
    /// <summary>A scheduled local notification.</summary>
    public class LocalNotification
    {
        public int id;
        public string title;
        public string text;
        public DateTime triggerAtUtc;
        public IDictionary<string, string> userData;
        public string notificationProfile;
        public int badgeNumber;
    }

    /// <summary>A notification delivered to the app (never produced here).</summary>
    public class ReceivedNotification
    {
        public int id;
        public string title;
        public string text;
    }

    public class Manager
    {
        private static Manager instance;

        public static Manager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Manager();
                }
                return instance;
            }
        }

#pragma warning disable 0067 // Nothing is ever received or clicked here, so these are never raised.
        public event Action<ReceivedNotification> OnNotificationClicked;
        public event Action<IList<ReceivedNotification>> OnNotificationsReceived;
#pragma warning restore 0067

        public readonly List<LocalNotification> ScheduledNotifications = new List<LocalNotification>();

        public bool Initialized { get; private set; }
        public int Badge { get; private set; }

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            Initialized = true;
            return true;
        }

        public bool NotificationsEnabled()
        {
            return Initialized;
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id,
            IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            // A new notification with the same id replaces the old one.
            CancelNotification(id);
            ScheduledNotifications.Add(new LocalNotification
            {
                id = id,
                title = title,
                text = text,
                triggerAtUtc = DateTime.UtcNow.AddSeconds(triggerInSeconds),
                userData = userData,
                notificationProfile = notificationProfile,
                badgeNumber = badgeNumber
            });
            Keep();
        }

        public void CancelNotification(int id)
        {
            ScheduledNotifications.RemoveAll(n => n.id == id);
            Keep();
        }

        public void CancelAllNotifications()
        {
            ScheduledNotifications.Clear();
            Keep();
        }

        private void Keep()
        {
            string path = Path.Combine(UnityEngine.Application.persistentDataPath, "notifications.json");
            File.WriteAllText(path, JsonSerializer.Serialize(ScheduledNotifications, new JsonSerializerOptions { IncludeFields = true, WriteIndented = true }));
        }

        /// <summary>Nothing is shown in a notification area here, so there is nothing to hide.</summary>
        public void HideAllNotifications()
        {
        }

        public void SetBadge(int badgeNumber)
        {
            Badge = badgeNumber;
        }
    }
}
