/*
 * Holds one business sector's order slots, keyed in JSON under orders. It turns player actions on
 * a slot (complete, complete after an ad, reject, skip waiting) into a guard check followed by a
 * call on the slot with success and failure callbacks. When a complete or reject succeeds, the
 * slot returns a fresh order-desk registry that replaces the injected one. Every slot in every
 * desk is then re-initialised before signals fire. Completing also grants experience and coins
 * from the slot's awards and forwards any dropped nanogems. Slots are found by their own order ID
 * through a linear scan.
 */
using System.Collections.Generic;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.Engine.UI.Views.Popups;
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;
using strange.extensions.injector.api;

namespace AllaVex.GameLogic.OrderDesk
{
    public class OrderDesk : IOrderDesk
    {
        [JsonProperty("orders")]
        public Dictionary<int, IOrderSlot> OrderSlotsDictionary
        {
            get;
            set;
        }

        private Id<IBusinessSector> _businessSectorID;
        /// <summary>
        /// Setting the sector also stamps it onto every slot present at that moment. Slots added
        /// later do not receive it, so it must be set after the dictionary is filled.
        /// </summary>
        public Id<IBusinessSector> BusinessSectorID
        {
            get => _businessSectorID;
            set
            {
                _businessSectorID = value;
                // With no slots yet, for instance before PostConstruct, only the backing field is
                // stored.
                if (OrderSlotsDictionary == null)
                {
                    return;
                }

                foreach (var orderSlot in OrderSlotsDictionary.Values)
                {
                    orderSlot.ParentOrderDeskBusinessSectorID = value;
                }
            }
        }

        [Inject] public IDebug               jDebug               { get; set; }
        [Inject] public IPlayerProfile       jPlayerProfile       { get; set; }
        [Inject] public IGameManager         jGameManager         { get; set; }
        [Inject] public IPopupManager        jPopupManager        { get; set; }
        [Inject] public IInjectionBinder     jInjectionBinder     { get; set; }
        [Inject] public IOrderDesks          jOrderDesks          { get; set; }
        [Inject] public SignalLaunchSoftTutorial jSignalLaunchSoftTutorial { get; set; }
        [Inject] public SignalOnSectorsOrderSended jSignalOnSectorsOrderSended { get; set; }
        [Inject] public SignalOnOrderProduced jSignalOnOrderProduced { get; set; }
        [Inject] public SignalOnOrderRejected jSignalOnOrderRejected { get; set; }
        [Inject] public SignalOnSkipOrderWaiting jSignalOnSkipOrderWaiting { get; set; }
        [Inject] public SignalOnNanoGemsDropped jSignalOnNanoGemsDropped { get; set; }

        [PostConstruct]
        public void PostConstruct()
        {
            // Deserialization may leave the dictionary unset; an empty one keeps the lookups and
            // loops below from dereferencing null.
            if (OrderSlotsDictionary == null)
            {
                OrderSlotsDictionary = new Dictionary<int, IOrderSlot>();
            }
        }

        public void CompleteOrder(Id<IOrderSlot> orderSlotID)
        {
            var orderSlotToComplete = GetOrderSlotByID(orderSlotID);
            // The order is refused locally if resources fall short or the slot is still waiting
            // for a new order; both cases only log.
            if (!orderSlotToComplete.IsResourcesEnoughForComplete)
            {
                jDebug.Log("Не все ресурсы есть для выполнения этого заказа");
                return;
            }

            if (orderSlotToComplete.IsWaitingNewOrder)
            {
                jDebug.Log("Этот слот всё еще ожидает заказ, нельзя выполнить заказ, которого нет");
                return;
            }

            orderSlotToComplete.CompleteOrder((newOrderDesks) =>
                                              {
                                                  // The callback's registry replaces the injected
                                                  // reference for this desk. Every slot across all
                                                  // desks is re-initialised from it before any
                                                  // listener is notified.
                                                  jOrderDesks = newOrderDesks;
                                                  foreach (var orderDesk in jOrderDesks.OrderDesksDictionary)
                                                  {
                                                      foreach (var orderSlot in orderDesk.Value.OrderSlotsDictionary)
                                                      {
                                                          orderSlot.Value.Init();
                                                      }
                                                  }

                                                  jSignalOnSectorsOrderSended.Dispatch(orderSlotToComplete, BusinessSectorID);
                                                  
                                                  //Analytics
                                                  jSignalOnOrderProduced.Dispatch(new OrderDeskInfo(orderSlotToComplete));
                                                  // Rewards come from the completed slot's Awards, the
                                                  // same slot object passed to the signals above.
                                                  jPlayerProfile.CurrentLevelData.AddExperience(orderSlotToComplete.Awards.Experience, true);
                                                  jPlayerProfile.PlayerResources.AddSoftCurrency(orderSlotToComplete.Awards.Coins);

                                                  // Nanogems are dispatched once and then zeroed on
                                                  // the returned registry, so a later completion does
                                                  // not report the same drop again.
                                                  if (newOrderDesks.NanoGems > 0)
                                                  {
                                                      jSignalOnNanoGemsDropped.Dispatch(newOrderDesks.NanoGems);
                                                      newOrderDesks.NanoGems = 0;
                                                  }
                                                  
                                                  jDebug.Log($"Выполнен заказ с ID {orderSlotID}", true);
                                              }, 
                                              () =>
                                              {
                                                  // On failure nothing is changed or granted; only a
                                                  // log is written.
                                                  jDebug.Log("По какой-то причине заказ не удалось выполнить");
                                              });
        }

