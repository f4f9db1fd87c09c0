namespace AllaVex.GameLogic.InGameNotifications.Extensions
{
    /// <summary>
    /// Сообщение от игры (администрации): только заголовок и текст.
    /// </summary>
    public class SystemNotification : InGameNotification, ISystemNotification
    {
        public SystemNotification()
        {
            NotificationType = NotificationTypes.System;
        }
    }
}
