/*
 * Declares an order truck with slots, product rewards, trip timing and status. It also offers
 * send, skip, reward and unlock operations, some confirmed through callbacks.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;

namespace AllaVex.GameLogic.CityOrderDesk
{
    public interface IOrderTruck
    {
        Id<IOrderTruck> ID { get; set; }

        List<ITruckSlot> TruckSlots { get; set; }

        Dictionary<Id<Product>, int> Rewards { get; set; }

        int Position { get; set; }

        float TripTime { get; set; }

        float TotalTripTime { get;}

        /// <summary>
        /// A raw int kept alongside the typed CurrentStatus below; TruckStatus holds the named
        /// values.
        /// </summary>
        int Status { get; set; }
        
        TruckStatus CurrentStatus { get; set; }

        int UnlockPremiumPrice { get; }

        void Init();

        /// <summary>
        /// Takes a callback for server confirmation, while SendOrderbyVideo takes none.
        /// </summary>
        void SendOrder(Action onServerConfirmedSend);
        void SendOrderbyVideo();

        void SkipOrderWaiting(Action onServerConfirmedSkip);

        void TakeReward(Id<Product> productID);

        void UnlockCar();
    }
}
