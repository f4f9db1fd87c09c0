/*
 * Keeps scheduled local notifications in memory instead of handing them to a system: sending
 * appends an entry, the upgrade methods rewrite matching entries in place, and cancelling removes
 * them. Entries are matched only by fire date and alert body.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The local notifications of a platform without a notifications plugin (the editor): they are kept in a list
/// (and logged) instead of being handed to the system; nothing shows them.
/// </summary>
public class EditorPushNotificationsController : IPushNotificationsController
{
    public class ScheduledNotification
    {
        public DateTime FireDate;
        /// <summary>
        /// Zero for a notification that does not repeat; SendLocalNotification always passes zero.
        /// </summary>
        public long RepeatingIntervalInSeconds;
        public string AlertBody;
        public string AlertTitle;
    }

    private readonly List<ScheduledNotification> _scheduled = new List<ScheduledNotification>();

    /// <summary>The notifications scheduled and not cancelled.</summary>
    public List<ScheduledNotification> Scheduled
    {
        get { return _scheduled; }
    }

    public void Init()
    {
    }

    public void CancelAndClearAllLocalNotifications()
    {
        // Afterwards Scheduled is an empty list.
        _scheduled.Clear();
    }

    public void ResetAppBadgeIcon()
    {
    }

    public void SendLocalNotification(DateTime fireDate, string alertBody, string alertTitle)
    {
        SendLocalNotificationWithSequence(fireDate, 0, alertBody, alertTitle);
    }

    public void SendLocalNotificationWithSequence(DateTime fireDate, long repeatingIntervalInSeconds, string alertBody, string alertTitle)
    {
        // Entries are never merged, so sending the same notification twice keeps two entries, and
        // a later cancel removes both.
        _scheduled.Add(new ScheduledNotification
        {
            FireDate = fireDate,
            RepeatingIntervalInSeconds = repeatingIntervalInSeconds,
            AlertBody = alertBody,
            AlertTitle = alertTitle
        });
        Debug.Log("Local notification at " + fireDate + ": " + alertTitle + " - " + alertBody);
    }

    public void UpdgradeLocalNotification(DateTime oldFireDateTime, DateTime newFireDateTime, string alertBody, string alertTitle)
    {
        UpgradeLocalNotificationWithSequence(oldFireDateTime, newFireDateTime, alertBody, alertTitle);
    }

    public void UpgradeLocalNotificationWithSequence(DateTime oldFireDateTime, DateTime newFireDateTime, string alertBody, string alertTitle)
    {
        // Every entry with the old date and the same body is changed, not only the first; if none
        // matches, nothing is added. The repeat interval is kept as it was.
        foreach (var notification in _scheduled)
        {
            if (notification.FireDate == oldFireDateTime && notification.AlertBody == alertBody)
            {
                notification.FireDate = newFireDateTime;
                notification.AlertTitle = alertTitle;
            }
        }
    }

    public void CancelLocalNotification(string alertBody, DateTime fireDateTime)
    {
        // The title and the repeat interval are not compared, so entries differing only in those
        // go together.
        _scheduled.RemoveAll(n => n.AlertBody == alertBody && n.FireDate == fireDateTime);
    }
}
