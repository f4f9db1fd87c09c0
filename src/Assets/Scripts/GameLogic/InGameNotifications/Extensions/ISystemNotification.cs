/*
 * Notification variant that adds only an editable title and description to the base contract.
 */
namespace AllaVex.GameLogic.InGameNotifications.Extensions
{
    public interface ISystemNotification : IInGameNotification
    {
        string Title { get; set; }
        string Description { get; set; }
    }

}
