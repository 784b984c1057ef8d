/*
 * Defines the notification config asset: a list of header and body text keyed by notification
 * type.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotificationConfig : ScriptableObject
{
    public List<NotificationConfigData> Notifications;
}

[System.Serializable]
public class NotificationConfigData {
    public CustomNotificationTypes Type;
    public string Header;
    public string Body;
}
