/*
 * Declares local notification handling: setup, cancelling all notifications, resetting the badge,
 * one-off or repeating sends, moving a notification from an old fire time to a new one, and
 * cancelling one by body text and fire time.
 */
using System;

#region using

#endregion

public interface IPushNotificationsController
{
    void Init();

    void CancelAndClearAllLocalNotifications();

    void ResetAppBadgeIcon();

    void SendLocalNotification(DateTime fireDate, string alertBody, string alertTitle);

    /// <summary>
    /// The repeat interval is given as a long count of seconds.
    /// </summary>
    void SendLocalNotificationWithSequence(DateTime fireDate, long repeatingIntervalInSeconds, string alertBody, string alertTitle);

    void UpdgradeLocalNotification(DateTime oldFireDateTime, DateTime newFireDateTime, string alertBody, string alertTitle);

    void UpgradeLocalNotificationWithSequence(DateTime oldFireDateTime, DateTime newFireDateTime, string alertBody, string alertTitle);

    void CancelLocalNotification(string alertBody, DateTime fireDateTime);
}
