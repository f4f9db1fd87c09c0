/*
 * Queues the soft tutorial that starts mine production, but only while the player lacks any of
 * three products. Unlike the other tutorials, it adds no wait for panels to close. The queue opens
 * the heavy-industry order desk if it is not visible and presses the battery order box. After
 * three seconds it hides the desk panel, taps the mine to open the mine panel, and then drags the
 * first product item onto that panel. When the production action activates, it completes at once
 * with false if the mine has no empty slot. If the player cannot afford the item, it highlights
 * the buy buttons of the panels that appear. Only that final action calls
 * TrackCompletedActionsPart.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
namespace AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial {
    using Assets.LanraRa.UI.Core.Views;
    using Assets.LanraRa.Utilities;
    using Assets.Scripts.Engine.BuildingSystem.MapObjects;
    using Assets.Scripts.Engine.UI.Views.Popups;
    using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
    using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
    using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
    using AllaVex.GameLogic.MinePanel;
    using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
    using UnityEngine;
    using AllaVex.Engine.UI.Views.NotEnoughtResourcesPanel;

    public class SoftTutorialViewIndustrialOrderDesk_ProduceIron : SoftTutorialView {
        public SoftTutorialViewIndustrialOrderDesk_ProduceIron() {
        }

        #region SoftTutorialView implementation

        protected override SoftTutorialType SoftTutorialType {
            get {
                return SoftTutorialType.IndustrialOrderDesk_ProduceIron;
            }
        }

        protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType) {
            if (softTutorialType != SoftTutorialType)
                return;
            // ActionCompletedCallback is still called when the products are already enough, with
            // an empty queue from this view.
            base.OnNeedToLaunchSoftTutorial(softTutorialType);
            if (!IsProductsEnough()) {
                var mine = FindMine();
                MinePanelView minePanel = UIManager.GetPanel<MinePanelView>();
                // Both panels are fetched while the queue is built. The closures below act on
                // these same instances.
                OrderDeskPanelView orderDeskPanel = UIManager.GetPanel<OrderDeskPanelView>();
                if (!orderDeskPanel.Visible) {
                    AddShowBuildingPanelAction(typeof(OrderDeskPanelView), BusinessSectorsTypes.HeavyIndustry, FindIndustrialOrderDeskGameObject,
                                               new Vector2(100f, 100f), new Vector2(100f, 100f), PointerMode.Tap, false);
                }
                AddPressButtonAction(FindTargetOrderButton, true, true, VeilParams.GetVeilParamWithOffsets(0f, 0f, 0f, -0.5f));
                // Hides the order desk panel fetched above three seconds after the order box is
                // pressed, before the mine step begins.
                AddWaitForSecondsAction(3f).OnComplete += () => {
                    orderDeskPanel.Hide();
                };
                var actionShowMinList = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
                actionShowMinList.Init(FindMineGameObject, true);
                actionShowMinList.TargetPanelType = typeof(MinePanelView);
                // All building colliders are disabled except the mine's, so that only the mine can
                // be tapped.
                actionShowMinList.NeedDisableBuildingsColliders = true;
                actionShowMinList.PermittedColliderBuilding = mine;
                actionShowMinList.IsNeedToLockSwipe = true;
                actionShowMinList.IsLookerCollidersActive = true;
                actionShowMinList.SetCamera(GetProperPositionForBuilding(mine.MapObjectModel));
                ActionsToDoList.Add(actionShowMinList);

                var actionStartProduceIron = jInjectionBinder.GetInstance<TutorialActionStartFactoryOrMineProduction>();
                // The drag source is read now, not when the action runs, so DraggableProductItems
                // must already hold at least one element or the index throws.
                actionStartProduceIron.Init(minePanel.DraggableProductItems[0].transform.parent.gameObject, true, new VeilParams { PointerMode = PointerMode.Drag, DragTargetObject = minePanel.gameObject });
                // The mine object passed here is found by MapObjectintTypes.Mine, while the mine
                // view comes from FindMine's numeric id.
                actionStartProduceIron.SetMembers(TutorialConst.IronID, 0, FindMapObject<Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines.IMineObject>(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.Mine));
                actionStartProduceIron.IsNeedToLockSwipe = true;
                actionStartProduceIron.OnActivate += () => {
                    // With no empty slot, the action ends as not successful, and the resource
                    // listener below is never added.
                    if (!minePanel.IsEmptySlotAvailable()) {
                        actionStartProduceIron.DoCompleteAction(false);
                        return;
                    }
                    if (!minePanel.DraggableProductItems[0].IsProductsEnoughtForProduction) {
                        // The flag belongs to this activation. The first NotEnoughtResourcesPanel
                        // has its buy button highlighted and later ones are ignored. Every
                        // BuyPopupView shown while the action is incomplete has its yes button
                        // highlighted. For example, the sequence not-enough panel, buy popup,
                        // not-enough panel highlights the buy button, then the yes button, then
                        // nothing.
                        bool notEnoughPanelShowedOnce = false;
                        jSignalOnShownPanel.AddListener((panel) => {
                            // Once the action is completed, shown panels are ignored, so the
                            // listener has no effect afterwards.
                            if (!actionStartProduceIron.IsCompleted) {
                                NotEnoughtResourcesPanel notEnoughPanel = panel as NotEnoughtResourcesPanel;
                                BuyPopupView buyPopupView = panel as BuyPopupView;
                                if (!notEnoughPanelShowedOnce && notEnoughPanel != null) {
                                    notEnoughPanelShowedOnce = true;
                                    actionStartProduceIron.SwitchHighlight(notEnoughPanel.BuyButton.gameObject, true, VeilParams.GetVeilParamWithOffsets(0f, -0.1f, 0f, 0f));
                                }
                                else if (buyPopupView != null) {
                                    actionStartProduceIron.SwitchHighlight(buyPopupView.YesButton.gameObject, true);
                                }
                            }
                        });
                    }
                };
                actionStartProduceIron.SetCamera(GetProperPositionForBuilding(mine.MapObjectModel));
                // This is the only action in this tutorial that records a completed part.
                actionStartProduceIron.OnComplete += TrackCompletedActionsPart;
                ActionsToDoList.Add(actionStartProduceIron);
            }
            ActionCompletedCallback();
        }

        #endregion

        /// <summary>
        /// True only when all three product counts are above zero, the same check the other
        /// tutorials use before building their queues.
        /// </summary>
        bool IsProductsEnough() {
            return jPlayerProfile.PlayerResources.GetProductCount((Id<Product>)426L) > 0 &&
            jPlayerProfile.PlayerResources.GetProductCount((Id<Product>)425L) > 0 &&
            jPlayerProfile.PlayerResources.GetProductCount((Id<Product>)427L) > 0;
        }

        GameObject FindTargetOrderButton() {
            OrderDeskPanelView orderDeskPanel = UIManager.GetPanel<OrderDeskPanelView>();
            return orderDeskPanel.GetOrderBoxStandByProduct(TutorialConst.BatteryID).gameObject;
        }

        MapObjectView FindIndustrialOrderDesk() {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.OrderDesk);
        }

        GameObject FindIndustrialOrderDeskGameObject() {
            return FindIndustrialOrderDesk().gameObject;
        }


        GameObject FindMineGameObject() {
            // Returns the mine's cached GameObject through CacheMonobehavior instead of reading
            // gameObject directly.
            return FindMine().CacheMonobehavior.CachedGameObject;
        }

        MapObjectView FindMine() {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry, new Id<IMapObjectType>(105));
        }
    }
}
