/*
 * Notifications manager contract. It holds the notification list and an update frequency, and
 * refreshes the list with an optional callback. It uses a notification inside a given city with
 * optional success and failure callbacks, and sends or adds single notifications.
 */
namespace AllaVex.GameLogic.InGameNotifications
{
    using System;
    using System.Collections.Generic;
    using Assets.LanraRa.Utilities;
    using BuildingSystem.City.Models.Api;

    public interface IInGameNotificationsManager
    {
        float UpdateNotificationsFrequency { get; set; }
        List<IInGameNotification> InGameNotifications { get; set; }

        void UpdateNotifications(Action<List<IInGameNotification>> callback = null);

        void UseNotification(Id<IUserCity> cityId, Id<IInGameNotification> noficationdId,
            Action OnSucces = null,
            Action OnFail = null);

        void SendNotification(IInGameNotification notification);

        void AddNotificatopn(IInGameNotification notification);

    }
}
