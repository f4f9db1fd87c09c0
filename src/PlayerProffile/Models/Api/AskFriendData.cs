/*
 * Carries one request to a friend: friend and product ids, a numeric type and a remaining-time
 * count.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;

namespace AllaVex.GameLogic.ServerCommunication.Models.Api
{
    public class AskFriendData
    {
		public Id<IPlayerProfile> friend_id { get; set; }
		public Id<Product> product_id { get; set; }
		public int type { get; set; }
		public int timeleft { get; set; }
    }
}
