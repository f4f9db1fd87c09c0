/*
 * Static helpers that turn a number of seconds into strings for the UI. The static constructor
 * reads the localized day, hour, minute and second suffixes. It reads them again each time
 * LocalizationMLS raises OnChangedLanguage, so GetFormattedTimeFromSeconds uses the suffixes last
 * read. The other two helpers do not use the suffixes and print colon-separated clock strings
 * instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class UiUtilities
{
    /// <summary>
    /// These public mutable fields hold whatever UpdateTimeSigns last read, and any code can
    /// overwrite them.
    /// </summary>
    public static string daySign;
    public static string hourSign;
    public static string minSign;
    public static string secSign;

    static UiUtilities()
    {
        UpdateTimeSigns();
        // This handler is attached once in the static constructor and is never removed.
        Singleton<LocalizationMLS>.Instance.OnChangedLanguage += UpdateTimeSigns;
    }

    private static void UpdateTimeSigns()
    {
        daySign = Singleton<LocalizationMLS>.Instance.GetText("TIMESIGN_DAYS");
        hourSign = Singleton<LocalizationMLS>.Instance.GetText("TIMESIGN_HOURS");
        minSign = Singleton<LocalizationMLS>.Instance.GetText("TIMESIGN_MINUTES");
        secSign = Singleton<LocalizationMLS>.Instance.GetText("TIMESIGN_SECONDS");
    }

    /// <summary>
    /// Represents seconds like minutes\hours progress.
    /// </summary>
    /// <returns>The formatted time from seconds.</returns>
    /// <param name="seconds">Seconds.</param>
    public static string GetFormattedTimeFromSeconds(int seconds)
    {
        // The largest non-zero unit picks the format, and smaller units are still printed when
        // zero. For example, 90061 gives 01, 01, 01 and 01 with the day, hour, minute and second
        // suffixes, and 3600 gives 01, 00 and 00 with the hour, minute and second suffixes.
        TimeSpan t = TimeSpan.FromSeconds(seconds);
        if (t.Days > 0)
        {
            string answer = string.Format("{0:D2}{4} {1:D2}{5} {2:D2}{6} {3:D2}{7}",
                t.Days, t.Hours, t.Minutes, t.Seconds,
                daySign, hourSign, minSign, secSign
            );
            return answer;
        }
        if (t.Hours > 0)
        {
            string answer = string.Format("{0:D2}{3} {1:D2}{4} {2:D2}{5}",
                t.Hours, t.Minutes, t.Seconds,
                hourSign, minSign, secSign
            );
            return answer;
        }
        if (t.Minutes > 0)
        {
            string answer = string.Format("{0:D2}{2} {1:D2}{3}",
                t.Minutes, t.Seconds,
                minSign, secSign
            );
            return answer;
        }
        // Zero or negative input falls through to an empty string, because every component of a
        // negative TimeSpan is zero or negative.
        if (t.Seconds > 0)
        {
            string answer = string.Format("{0:D2}{1}", t.Seconds, secSign);
            return answer;
        }
        return string.Empty;
    }

    public static string GetFormattedTimeFromSeconds_H_M_S(double time)
    {
        // Negative times are clamped to zero, so the result is 00:00:00 rather than negative
        // fields.
        var seconds = time >= 0 ? time : 0;
        TimeSpan t = TimeSpan.FromSeconds(seconds);
        // TotalHours folds whole days into the hour field, so 90061 seconds gives "25:01:01". D2
        // pads to at least two digits and does not truncate.
        var hourTotal = (int)t.TotalHours;
        string answer = string.Format("{0:D2}:{1:D2}:{2:D2}", 
            hourTotal, t.Minutes, t.Seconds);
        return answer;
    }

    public static string GetFormattedTimeFromSeconds_M_S(double time)
    {
        var seconds = time >= 0 ? time : 0;
        TimeSpan t = TimeSpan.FromSeconds(seconds);
        // Durations under one hour drop the hour field, so 75 seconds gives "01:15". Longer
        // durations fall back to the same H:M:S layout as the helper above.
        if ((int)t.TotalHours == 0)
        {
            string answer = string.Format("{0:D2}:{1:D2}", 
                t.Minutes, t.Seconds);
            return answer;
        }
        else
        {
            var hourTotal = (int)t.TotalHours;
            string answer = string.Format("{0:D2}:{1:D2}:{2:D2}", 
                hourTotal, t.Minutes, t.Seconds);
            return answer;
        }
    }
}
