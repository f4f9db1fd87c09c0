using System;
using Newtonsoft.Json;

/// <summary>
/// A span of time of a push notification (when it fires, from now, or how often it repeats): seconds, minutes,
/// hours and days.
/// </summary>
public class NotificationTime
{
    public NotificationTime()
    {
    }

    /// <summary> A span of the given seconds. </summary>
    public NotificationTime(int seconds) : this(seconds, 0, 0, 0)
    {
    }

    public NotificationTime(int seconds, int minutes, int hours, int days)
    {
        Seconds = seconds;
        Minutes = minutes;
        Hours = hours;
        Days = days;
    }

    [JsonProperty("seconds")]
    public int Seconds { get; set; }

    [JsonProperty("minutes")]
    public int Minutes { get; set; }

    [JsonProperty("hours")]
    public int Hours { get; set; }

    [JsonProperty("days")]
    public int Days { get; set; }

    /// <summary> The whole span in seconds. </summary>
    public long GetTotalSeconds()
    {
        return Seconds + Minutes * 60L + Hours * 3600L + Days * 86400L;
    }

    /// <summary> The moment the span ends, counted from now. </summary>
    public DateTime GetFireDateTime()
    {
        return DateTime.Now.AddSeconds(GetTotalSeconds());
    }

    public override string ToString()
    {
        return string.Format("{0}d {1}h {2}m {3}s", Days, Hours, Minutes, Seconds);
    }
}
