/*
 * Order desk for one business sector. Slots sit in a dictionary keyed by int, but each operation
 * takes a slot identifier. A slot can be completed, completed by ad, rejected, have its wait
 * skipped, or be looked up.
 */
namespace AllaVex.GameLogic.OrderDesk
{
    using System.Collections.Generic;
    using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
    using AllaVex.GameLogic.PlayerProfile.Models.Api;
    using Assets.LanraRa.Utilities;
    using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;

    public interface IOrderDesk
    {
        Dictionary<int, IOrderSlot> OrderSlotsDictionary { get; set; }
        Id<IBusinessSector> BusinessSectorID { get; set; }

        void CompleteOrder(Id<IOrderSlot> orderSlotID);

        /// <summary>
        /// Unlike the other operations, this one takes a completion action that receives no
        /// arguments.
        /// </summary>
        void CompleteOrderByAd(Id<IOrderSlot> orderSlotID, System.Action onComplte);

        void RejectOrder(Id<IOrderSlot> orderSlotID);

        void SkipOrderWaiting(Id<IOrderSlot> orderSlotID);

        IOrderSlot GetOrderSlotByID(Id<IOrderSlot> orderSlotID);
    }
}
