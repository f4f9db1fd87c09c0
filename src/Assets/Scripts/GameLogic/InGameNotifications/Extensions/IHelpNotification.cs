/*
 * Help notification, set up from a friend identifier, a product identifier and a count. It has an
 * editable title and description and a read-only help item.
 */
namespace AllaVex.GameLogic.InGameNotifications.Extensions
{
    using BuildingSystem.Products.Models.Api;
    using Assets.LanraRa.Utilities;
    using SocialNetwork;

    public interface IHelpNotification : IInGameNotification
    {
        string Title { get; set; }
        string Description { get; set; }
        HelpItem HelpProduct { get; }

        void Initialize(string friendId, Id<Product> productId, int count);
    }
}
