/*
 * Gift notification, set up from a friend identifier, with an editable title and description and a
 * read-only gift product.
 */
namespace AllaVex.GameLogic.InGameNotifications.Extensions
{
    using SocialNetwork;

    public interface IGiftNotification : IInGameNotification
    {
        void Initialize(string friendId);
        string Title { get; set; }
        string Description { get; set; }
        Gift GiftProduct { get; }
    }

}
