/*
 * Shared shape of in-game notifications: identifier, receive time kept both as an integer Unix
 * time and as a DateTime, read flag, type, and use, load and send operations.
 */
namespace AllaVex.GameLogic.InGameNotifications
{
    using System;
    using Assets.LanraRa.Utilities;

    public enum NotificationTypes
    {
        /// <summary>
        /// Values are explicit and skip 3, so casting 3 to this enum gives an unnamed value.
        /// </summary>
        System                      = 1,
        Pvp                         = 2,
        Gift                        = 4,
        Help                        = 5
    }

    public interface IInGameNotification
    {
        Id<IInGameNotification> NotificationId { get; set; }
        int RecivedUnixTime { get; set; }
        DateTime RecivedTime { get; }
        bool IsRead { get; set; }
        NotificationTypes NotificationType { get; }

        void UseNotification();
        void OnNotificationLoad();
        void Send();
    }
}
