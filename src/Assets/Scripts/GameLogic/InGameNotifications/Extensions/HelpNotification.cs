/*
 * Help request notification. For sending, Initialize sets the friend and the product asked for.
 * For a received request, OnNotificationLoad rebuilds HelpProduct from the rules, and
 * UseNotification, after the base marks it read, takes that product from the player's warehouse.
 * Send asks the server, with the player's city id and the active social profile's name, to request
 * the product from the friend.
 */
namespace AllaVex.GameLogic.InGameNotifications.Extensions
{
    using Assets.LanraRa.Utilities;
    using BuildingSystem.Products.Models.Api;
    using PlayerProfile.Models.Api;
    using SocialCommunicator.api;
    using SocialNetwork;

    /// <summary>
    /// Просьба о помощи продуктом. Отправка - попросить друга прислать count продукта productId;
    /// полученная просьба ("rules": product_id, count) при использовании отдаёт продукт со склада игрока.
    /// </summary>
    public class HelpNotification : InGameNotification, IHelpNotification
    {
        /// <summary>
        /// Friend id from Initialize, used only by Send.
        /// </summary>
        private string _friendId;

        public HelpNotification()
        {
            NotificationType = NotificationTypes.Help;
        }

        [Inject, Newtonsoft.Json.JsonIgnore]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject(SocialNetworkCommunicatorTypes.Secondary), Newtonsoft.Json.JsonIgnore]
        public ISocialNetworkCommunicator jSocialNetworkCommunicator { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public HelpItem HelpProduct { get; private set; }

        public void Initialize(string friendId, Id<Product> productId, int count)
        {
            _friendId = friendId;
            // Built as given, with no check of id or count; Send only needs it to be non-null.
            HelpProduct = new HelpItem(productId, count);
        }

        public override void OnNotificationLoad()
        {
            base.OnNotificationLoad();
            int productId = GetRulesInt("product_id");
            int count = GetRulesInt("count");
            // Overwrites what Initialize set. A missing or unparsable key gives 0 from GetRulesInt
            // and leaves HelpProduct null; e.g. product_id 7 with count 0 gives null.
            HelpProduct = productId > 0 && count > 0 ? new HelpItem(new Id<Product>(productId), count) : null;
        }

        public override void UseNotification()
        {
            base.UseNotification();
            // When the player holds too little, nothing is removed while the notification stays
            // read, because base.UseNotification ran first; e.g. asking 4 with 3 in stock removes
            // none.
            if (HelpProduct != null && jPlayerProfile.PlayerResources.HasEnoughProduct(HelpProduct.ProductId, HelpProduct.Count))
            {
                jPlayerProfile.PlayerResources.RemoveProduct(HelpProduct.ProductId, HelpProduct.Count);
            }
        }

        public override void Send()
        {
            // With no product (no Initialize, or a load that produced none), nothing is sent.
            if (HelpProduct == null)
            {
                return;
            }

            string userName = jSocialNetworkCommunicator.ActiveProfile != null ? jSocialNetworkCommunicator.ActiveProfile.userName : string.Empty;
            // Replaces the base CreateNotification request, so NotificationId is not set here; the
            // server's result is ignored.
            jServerCommunicator.AskForHelp(jPlayerProfile.UserCity.Id, jSocialNetworkCommunicator.SocialNetworkType, _friendId, userName,
                HelpProduct.ProductId, HelpProduct.Count, result => { });
        }
    }
}
