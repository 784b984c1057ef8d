/*
 * Saved player settings: notification setup, three per-notification disabled flags, rating and
 * follow flags, and whether two popups should show.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameSettingsSaveData
{
    public bool AreNotificationsInitialized;
    public List<bool> DisabledNotifications;

    public bool RatingDone;
    public bool FollowDone;
    public bool RatingPopupShown;

    public bool ShowDailyBossNotificationPopup;
    
    public bool ShowFleetShipNotificationPopup;

    public GameSettingsSaveData()
    {
        this.AreNotificationsInitialized = false;
        this.DisabledNotifications = new List<bool>();
        // Adds three entries, all true, so every notification slot starts out marked disabled.
        for (int i = 0; i < 3; i++)
        {
            this.DisabledNotifications.Add(true);
        }

        ShowDailyBossNotificationPopup = true;
        ShowFleetShipNotificationPopup = true;
        
        this.RatingDone = false;
        this.FollowDone = false;
        this.RatingPopupShown = false;
    }
}