        /// <summary>
        /// Same flow as CompleteOrder, except that the resource check is skipped and onComplete
        /// runs after rewards are granted. It is not invoked when the slot is waiting or the call
        /// fails.
        /// </summary>
        public void CompleteOrderByAd(Id<IOrderSlot> orderSlotID, System.Action onComplete)
        {
            var orderSlotToComplete = GetOrderSlotByID(orderSlotID);

            if (orderSlotToComplete.IsWaitingNewOrder)
            {
                jDebug.Log("Этот слот всё еще ожидает заказ, нельзя выполнить заказ, которого нет");
                return;
            }

            orderSlotToComplete.CompleteOrderByAd(
                (newOrderDesks) =>
                {
                    jOrderDesks = newOrderDesks;

                    foreach (var orderDesk in jOrderDesks.OrderDesksDictionary)
                    {
                        foreach (var orderSlot in orderDesk.Value.OrderSlotsDictionary)
                        {
                            orderSlot.Value.Init();
                        }
                    }

                    jSignalOnSectorsOrderSended.Dispatch(orderSlotToComplete, BusinessSectorID);
                    
                    //Analytics
                    jSignalOnOrderProduced.Dispatch(new OrderDeskInfo(orderSlotToComplete));
                    jPlayerProfile.CurrentLevelData.AddExperience(orderSlotToComplete.Awards.Experience, true);
                    jPlayerProfile.PlayerResources.AddSoftCurrency(orderSlotToComplete.Awards.Coins);

                    if (newOrderDesks.NanoGems > 0)
                    {
                        jSignalOnNanoGemsDropped.Dispatch(newOrderDesks.NanoGems);
                        newOrderDesks.NanoGems = 0;
                    }

                    // Runs after the rewards and the nanogem signal, so the caller sees the
                    // updated profile.
                    onComplete.Invoke();
                    jDebug.Log($"Выполнен заказ с ID {orderSlotID}", true);
                }, () =>
                {
                    jDebug.Log("По какой-то причине заказ не удалось выполнить");
                });
        }

        /// <summary>
        /// Rejecting needs an active order, and a waiting slot has none to cancel. No rewards are
        /// given on success.
        /// </summary>
        public void RejectOrder(Id<IOrderSlot> orderSlotID)
        {
            var orderSlotToReject = GetOrderSlotByID(orderSlotID);
            if (orderSlotToReject.IsWaitingNewOrder)
            {
                jDebug.Log("Этот слот и так ожидает заказа, нельзя отменить заказ, которого нет");
                return;
            }

            orderSlotToReject.RejectOrder((orderDesks) =>
                                          {
                                              jOrderDesks = orderDesks;
                                              foreach (var orderDesk in jOrderDesks.OrderDesksDictionary)
                                              {
                                                  foreach (var orderSlot in orderDesk.Value.OrderSlotsDictionary)
                                                  {
                                                      orderSlot.Value.Init();
                                                  }
                                              }
                                                  
                                              // Dispatched after the re-initialisation, so
                                              // listeners see the refreshed slots.
                                              jSignalOnOrderRejected.Dispatch(orderSlotToReject, BusinessSectorID);
                                              jDebug.Log($"Заказ с ID {orderSlotID} был успешно отменен");
                                          },
                                          () =>
                                          {
                                              jDebug.LogError("По какой-то причине заказ отменить не удалось", false, null);
                                          });
        }

        public void SkipOrderWaiting(Id<IOrderSlot> orderSlotID)
        {
            var orderSlotToSkip = GetOrderSlotByID(orderSlotID);
            // Affordability is checked against the price on the injected registry before the slot
            // is asked to skip.
            if (!jPlayerProfile.PlayerResources.IsEnoughtForBuy(jOrderDesks.SkipWaitingOrderPrice))
            {
                jDebug.Log("Не хватает валюты для пропуска ожидания следующего заказа");
                return;
            }

            // Skipping only applies while the slot is waiting for its next order.
            if (!orderSlotToSkip.IsWaitingNewOrder)
            {
                jDebug.Log("Слот не ожидает заказа, нет смысла скипать ожидание заказа");
                return;
            }
            
            orderSlotToSkip.SkipOrderWaiting(() =>
                                             {
                                                 // The price is charged only inside the success
                                                 // callback, so a failed skip costs nothing.
                                                 jPlayerProfile.PlayerResources.BuyItem(jOrderDesks.SkipWaitingOrderPrice);
                                                 jSignalOnSkipOrderWaiting.Dispatch(orderSlotToSkip.OrderID);
                                                 jDebug
                                                        .Log($"Успешно пропущено ожидание следующего заказа для слота заказов {orderSlotID}");
                                             },
                                             () =>
                                             {
                                                 jDebug.Log("По какой-то причине ожидание заказа пропустить не удалось");
                                             });
        }

        /// <summary>
        /// Compares each slot's OrderID rather than the dictionary key and returns the first match,
        /// or null when no slot carries the ID.
        /// </summary>
        public IOrderSlot GetOrderSlotByID(Id<IOrderSlot> orderSlotID)
        {
            foreach (var orderSlot in OrderSlotsDictionary)
            {
                if (orderSlot.Value.OrderID == orderSlotID)
                {
                    return orderSlot.Value;
                }
            }

            return null;
        }
    }
}
