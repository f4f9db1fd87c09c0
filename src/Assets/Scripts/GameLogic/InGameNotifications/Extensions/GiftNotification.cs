/*
 * Gift notification from a friend. The constructor fixes its type. OnNotificationLoad turns the
 * received rules into GiftProduct, and UseNotification adds that product to the warehouse after
 * the base marks the notification read. Send asks the server to send a gift to the friend set by
 * Initialize, under the active social profile's name.
 */
namespace AllaVex.GameLogic.InGameNotifications.Extensions
{
    using Assets.LanraRa.Utilities;
    using BuildingSystem.Products.Models.Api;
    using PlayerProfile.Models.Api;
    using SocialCommunicator.api;
    using SocialNetwork;

    /// <summary>
    /// Подарок от друга. Отправка - подарок другу из социальной сети (что в нём, решает сервер);
    /// полученный подарок ("rules": product_id, count) игрок забирает, используя сообщение.
    /// </summary>
    public class GiftNotification : InGameNotification, IGiftNotification
    {
        /// <summary>
        /// Set only by Initialize and read only by Send; null until Initialize runs.
        /// </summary>
        private string _friendId;

        public GiftNotification()
        {
            NotificationType = NotificationTypes.Gift;
        }

        [Inject, Newtonsoft.Json.JsonIgnore]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject(SocialNetworkCommunicatorTypes.Secondary), Newtonsoft.Json.JsonIgnore]
        public ISocialNetworkCommunicator jSocialNetworkCommunicator { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public Gift GiftProduct { get; private set; }

        public void Initialize(string friendId)
        {
            _friendId = friendId;
        }

        public override void OnNotificationLoad()
        {
            base.OnNotificationLoad();
            int productId = GetRulesInt("product_id");
            int count = GetRulesInt("count");
            // GetRulesInt gives 0 for a missing or unparsable key, so a rule without product_id or
            // count, or with a value of 0 or less, leaves GiftProduct null; e.g. product_id 12 and
            // count 3 give 3 of product 12.
            GiftProduct = productId > 0 && count > 0 ? new Gift(new Id<Product>(productId), count) : null;
        }

        public override void UseNotification()
        {
            base.UseNotification();
            if (GiftProduct != null)
            {
                // Runs after base.UseNotification has set IsRead; AddProduct raises the
                // products-changed signal.
                jPlayerProfile.PlayerResources.AddProduct(GiftProduct.ProductId, GiftProduct.Count);
            }
        }

        public override void Send()
        {
            // An empty name is sent when the secondary social communicator has no active profile.
            string userName = jSocialNetworkCommunicator.ActiveProfile != null ? jSocialNetworkCommunicator.ActiveProfile.userName : string.Empty;
            // Replaces the base CreateNotification request entirely, so NotificationId is not set
            // here; the result callback does nothing.
            jServerCommunicator.SendGift(jSocialNetworkCommunicator.SocialNetworkType, _friendId, userName, result => { });
        }
    }
}
