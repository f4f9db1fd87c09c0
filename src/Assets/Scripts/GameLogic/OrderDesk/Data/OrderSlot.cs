/*
 * Models one order slot and runs its waiting timer. Init turns the server's NextOrderTime into
 * seconds left and starts a timer that refreshes TimeToNextOrder every half second. When the timer
 * ends, or a skip succeeds, OnWaitingFinished reloads all order desks, re-inits every slot in them
 * and dispatches SignalOnOrderReady. Each action first checks the slot's state locally, and only
 * those local checks call onFailed. The timer handle is the state kept between calls, and
 * CancelTimer drops it before a new timer starts.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.Utilities;
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models;
using AllaVex.GameLogic.ServerCommunication.Models.Api;

namespace AllaVex.GameLogic.OrderDesk
{
    /// <summary>
    /// One order slot of a sector's order desk (the server's "orders" of a sector): the products the customer wants,
    /// the award, and, while the slot waits for its next order, when that order comes (server UTC seconds).
    /// Completing, completing for a watched video and rejecting go through the server, which answers with all the
    /// order desks as they are now; when the waiting ends (or is skipped) the desks are loaded again and
    /// SignalOnOrderReady tells the panel.
    /// </summary>
    public class OrderSlot : IOrderSlot
    {
        /// <summary>
        /// Seconds between OnTick calls, so TimeToNextOrder is at most this stale.
        /// </summary>
        private const float TIMER_TICK_INTERVAL = 0.5f;

        #region Json Properties

        [JsonProperty("id")]
        public Id<IOrderSlot> OrderID { get; set; }

        [JsonProperty("position")]
        public int ServerPosition { get; set; }

        [JsonProperty("awards")]
        public IAwardItem Awards { get; set; }

        [JsonProperty("products")]
        public List<IProductRequirementItem> ProductOrderItems { get; set; }

        /// <summary>
        /// Absolute server UTC seconds; 0 or less means no wait, and Init turns it into
        /// TimeToNextOrder.
        /// </summary>
        [JsonProperty("time_next_order")]
        public long NextOrderTime { get; set; }

        [JsonProperty("shop")]
        public string ShopString { get; set; }

        [JsonProperty("customer")]
        public string CustomerString { get; set; }

        #endregion

        #region Injects

        [Inject] public IServerCommunicator jServerCommunicator { get; set; }
        [Inject] public IServerTime jServerTime { get; set; }
        [Inject] public ITimerManager jTimerManager { get; set; }
        [Inject] public IPlayerProfile jPlayerProfile { get; set; }
        [Inject] public IOrderDesks jOrderDesks { get; set; }
        [Inject] public SignalOnOrderReady jSignalOnOrderReady { get; set; }

        #endregion

        private ITimer _timer;
        private float _totalWaitingTime;

        /// <summary>The place of the slot in the order desk panel (the panel sets it).</summary>
        [JsonIgnore]
        public int Position { get; set; }

        /// <summary>Seconds left until the next order comes.</summary>
        [JsonIgnore]
        public float TimeToNextOrder { get; set; }

        [JsonIgnore]
        public Id<IBusinessSector> ParentOrderDeskBusinessSectorID { get; set; }

        [JsonIgnore]
        public bool IsWaitingNewOrder
        {
            // A slot with no products counts as waiting even with no time left, so the order
            // actions refuse an empty slot.
            get { return TimeToNextOrder > 0 || ProductOrderItems == null || ProductOrderItems.Count == 0; }
        }

        [JsonIgnore]
        public bool IsResourcesEnoughForComplete
        {
            get
            {
                if (ProductOrderItems == null)
                {
                    return false;
                }

                foreach (var item in ProductOrderItems)
                {
                    // Returns false at the first product the player lacks.
                    if (!jPlayerProfile.PlayerResources.HasEnoughProduct(new Id<Product>(item.ProductID), item.Count))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public void Init()
        {
            // E.g. NextOrderTime 1000 with CurrentUTC 940 gives 60 seconds and a timer; a time
            // already passed gives a negative value, reset to 0 below without reloading the desks.
            TimeToNextOrder = NextOrderTime > 0 ? NextOrderTime - jServerTime.CurrentUTC : 0;
            if (TimeToNextOrder > 0)
            {
                StartWaitingOrderTimer();
            }
            else
            {
                TimeToNextOrder = 0;
                // Drops any timer left from an earlier Init, since OnWaitingFinished re-inits
                // every slot.
                CancelTimer();
            }
        }

        public void StartWaitingOrderTimer()
        {
            CancelTimer();

            // A wait that is already over finishes at once, which reloads the desks.
            if (TimeToNextOrder <= 0)
            {
                OnWaitingFinished();
                return;
            }

            _totalWaitingTime = TimeToNextOrder;
            // OnTick receives the total time passed, which it subtracts from _totalWaitingTime
            // stored just above.
            _timer = jTimerManager.SetTimeout(TimeToNextOrder, TIMER_TICK_INTERVAL, OnWaitingFinished, OnTick);
        }

        public void CompleteOrder(Action<IOrderDesks> onSuccess, Action onFailed)
        {
            if (IsWaitingNewOrder || !IsResourcesEnoughForComplete)
            {
                if (onFailed != null) onFailed();
                return;
            }

            // Products leave the local resources before the server answers; entries for the same
            // product are merged into one amount.
            jPlayerProfile.PlayerResources.RemoveProducts(GetRequiredProducts());
            jServerCommunicator.CompleteOrder(this, jOrderDesks, onSuccess);
        }

        public void CompleteOrderByAd(Action<IOrderDesks> onSuccess, Action onFailed)
        {
            if (IsWaitingNewOrder)
            {
                if (onFailed != null) onFailed();
                return;
            }

            jServerCommunicator.CompleteOrderByAd(this, jOrderDesks, onSuccess);
        }

        public void RejectOrder(Action<IOrderDesks> onSuccess, Action onFailed)
        {
            if (IsWaitingNewOrder)
            {
                if (onFailed != null) onFailed();
                return;
            }

            jServerCommunicator.RejectOrder(this, jOrderDesks, onSuccess);
        }

        public void SkipOrderWaiting(Action onSuccess, Action onFailed)
        {
            if (!IsWaitingNewOrder)
            {
                if (onFailed != null) onFailed();
                return;
            }

            // onSuccess runs before the wait is cleared and the desks are reloaded.
            jServerCommunicator.SkipOrderWaiting(this, () =>
            {
                if (onSuccess != null) onSuccess();
                TimeToNextOrder = 0;
                OnWaitingFinished();
            });
        }

        private Dictionary<Id<Product>, int> GetRequiredProducts()
        {
            var products = new Dictionary<Id<Product>, int>();
            foreach (var item in ProductOrderItems)
            {
                var productId = new Id<Product>(item.ProductID);
                int count;
                // TryGetValue leaves count at 0 for a new product; e.g. items (5, 2) and (5, 3)
                // give {5: 5}.
                products.TryGetValue(productId, out count);
                products[productId] = count + item.Count;
            }

            return products;
        }

        private void OnTick(float totalPassedTime)
        {
            // E.g. a 60-second wait after 12.5 seconds gives 47.5; Max keeps the value from going
            // below 0.
            TimeToNextOrder = Math.Max(0f, _totalWaitingTime - totalPassedTime);
        }

        private void OnWaitingFinished()
        {
            CancelTimer();
            // Set to 0 so the slot shows no time left while the desks load.
            TimeToNextOrder = 0;

            // The new order comes from the server: load the desks again, then tell the panel.
            jServerCommunicator.LoadOrderDesks(jOrderDesks, desks =>
            {
                foreach (var orderDesk in desks.OrderDesksDictionary.Values)
                {
                    foreach (var orderSlot in orderDesk.OrderSlotsDictionary.Values)
                    {
                        // Re-inits every slot of the loaded desks, so each one starts or clears
                        // its own timer from its new NextOrderTime.
                        orderSlot.Init();
                    }
                }

                // Sent after every slot is re-inited, carrying the id of the slot whose wait
                // ended.
                jSignalOnOrderReady.Dispatch(OrderID);
            });
        }

        private void CancelTimer()
        {
            if (_timer != null)
            {
                // A timer that has already fired is only dropped, not cancelled. The field is
                // cleared either way, so a later StartWaitingOrderTimer sets a new one.
                if (_timer.IsEnabled)
                {
                    _timer.CancelTimeout();
                }
                _timer = null;
            }
        }
    }
}
