using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary> The push notifications of the balance (IServerCommunicator.LoadPushNotificationsData). </summary>
public class NotificationList
{
    [JsonProperty("notifications")]
    public List<BalanceNotification> Notifications { get; set; }
}
