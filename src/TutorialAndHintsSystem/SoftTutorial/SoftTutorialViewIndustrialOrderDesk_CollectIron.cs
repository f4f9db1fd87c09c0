/*
 * Queues the soft tutorial that gets iron from a mine, orders at the heavy-industry order desk,
 * and upgrades the power station, all only while the player lacks any of three products. The work
 * is split into three stages. Each stage is added only if IsActionPartsCompleted returns false
 * while the queue is built. The first two stages call TrackCompletedActionsPart when they
 * complete, and the third does not. The HUD view is fetched once and shared by the closures, which
 * disable its buttons and toggles when an action activates and enable them again when it
 * completes. Target lookups such as FindProduct and FindTargetOrderButton are passed as delegates,
 * so UI objects are resolved only when each action runs.
 */
namespace AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial {
    using Assets.LanraRa.UI.Core.Views;
    using Assets.LanraRa.Utilities;
    using Assets.Scripts.Engine.BuildingSystem.MapObjects;
    using Assets.Scripts.Engine.UI.Views.Hud;
    using Assets.Scripts.Engine.UI.Views.UpgradePanel;
    using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
    using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
    using AllaVex.GameLogic.MinePanel;
    using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
    using UnityEngine;
    using AllaVex.GameLogic.Common;

    public class SoftTutorialViewIndustrialOrderDesk_CollectIron : SoftTutorialView {
        [Inject]
        public IMapObjectsGenerator jMapObjectsGenerator {
            get;
            set;
        }

        public SoftTutorialViewIndustrialOrderDesk_CollectIron() {
        }

        #region SoftTutorialView implementation

        protected override SoftTutorialType SoftTutorialType {
            get {
                return SoftTutorialType.IndustrialOrderDesk_CollectIron;
            }
        }

        /// <summary>
        /// Any tutorial type can reach this handler; the early return stops this view from building
        /// a queue for another type.
        /// </summary>
        protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType) {
            if (softTutorialType != SoftTutorialType)
                return;
            base.OnNeedToLaunchSoftTutorial(softTutorialType);
            AddWaitForAllPanelsClosedAction();
            if (!IsProductsEnough()) {
                var mine = FindMine();
                // The HUD view is captured here so that the activate and complete closures below
                // act on the same instance.
                var hudView = UIManager.GetPanel<HudView>();
                UIManager.GetPanel<MinePanelView>().Hide();
                if (!IsActionPartsCompleted()) {
                    // The action is created by the injection binder, so its injected members are
                    // set. Init receives FindProduct, which is evaluated later, when a matching
                    // ready-product item may exist.
                    var actionCollect = jInjectionBinder.GetInstance<TutorialActionShipProductFromFactory>();
                    actionCollect.Init(FindProduct, true);
                    actionCollect.SetCamera(GetProperPositionForBuilding(mine.MapObjectModel));
                    actionCollect.IsLookerCollidersActive = false;
                    actionCollect.NeedDisableBuildingsColliders = true;
                    actionCollect.Product = TutorialConst.IronID;
                    actionCollect.BuildingWithReadyProducts = mine.MapId;
                    // Attention colliders and HUD buttons are turned off on activation and back on
                    // in OnComplete. If either handler is removed, the other leaves the HUD or
                    // colliders stuck in one state.
                    actionCollect.OnActivate += () => {
                        jWorldSpaceCanvas.SetAttentionsColliders(false);
                        hudView.SetButtonsAndTogglesEnabled(false);
                    };
                    actionCollect.OnComplete += () => {
                        TrackCompletedActionsPart();
                        hudView.SetButtonsAndTogglesEnabled(true);
                        jWorldSpaceCanvas.SetAttentionsColliders(true);
                    };
                    ActionsToDoList.Add(actionCollect);
                }

                if (!IsActionPartsCompleted()) {
                    // The panel is fetched and its Visible flag read while the queue is built. If
                    // it is already visible then, no open action is queued, and the later press
                    // assumes it is still open.
                    var orderDeskPanel = UIManager.GetPanel<OrderDeskPanelView>();
                    if (!orderDeskPanel.Visible) {
                        AddShowBuildingPanelAction(typeof(OrderDeskPanelView), BusinessSectorsTypes.HeavyIndustry, FindIndustrialOrderDeskGameObject,
                                                    new Vector2(100f, 100f), new Vector2(100f, 100f), PointerMode.Tap, false);
                    }
                    // Targets the order box for the battery product. The veil offsets are passed
                    // to VeilParams.GetVeilParamWithOffsets unchanged.
                    AddPressButtonAction(FindTargetOrderButton, true, true, VeilParams.GetVeilParamWithOffsets(0f, 0f, 0f, -0.5f));
                    var actionOrder = jInjectionBinder.GetInstance<TutorialActionSendOrder>();
                    actionOrder.Init(FindSendOrderButton, true);
                    actionOrder.SectorID = BusinessSectorsTypes.HeavyIndustry;
                    // Hides the order desk panel captured above once the order is sent, then
                    // records the completed part.
                    actionOrder.OnComplete += () => {
                        orderDeskPanel.Hide();
                        TrackCompletedActionsPart();
                    };
                    ActionsToDoList.Add(actionOrder);
                }

                if (!IsActionPartsCompleted()) {
                    var showUpgradeCommand = AddShowBuildingPanelAction(typeof(UpgradePanelView), BusinessSectorsTypes.Town, FindPowerStationGameObject,
                                                new Vector2(200f, 100f), new Vector2(200f, 100f), PointerMode.Tap, false);
                    // Moves the camera to TutorialConst.CityElectricityPos, passing 0.5f and 5f
                    // straight to SetCamera.
                    showUpgradeCommand.SetCamera(TutorialConst.CityElectricityPos, 0.5f, 5f);
                    showUpgradeCommand.IsNeedToLockSwipe = true;
                    showUpgradeCommand.IsLookerCollidersActive = true;
                    showUpgradeCommand.OnActivate += () => {
                        hudView.SetButtonsAndTogglesEnabled(false);
                    };
                    showUpgradeCommand.OnComplete += () => {
                        hudView.SetButtonsAndTogglesEnabled(true);
                    };
                    AddOnlyReplicAction("SOFT_TUTORIAL_REPLIC_EACH_UPGRADE_ALLOWS_MORE_RESIDENTALS", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.Attention);
                    // IsUpgradable is read while the queue is built. If the station cannot be
                    // upgraded then, the tutorial stops after the replic and never presses the
                    // upgrade button.
                    var powerStation = jGameManager.GlobalCityMap.PowerStation;
                    if (powerStation.IsUpgradable) {
                        AddPressButtonAction(UIManager.GetPanel<UpgradePanelView>().ButtonUpgrade, true, false);
                    }
                }
            }
            ActionCompletedCallback();
        }

