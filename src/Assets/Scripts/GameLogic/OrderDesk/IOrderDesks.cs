/*
 * Collection of order desks keyed by int, with a lookup by business sector identifier, a settable
 * price for skipping an order wait and a nano-gem count.
 */
namespace AllaVex.GameLogic.OrderDesk
{
    using System.Collections.Generic;
    using Assets.LanraRa.Utilities;
    using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
    using AllaVex.GameLogic.PlayerProfile.Models.Api;

    public interface IOrderDesks
    {
        Dictionary<int, IOrderDesk> OrderDesksDictionary { get; set; }
        Price SkipWaitingOrderPrice { get; set; }
        IOrderDesk GetOrderDesk(Id<IBusinessSector> businessSectorID);
        int NanoGems { get; set; }
    }
}
