/*
 * Pairs a notification's config with a skip flag whose setter also drives the shared notification
 * handler. Skipping cancels the scheduled notification by its type number, and unskipping marks
 * notifications as initialized.
 */
using System;

[Serializable]
public class CustomNotificationData
{
    public NotificationConfigData Data;

    private bool _isSkipped;
    public bool IsSkipped
    {
        get { return this._isSkipped; }
        set
        {
            this._isSkipped = value;
            if (this._isSkipped)
            {
                // Cancellation runs only after initialization, so skipping earlier just records
                // the flag.
                if (Singleton<NotificationHandler>.Instance.AreNotificationsInitialized)
                    Singleton<NotificationHandler>.Instance.NotificationManager.CancelNotification((int)this.Data.Type);
            }

            else
            {
                if (!Singleton<NotificationHandler>.Instance.AreNotificationsInitialized)
                    Singleton<NotificationHandler>.Instance.AreNotificationsInitialized = true;
            }
        }
    }

}