        #endregion

        bool IsProductsEnough() {
            return jPlayerProfile.PlayerResources.GetProductCount((Id<Product>)426L) > 0 &&
            jPlayerProfile.PlayerResources.GetProductCount((Id<Product>)425L) > 0 &&
            jPlayerProfile.PlayerResources.GetProductCount((Id<Product>)427L) > 0;
        }

        /// <summary>
        /// Returns the tap area of the first ready-product item that sits on a mine and is
        /// producing TutorialConst.IronID, or null if there is none. The cast throws if an item has
        /// another type, so the null check only skips null entries.
        /// </summary>
        GameObject FindProduct() {
            foreach (var item in jWorldSpaceCanvas.ReadyProudctsController.ItemContainer.CurrentItems) {
                ReadyProductItem readyProductsItem = (ReadyProductItem)item;
                // ItemDataIsProducing is checked for null before OutcomingProducts is read, so
                // idle slots are skipped instead of throwing.
                if (readyProductsItem != null && readyProductsItem.MapObjectView.MapObjectModel.MapObjectType == MapObjectintTypes.Mine
                    && readyProductsItem.ProduceSlot.ItemDataIsProducing != null
                    && readyProductsItem.ProduceSlot.ItemDataIsProducing.OutcomingProducts == TutorialConst.IronID) {
                    return readyProductsItem.ButtonTapArea;
                }
            }
            return null;
        }

        MapObjectView FindMine() {
            // Searches the heavy-industry sector for the map object with type id 105.
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry, new Id<IMapObjectType>(105));
        }

        MapObjectView FindIndustrialOrderDesk() {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.OrderDesk);
        }

        GameObject FindIndustrialOrderDeskGameObject() {
            return FindIndustrialOrderDesk().gameObject;
        }

        /// <summary>
        /// Resolved when the press action runs, because the order desk panel and its order boxes
        /// must exist by then.
        /// </summary>
        GameObject FindTargetOrderButton() {
            OrderDeskPanelView orderDeskPanel = UIManager.GetPanel<OrderDeskPanelView>();
            return orderDeskPanel.GetOrderBoxStandByProduct(TutorialConst.BatteryID).gameObject;
        }

        /// <summary>
        /// Returns the send button of the order info popup, which is read from the order desk panel
        /// at the moment the action asks for it.
        /// </summary>
        GameObject FindSendOrderButton() {
            OrderDeskPanelView orderDeskPanel = UIManager.GetPanel<OrderDeskPanelView>();
            return orderDeskPanel.OrderInfoPopup.SendOrderButton.gameObject;
        }
    }
}
