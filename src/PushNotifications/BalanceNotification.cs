using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// A push notification of the balance (/v1/game/notification-push): its type, title and the texts (localization
/// keys with {0}, {1} for the building, product or level) one of which is shown, when it fires and how often it
/// repeats. Independent notifications don't wait for a game event (e.g. "we miss you").
/// </summary>
public class BalanceNotification
{
    private static readonly Random MessageRandom = new Random();

    /// <summary> The NotificationType as the balance gives it. </summary>
    [JsonProperty("type")]
    public int _type;

    [JsonIgnore]
    public NotificationType Type
    {
        get { return (NotificationType)_type; }
    }

    [JsonProperty("title")]
    public string Title { get; set; }

    [JsonProperty("independent")]
    public bool Independent { get; set; }

    [JsonProperty("messages")]
    public List<string> LocalizationKeys { get; set; }

    /// <summary> How often the notification repeats; null: it doesn't. </summary>
    [JsonProperty("repeating_time")]
    public NotificationTime RepeatingTime { get; set; }

    /// <summary> When the notification fires, from the moment it is sent. </summary>
    [JsonProperty("notification_time")]
    public NotificationTime NotificationTime { get; set; }

    /// <summary> The text made by the last GenerateNotificationMessage. </summary>
    [JsonIgnore]
    public string GeneratedNotificationMessage { get; private set; }

    /// <summary> Picks one of the texts, localizes it and puts the parameters in. </summary>
    public string GenerateNotificationMessage(string firstStringLocalizeParameter, string secondStringLocalizeParameter)
    {
        if (LocalizationKeys == null || LocalizationKeys.Count == 0)
        {
            GeneratedNotificationMessage = Title ?? string.Empty;
            return GeneratedNotificationMessage;
        }

        string key = LocalizationKeys[MessageRandom.Next(LocalizationKeys.Count)];
        var localization = Singleton<LocalizationMLS>.Instance;
        string text = localization != null ? localization.GetText(key) : key;

        try
        {
            GeneratedNotificationMessage = string.Format(text, firstStringLocalizeParameter ?? string.Empty, secondStringLocalizeParameter ?? string.Empty);
        }
        catch (FormatException)
        {
            GeneratedNotificationMessage = text;
        }

        return GeneratedNotificationMessage;
    }

    /// <summary> Sets when the notification fires, from the moment it is sent. </summary>
    public void SetNotificationTime(int seconds, int minutes, int hours, int days)
    {
        NotificationTime = new NotificationTime(seconds, minutes, hours, days);
    }

    /// <summary> The moment the notification fires when sent now. </summary>
    public DateTime GetFireDateTime()
    {
        return NotificationTime != null ? NotificationTime.GetFireDateTime() : DateTime.Now;
    }

    /// <summary> The repeating interval in seconds; 0 when it doesn't repeat. </summary>
    public long GetRepeatingInterval()
    {
        return RepeatingTime != null ? RepeatingTime.GetTotalSeconds() : 0;
    }
}
