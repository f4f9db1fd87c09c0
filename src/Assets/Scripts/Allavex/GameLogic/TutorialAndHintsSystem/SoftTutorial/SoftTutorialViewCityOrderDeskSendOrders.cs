/*
 * Builds the city order desk tutorial for the first order truck, but only when that truck has
 * exactly one slot with enough products to load. The actions queued depend on the truck's status,
 * so the tutorial starts from the truck's current stage. The button finders all read index 0 of
 * the desk panel's track and slot views. ActionCompletedCallback is called even when nothing was
 * queued.
 */
using System.Linq;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.Engine.UI.Extensions.QuestsBuildingPanel;
using AllaVex.GameLogic.CityOrderDesk;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial
{
    public class SoftTutorialViewCityOrderDeskSendOrders : SoftTutorialView
    {
        #region Injects

        [Inject]
        public ICityOrderDesk jCityOrderDesk { get; set; }

        #endregion
        #region Fields

        #endregion
        #region Properties

        protected override SoftTutorialType SoftTutorialType { get { return SoftTutorialType.CityOrderDeskSendOrders; } }

        #endregion 

        #region Message

        protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType)
        {
            if (softTutorialType != SoftTutorialType)
                return;

            base.OnNeedToLaunchSoftTutorial(softTutorialType);
            // First throws if OrderTrucks is empty. The truck's Position is later passed to the
            // wait-for-truck action.
            var trackInfo = jCityOrderDesk.OrderTrucks.First().Value;
            if (IsEnoughResourcesForTruck(trackInfo))
            {
                AddWaitForAllPanelsClosedAction();

                // open order desk UI
                var showPanelAction = AddShowBuildingPanelAction(typeof(CityOrderDeskPanelView),
                                                           BusinessSectorsTypes.Town, FindCityOrderDeskGameObject);

                showPanelAction.IsLookerCollidersActive = true;
                showPanelAction.IsNeedToLockSwipe = true;
                showPanelAction.OnActivate += () =>
                {
                    jUIManager.HidePanel<QuestsBuildingPanelView>();
                };


                // Standby runs the full load, speed-up and collect sequence. InTrip skips loading,
                // ReturnedWithReward only collects, and Locked adds nothing beyond opening the
                // panel.
                switch (trackInfo.CurrentStatus)
                {
                    case TruckStatus.Locked:
                        break;

                    case TruckStatus.Standby:
                        // pick up truck
                        AddPressButtonAction(FindFirstWagonItemButton);
                        AddPressButtonAction(FindLoadProductButton);
                        AddFreeSpeedUp(trackInfo.Position);
                        AddCollectReward();
                        break;

                    case TruckStatus.InTrip:
                        // press skip travel time button
                        AddFreeSpeedUp(trackInfo.Position);
                        AddCollectReward();
                        break;

                    case TruckStatus.ReturnedWithReward:

                        AddCollectReward();
                        break;
                }
            }
            ActionCompletedCallback();
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Returns true only for a single slot whose products are enough. Zero slots or two or more
        /// slots return false, and then no actions are queued.
        /// </summary>
        private bool IsEnoughResourcesForTruck(IOrderTruck order)
        {
            if (order.TruckSlots.Count == 1)
            {
                var first = order.TruckSlots[0];
                return first.IsProductsEnoughToLoad;
            }
            return false;
        }

        /// <summary>
        /// After a 3-second pause, waits on the skip-trip button for the truck at this position.
        /// </summary>
        private void AddFreeSpeedUp(int truckPosition)
        {
            AddWaitForSecondsAction(3f);
            var freeSpeedUpAction = jInjectionBinder.GetInstance<TutorialActionWaitForOrderTruck>();
            freeSpeedUpAction.Init(FindSkipTripButton);
            freeSpeedUpAction.SetParams(truckPosition);
            ActionsToDoList.Add(freeSpeedUpAction);
        }

        /// <summary>
        /// The reward is collected by pressing the same first slot button that loading uses.
        /// </summary>
        private void AddCollectReward()
        {
            // collect reward
            AddWaitForSecondsAction(3f);
            AddPressButtonAction(FindFirstWagonItemButton);
        }

        private MapObjectView FindCityOrderDeskView()
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town, MapObjectintTypes.CityOrderDesk);
        }

        private GameObject FindCityOrderDeskGameObject()
        {
            return FindCityOrderDeskView().gameObject;
        }

        /// <summary>
        /// Always reads track 0 and slot 0 of the panel, so at least one track with one slot view
        /// has to exist.
        /// </summary>
        private GameObject FindFirstWagonItemButton()
        {
            var orderDeskPanel = UIManager.GetPanel<CityOrderDeskPanelView>();
            return orderDeskPanel.TrackViews[0].TruckSlotViews[0].SlotButton.gameObject;
        }

        private GameObject FindLoadProductButton()
        {
            var orderDeskPanel = UIManager.GetPanel<CityOrderDeskPanelView>();
            return orderDeskPanel.InfoPanel.LoadProductButton;
        }

        /// <summary>
        /// Uses track 0's skip button, even though AddFreeSpeedUp passes the truck position
        /// separately.
        /// </summary>
        private GameObject FindSkipTripButton()
        {
            var orderDeskPanel = UIManager.GetPanel<CityOrderDeskPanelView>();
            return orderDeskPanel.TrackViews[0].SkipTripTimeButton.gameObject;
        }

        #endregion
    }
}
