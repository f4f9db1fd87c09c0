/*
 * One order slot: its product requirements, awards, position values and the time left until the
 * next order. Complete, complete-by-ad and reject report success with the order-desks collection
 * and failure with a plain action. Skipping the wait reports success with no arguments.
 */
namespace AllaVex.GameLogic.OrderDesk
{
    using System.Collections.Generic;
    using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
    using Assets.LanraRa.Utilities;

    public interface IOrderSlot
    {
        Id<IOrderSlot> OrderID { get; set; }
        int Position { get; set; }
        int ServerPosition { get; set; }
        IAwardItem Awards { get; set; }
        List<IProductRequirementItem> ProductOrderItems { get; set; }
        float TimeToNextOrder { get; set; }
        /// <summary>
        /// Read-only here, as is IsWaitingNewOrder, so callers cannot set either through this
        /// interface.
        /// </summary>
        bool IsResourcesEnoughForComplete { get; }
        bool IsWaitingNewOrder { get; }
        string ShopString { get; set; }
        string CustomerString { get; set; }
        Id<IBusinessSector> ParentOrderDeskBusinessSectorID { get; set; }

        void Init();
        void CompleteOrder(System.Action<IOrderDesks> onSuccess, System.Action onFailed);
        void CompleteOrderByAd(System.Action<IOrderDesks> onSuccess, System.Action onFailed);
        void RejectOrder(System.Action<IOrderDesks> onSuccess, System.Action onFailed);
        void SkipOrderWaiting(System.Action onSuccess, System.Action onFailed);
        void StartWaitingOrderTimer();
    }
}
