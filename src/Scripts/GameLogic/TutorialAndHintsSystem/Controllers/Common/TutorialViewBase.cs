/*
 * Builds a tutorial as an ordered list of TutorialAction steps and runs them one at a time. A
 * subclass calls BaseInit to reset the list, queues steps through the Add… helpers, and then calls
 * ActionCompletedCallback once to start the first step. After that, each call to
 * ActionCompletedCallback advances CurrentAction, hides the previous step's pointers, shows a
 * full-screen blocker and activates the next step from a coroutine on the context object. Many
 * helpers queue several linked steps at once, such as choose, place, confirm and start for a
 * building, and wire them to UI buttons, panel signals and map lookups through jGameManager. The
 * Find… and position helpers turn sector-local map coordinates into views, shop buttons and world
 * or camera positions for those steps.
 */
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Hud;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Extensions.BuildingsShopPanel;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.Engine.UI.Views.FactoryPanelView;
using AllaVex.Engine.UI.Views.NotEnoughtResourcesPanel;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.MinePanel;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.GameLogic.Upgrade;
using AllaVex.GameLogic.Utilities;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common {
    public abstract class TutorialViewBase : View {
        /// <summary>
        /// Every [Inject] property is filled by the strange injector, so these are null until
        /// injection has run; HideAllElements and BaseInit only log and return when
        /// jTutorialViewSharedControls is still missing.
        /// </summary>
        [Inject] public IPlayerProfile jPlayerProfile { get; set; }
        [Inject] public IHardTutorial jHardTutorial { get; set; }
        [Inject] public IInjectionBinder jInjectionBinder { get; set; }
        [Inject] public IGameManager jGameManager { get; set; }
        [Inject] public ICamera jGameCamera { get; set; }
        [Inject] public IDebug jDebug { get; set; }
        /// <summary>
        /// The root object of the strange context; ActionCompletedCallback borrows a MonoBehaviour
        /// from it to run MakeActivation, so that object must carry at least one MonoBehaviour
        /// component.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_VIEW)] public GameObject ContextGameObject { get; set; }
        [Inject] public ITutorialViewSharedControls jTutorialViewSharedControls { get; set; }
        [Inject] public IWorldSpaceCanvas jWorldSpaceCanvas { get; set; }
        [Inject] public Assets.LanraRa.UI.Core.Signals.SignalOnShownPanel jSignalOnShownPanel { get; set; }
        [Inject] public Assets.LanraRa.UI.Core.Signals.SignalOnEnabledPanel jSignalOnEnabledPanel { get; set; }
        [Inject] public SignalOnMapObjectBuildFinished jSignalOnMapObjectBuildFinished { get; set; }
        /// <summary>
        /// The queue of steps, in run order. The Add… helpers append to it, and
        /// AddUpgradeBuildingActions can also append while the tutorial is already running.
        /// </summary>
        protected List<TutorialAction> ActionsToDoList { get; set; }
        /// <summary>
        /// Index of the running step; BaseInit sets it to -1 so that the first
        /// ActionCompletedCallback call moves it to 0.
        /// </summary>
        protected int CurrentAction { get; set; }
        // replic actions that don't wait for the player's tap: their replic stays on screen during the next action
        private readonly HashSet<TutorialAction> _replicsNotWaitedFor = new HashSet<TutorialAction>();

        /// <summary>
        /// Subclasses decide here what happens once the steps are done; it is called at the start
        /// of every ActionCompletedCallback, before the index moves on.
        /// </summary>
        protected abstract void AllActionsCompletedCheck();

        /// <summary>
        /// Called once to start the sequence and then again each time a step completes. When the
        /// index passes the last step it only returns, so finishing is left to
        /// AllActionsCompletedCheck.
        /// </summary>
        public virtual void ActionCompletedCallback() {
            AllActionsCompletedCheck();

            if (ActionsToDoList.Count < 0) {
                return;
            }

            // Only on the first call (index still -1) is every queued step given this view as
            // ParentView; steps appended later must set ParentView themselves, as
            // AddUpgradeBuildingActions does.
            if (CurrentAction < 0) {
                foreach (var tutorAction in ActionsToDoList)
                    tutorAction.ParentView = this;
            }

            CurrentAction++;
            if (CurrentAction >= ActionsToDoList.Count) {
                return;
            }
            var localActionToDo = ActionsToDoList[CurrentAction];
            // Clears the overlay, world-space and map-object pointers left by the previous step
            // before the next one places its own.
            jTutorialViewSharedControls.TutorialLookAtControllerOverlay.Hide();
            jTutorialViewSharedControls.TutorialLookAtControllerWorldSpace.Hide();
            jTutorialViewSharedControls.TutorialLookAtMapObject.Hide();
            // The blocker stays up until MakeActivation resumes after its wait and hides it, so
            // taps can't reach the UI between two steps.
            jTutorialViewSharedControls.FullBlockerGUI.Show();
            MonoBehaviour myMonoBehaviour = (this.ContextGameObject.GetComponent<MonoBehaviour>());
            // A delay of 0 still defers activation into the coroutine instead of running it inside
            // the previous step's completion call.
            myMonoBehaviour.StartCoroutine(MakeActivation(0f, localActionToDo));

            // If the new step has no replic, the current one is hidden, unless the previous step
            // was a not-waited-for replic from AddOnlyReplicAction, which then stays up. For step
            // 0 the first test short-circuits, so index -1 is never read.
            if (localActionToDo.IsReplicEnable) {
                jTutorialViewSharedControls.ReplicsController.SaySomeText(localActionToDo.CharacterToShow , localActionToDo.ReplicText, localActionToDo.ReplicPosition, localActionToDo.CharacterExpression, localActionToDo.HasReplicDarkness);
            } else if (CurrentAction == 0 || !_replicsNotWaitedFor.Contains(ActionsToDoList[CurrentAction - 1])) {
                jTutorialViewSharedControls.ReplicsController.HideReplic();
            }
        }

        /// <summary>
        /// Coroutine that waits, lifts the input blocker and then either completes the step at once
        /// or activates it. If the step's own check says it is already satisfied, such as a
        /// building that is already constructed, it completes with DoCompleteAction(false) and
        /// Activate is not called.
        /// </summary>
        public IEnumerator MakeActivation(float time, TutorialAction tutorialAction) {
            yield return new WaitForSeconds(time);
            jTutorialViewSharedControls.FullBlockerGUI.Hide();
            if (tutorialAction.PreActivateIsCompletedCheck()) 
                tutorialAction.DoCompleteAction(false);
            else {
                tutorialAction.Activate();
            }
        }
        /// <summary>
        /// Hides every shared tutorial element and also cancels the buy popup, so an open purchase
        /// dialog is dismissed together with the overlays.
        /// </summary>
        protected virtual void HideAllElements() {
            if (jTutorialViewSharedControls == null) {
                Debug.LogError(name);
                return;
            }
            jTutorialViewSharedControls.FullBlockerGUI.Hide();
            jTutorialViewSharedControls.BuyPopupView.OnCancelPressed();
            jTutorialViewSharedControls.ReplicsController.HideReplic();
            jTutorialViewSharedControls.TutorialLookAtControllerOverlay.Hide();
            jTutorialViewSharedControls.TutorialLookAtControllerWorldSpace.Hide();
            jTutorialViewSharedControls.TutorialLookAtMapObject.Hide();
            jTutorialViewSharedControls.TutorialMapObjects.Hide();
        }

        /// <summary>
        /// Empty list counts as completed. Otherwise, every step must report IsCompleted.
        /// </summary>
        protected bool IsAllActionsCompleted() {
            if (ActionsToDoList.Count == 0) return true;
            return ActionsToDoList.All(actionToDo => actionToDo.IsCompleted);
        }

        /// <summary>
        /// Lets each step release its state through Empty, nulls the slots, clears the list and
        /// then hides all overlays; the list stays allocated, so BaseInit can refill it.
        /// </summary>
        public virtual void CancelTutorialView() {
            for (int i = 0; i < ActionsToDoList.Count; i++) {
                ActionsToDoList[i].Empty();
                ActionsToDoList[i] = null;
            }
            ActionsToDoList.Clear();
            HideAllElements();
        }

        /// <summary>
        /// Must run before any Add… helper: it resets the index to -1 and empties or creates the
        /// list, so a reused view starts from a fresh sequence.
        /// </summary>
        protected virtual void BaseInit() {
            CurrentAction = -1;
            if (ActionsToDoList == null) {
                ActionsToDoList = new List<TutorialAction>();
            }
            if (ActionsToDoList.Count != 0) {
                ActionsToDoList.Clear();
            }
            if (jTutorialViewSharedControls == null) {
                Debug.LogError(name);
                return;
            }

            // While the loader panel is visible, the first step waits for the cloud transition, so
            // later steps never start under the loading screen.
            if (jTutorialViewSharedControls.LoaderPanel.Visible) {
                var waitCloudsAction = jInjectionBinder.GetInstance<TutorialActionWaitForClouds>();
                waitCloudsAction.Init((GameObject)null, true);
                waitCloudsAction.LoaderPanelView = jTutorialViewSharedControls.LoaderPanel;
                waitCloudsAction.CloudAnimation = jTutorialViewSharedControls.CloudAnimation;
                // On activation, the camera moves to the target of the first queued step that has
                // a camera set, so the clouds open over where the tutorial begins; if no step has
                // one, a fixed map position is used.
                waitCloudsAction.OnActivate += () => {
                    foreach (var action in ActionsToDoList) {
                        if (action.IsCameraSet) {
                            waitCloudsAction.SetCamera(action.TargetCameraPos, 1f, 100f);
                            return;
                        }
                    }
                    waitCloudsAction.SetCamera(new Vector2F(10, 16), 0.5f, 100f);
                };
                ActionsToDoList.Add(waitCloudsAction);
            }
        }

        #region Common actions

        /// <summary>
        /// Registered by AddPressBuildingsShopAction on one sector button; pressing it removes the
        /// handler from all three shop buttons and makes the overlay arrow invisible, so the arrow
        /// is hidden only once per registration.
        /// </summary>
        private void OnOpenShopButtonClick() {
            jTutorialViewSharedControls.CityBuildingsButton.onClick.RemoveListener(OnOpenShopButtonClick);
            jTutorialViewSharedControls.FarmBuildingsButton.onClick.RemoveListener(OnOpenShopButtonClick);
            jTutorialViewSharedControls.IndustrialBuildingsButton.onClick.RemoveListener(OnOpenShopButtonClick);
            jTutorialViewSharedControls.TutorialLookAtControllerOverlay.UpdateArrow(PointerMode.Invisible);
        }

        /// <summary>
        /// Queues one step that has the player drag a product into a production slot of the first
        /// mine or factory of the given type (view looked up at level 0). The pointer is dragged
        /// onto the mine panel or the factory panel depending on the type.
        /// </summary>
        protected TutorialActionStartFactoryOrMineProduction AddStartProductionAction(Id<Product> productId, int targetSlot, MapObjectintTypes mapObjectType, BusinessSectorsTypes businessSectorType) {
            IMineObject productionBuilding = FindMapObject<IMineObject>(businessSectorType, mapObjectType);
            MapObjectView buildingView = FindMapObjectViewOnMapByType(businessSectorType, mapObjectType, 0);
            var isMine = mapObjectType == MapObjectintTypes.Mine;
            var minePanel = UIManager.GetPanel<MinePanelView>();
            var factoryPanel = UIManager.GetPanel<FactoryPanelView>();
            VeilParams veilParams = new VeilParams {PointerMode = PointerMode.Drag,
                                                    DragTargetObject = !isMine? factoryPanel.gameObject : minePanel.gameObject,            
                                                    OffsetMax       = new Vector2(-0.1f, -0.1f),
                                                    OffsetMin       = new Vector2(-0.1f, -0.1f) };
            var actionStartProduce = jInjectionBinder.GetInstance<TutorialActionStartFactoryOrMineProduction>();
            actionStartProduce.InitExplicit(null, true,veilParams);
            actionStartProduce.SetMembers(productId, targetSlot, productionBuilding);
            actionStartProduce.OnActivate += () => {
                // The draggable item is looked up only at activation because the panel content
                // exists then; First requires an item producing productId, otherwise it throws.
                var item =  !isMine ? factoryPanel.DraggableProductItems.First(item1=>item1.ProducingItemData.OutcomingProducts==productId): minePanel.DraggableProductItems.First(item1=>item1.ProducingItemData.OutcomingProducts==productId) ;
                actionStartProduce.SetHighlight(item.transform.parent.gameObject, true, veilParams);
                // If the target slot is already producing, the step completes at once. Otherwise,
                // when the player lacks the inputs, the highlight is steered through the purchase
                // flow.
                if (productionBuilding.CurrentProduceSlots[targetSlot].ItemDataIsProducing == null) {
                    if (!item.IsProductsEnoughtForProduction) {
                        bool notEnoughPanelShowedOnce = false;
                        // The first NotEnoughtResourcesPanel shown moves the highlight to its Buy
                        // button, and any BuyPopupView shown moves it to Yes. After the step
                        // completes, the listener does nothing.
                        jSignalOnShownPanel.AddListener(panel => {
                            if (!actionStartProduce.IsCompleted) {
                                NotEnoughtResourcesPanel notEnoughResourcesPanel = panel as NotEnoughtResourcesPanel;
                                BuyPopupView buyPopup = panel as BuyPopupView;

                                if (!notEnoughPanelShowedOnce && notEnoughResourcesPanel != null) {
                                    notEnoughPanelShowedOnce = true;
                                    actionStartProduce.SwitchHighlight(notEnoughResourcesPanel.BuyButton.gameObject, true, VeilParams.GetVeilParamWithOffsets(0f, -0.1f, 0f, 0f));
                                } else if ( buyPopup != null) {
                                    actionStartProduce.SwitchHighlight(buyPopup.YesButton.gameObject, true);
                                }
                            }
                        });
                    }
                } else {
                    actionStartProduce.DoCompleteAction(false);
                }


                // Turning off collect-on-show and hiding the ready-products markers keeps finished
                // products from being collected or shown while the player works the slot.
                if (isMine) {
                    minePanel.CollectProductsOnShow = false;
                }
                else {
                    factoryPanel.CollectProductsOnShow = false;
                }

                jWorldSpaceCanvas.ReadyProudctsController.gameObject.SetActive(false);
            };
            actionStartProduce.IsNeedToLockSwipe = true;
            // Centres the camera on the building through GetProperPositionForBuilding before the
            // step starts.
            actionStartProduce.SetCamera(GetProperPositionForBuilding(buildingView.MapObjectModel), 0f, 2f);
            ActionsToDoList.Add(actionStartProduce);
            return actionStartProduce;
        }

        /// <summary>
        /// Queues a step that only shows a replic, with no highlight target and an invisible
        /// pointer; by default the tutorial waits for the player to finish it.
        /// </summary>
        protected TutorialActionMessage AddOnlyReplicAction(string localizationId, ReplicCharacter replicCharacter, ReplicPosition position = ReplicPosition.Left,
                                                            CharacterExpression characterExpression = CharacterExpression.LookAt, bool useDarkness = true, bool waitUntilFinish = true) {
            var replicToShowAction = jInjectionBinder.GetInstance<TutorialActionMessage>();
            replicToShowAction.InitExplicit(null, false, new VeilParams { PointerMode = PointerMode.Invisible });
            replicToShowAction.SetReplic(localizationId, replicCharacter, position, characterExpression, useDarkness);
            if (!waitUntilFinish) { // completes as soon as the replic is shown, which stays up under the next action
                replicToShowAction.SetDependencyWithAction(() => true);
                _replicsNotWaitedFor.Add(replicToShowAction);
            }
            ActionsToDoList.Add(replicToShowAction);
            return replicToShowAction;
        }

        /// <summary>
        /// Queues a step that waits for BuildingsShopPanelView to open after the given button is
        /// pressed. On activation it switches the shop to the sector, refreshes it and opens the
        /// category tab; when turnOffOtherTabs is set, every sector's filters are disabled except
        /// that category.
        /// </summary>
        protected TutorialActionShowPanel AddPressBuildingsShopAction(BusinessSectorsTypes sectorID, BuildingsCategories buildingsCategory, Button button,
                                                                      string localizationId = "", 
                                                                      ReplicCharacter replicCharacter = ReplicCharacter.Girl, ReplicPosition position = ReplicPosition.Left, CharacterExpression characterExpression = CharacterExpression.Idle,
                                                                      bool turnOffOtherTabs = true) {
            TutorialActionShowPanel pressShopBuildingActions = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            pressShopBuildingActions.Init(button.gameObject, true);
            pressShopBuildingActions.TargetPanelType = typeof(BuildingsShopPanelView);
            pressShopBuildingActions.IsLookerCollidersActive = false;
            pressShopBuildingActions.NeedDisableBuildingsColliders = true;
            pressShopBuildingActions.OnActivate += () => {
                var uiPanelView = UIManager.GetPanel<BuildingsShopPanelView>();
                uiPanelView.SetSector(sectorID.GetBusinessSectorId());
                uiPanelView.UpdatePanel();
                if (turnOffOtherTabs) {
                    foreach (var sectorView in uiPanelView.SectorDependencieses) {
                        sectorView.SetActiveFilters(false, buildingsCategory);
                    }
                }
                uiPanelView.ActivateTab(buildingsCategory);
            };

            // An empty localizationId means no replic; a replic given here is shown without
            // darkness.
            if (!string.IsNullOrEmpty(localizationId)) {
                pressShopBuildingActions.SetReplic(localizationId, replicCharacter, position, characterExpression, false);
            }
            button.onClick.AddListener(OnOpenShopButtonClick);
            ActionsToDoList.Add(pressShopBuildingActions);
            return pressShopBuildingActions;
        }

        /// <summary>
        /// Queues the whole build flow for one building type as four steps, or five with a replic:
        /// pick it in the shop, drag it onto the marked spot, press confirm, then wait for
        /// construction to start. mapPosition and dimensions are in the sector's map cells.
        /// </summary>
        protected TutorialActionStartBuildBuilding AddBuildBuildingActions(BusinessSectorsTypes sectorID, int buildingId, Vector2F mapPosition, Vector2F dimensions, string replicId = "") {
            Id<IMapObjectType> mapObjectType = new Id<IMapObjectType>(buildingId);
            var shopView = UIManager.GetPanel<BuildingsShopPanelView>();
            TutorialActionChooseBuilding chooseBuildingAction = jInjectionBinder.GetInstance<TutorialActionChooseBuilding>();
            // The shop button is resolved lazily through FindObjectInShop, which also scrolls the
            // shop to that item when the step needs its target.
            chooseBuildingAction.Init(() => FindObjectInShop(shopView, (Id<IMapObjectType>)buildingId),
                                      true, VeilParams.GetVeilParamWithOffsets(0.03f, 0.05f, 0.03f, 0.35f));
            chooseBuildingAction.MapObjectTypesNeedToChoose.Add(mapObjectType);
            chooseBuildingAction.SectorID = sectorID;
            chooseBuildingAction.DontDragToPosition = false;
            // Once the building is picked, the build-place marker is shown at the footprint centre
            // on the ground and again raised to depth 70 through GetWorldPostionFor.
            chooseBuildingAction.OnComplete += () => {
                var worldPosition = GetWorldPostionFor(sectorID.GetBusinessSectorId(), mapPosition, dimensions);
                var levitatedWorldPosition = GetWorldPostionFor(sectorID.GetBusinessSectorId(), mapPosition, dimensions, 70);
                jTutorialViewSharedControls.TutorialMapObjects.ShowBuildPlace(worldPosition, levitatedWorldPosition, dimensions);
            };
            ActionsToDoList.Add(chooseBuildingAction);

            // The optional replic is queued without waiting, so it stays on screen during the drag
            // step that follows.
            if (!string.IsNullOrEmpty(replicId))
                AddOnlyReplicAction(replicId, ReplicCharacter.Girl, ReplicPosition.Right, CharacterExpression.LookAt, false);

            TutorialActionStartPlaceBuilding placeBuildingAction = jInjectionBinder.GetInstance<TutorialActionStartPlaceBuilding>();
            VeilParams veilParams = new VeilParams {PointerMode = PointerMode.Drag, DragTargetObject = jTutorialViewSharedControls.TutorialMapObjects.GameObjectBuildPlace, OffsetMax = new Vector2(0, 100) };
            // The dragged object is whatever jGameManager currently has selected, which is the
            // building just picked in the shop.
            placeBuildingAction.Init(()=> jGameManager.CurrentSelectedObjectView.gameObject,true , veilParams);
            placeBuildingAction.NeedDisableBuildingsColliders = true;
            placeBuildingAction.IsLookerCollidersActive = false;
            // After activation, the selected building's MeshCollider is switched on, even though
            // building colliders are otherwise disabled, so the player can drag it.
            placeBuildingAction.OnActivateCompleted += () => jGameManager.CurrentSelectedObjectView.gameObject.GetComponent<MeshCollider>().enabled = true; ;
            ActionsToDoList.Add(placeBuildingAction);

            TutorialActionConfirmBuildBuilding confirmBuildBuildingAction = jInjectionBinder.GetInstance<TutorialActionConfirmBuildBuilding>();
            confirmBuildBuildingAction.Init(jTutorialViewSharedControls.ConfirmBuildButton.gameObject, true);
            confirmBuildBuildingAction.MapObjectTypesNeedToBuild.Add((Id<IMapObjectType>)buildingId);
            confirmBuildBuildingAction.SectorID = sectorID;
            confirmBuildBuildingAction.NeedDisableBuildingsColliders = true;
            confirmBuildBuildingAction.IsLookerCollidersActive = false;
            confirmBuildBuildingAction.OnActivateCompleted += () => jGameManager.CurrentSelectedObjectView.gameObject.GetComponent<MeshCollider>().enabled = true;
            // When confirmed, the marker is hidden and the placed building's collider and
            // selection are turned off, if something is still selected.
            confirmBuildBuildingAction.OnComplete += () => {
                jTutorialViewSharedControls.TutorialMapObjects.Hide();
                if (jGameManager.CurrentSelectedObjectView != null) {
                    jGameManager.CurrentSelectedObjectView.gameObject.GetComponent<MeshCollider>().enabled = false;
                    jGameManager.CurrentSelectedObjectView.SelectComponent.ChangeSelect(false);
                }
            };
            ActionsToDoList.Add(confirmBuildBuildingAction);

            TutorialActionStartBuildBuilding startBuildingAction = jInjectionBinder.GetInstance<TutorialActionStartBuildBuilding>();
            startBuildingAction.InitExplicit(null, false, VeilParams.Default);
            // The input blocker stays up from this step's activation until it completes, so
            // nothing can be tapped while construction starts.
            startBuildingAction.OnActivate += () => jTutorialViewSharedControls.FullBlockerGUI.Show();
            startBuildingAction.OnComplete += () => jTutorialViewSharedControls.FullBlockerGUI.Hide();
            startBuildingAction.MapObjectTypesNeedToBuild.Add((Id<IMapObjectType>)buildingId);
            startBuildingAction.SectorID = sectorID;
            startBuildingAction.NeedDisableBuildingsColliders = true;
            startBuildingAction.IsLookerCollidersActive = false;
            ActionsToDoList.Add(startBuildingAction);

            return startBuildingAction;
        }

        /// <summary>
        /// Queues the speed-up flow for an unfinished building: tap the building, tap its speed-up
        /// button, then press the popup's confirm button. It returns null and queues nothing if the
        /// building found (level 0, optionally at xPos/yPos) is already constructed.
        /// </summary>
        protected TutorialActionBuildingFastFinishButtonActivated AddFastFinishBuildindActions(BusinessSectorsTypes sectorID, MapObjectintTypes mapObjectintType, 
                                                                                               bool needArrows = false,
                                                                                               bool needReplic = false, string localizationId = "", ReplicCharacter replicCharacter = ReplicCharacter.Girl, ReplicPosition replicPosition = ReplicPosition.Right, int xPos = -1, int yPos = -1) {
            MapObjectView mapObjectView = FindMapObjectViewOnMapByType(sectorID, mapObjectintType, 0, xPos, yPos);
            if (mapObjectView.MapObjectModel.IsConstructed) {
                return null;
            }

            TutorialActionBuildingFastFinishButtonActivated buildingSelectAction = jInjectionBinder.GetInstance<TutorialActionBuildingFastFinishButtonActivated>();
            buildingSelectAction.Init(mapObjectView.CacheMonobehavior.CachedGameObject, true);
            buildingSelectAction.NeedDisableBuildingsColliders = true;
            buildingSelectAction.PermittedColliderBuilding = mapObjectView;
            buildingSelectAction.IsLookerCollidersActive = false;

            buildingSelectAction.OnActivate += () => {
                // Each of the three steps also completes when any building reports its
                // construction finished, so the flow does not stall if the build ends another way.
                jSignalOnMapObjectBuildFinished.AddOnce(mapObject => {
                    if (!buildingSelectAction.IsCompleted) {
                        buildingSelectAction.DoCompleteAction(false);
                    }
                });
                // Only this building's collider is enabled; PermittedColliderBuilding marks it as
                // the one exception while the others are disabled.
                mapObjectView.gameObject.GetComponent<MeshCollider>().enabled = true;
            };

            if (needReplic) {
                buildingSelectAction.SetReplic(localizationId, replicCharacter, replicPosition, CharacterExpression.LookAt, false);
            }

            buildingSelectAction.VeilParams.PointerMode = needArrows ? PointerMode.Tap : PointerMode.Invisible;
            buildingSelectAction.MapObjectView = mapObjectView;
            buildingSelectAction.SectorID = sectorID;
            ActionsToDoList.Add(buildingSelectAction);

            var showConfirmPopup = jInjectionBinder.GetInstance<TutorialActionShowConfirmPopup>();
            // Resolved at activation: null while the building has no construction progress bar,
            // otherwise its speed-up button.
            showConfirmPopup.Init(() => {
                return (mapObjectView.ProgressBarComponent.ConstructionProgressBar == null) ? null : mapObjectView.ProgressBarComponent.ConstructionProgressBar.SpeedUpButton.gameObject;
            },true, VeilParams.GetVeilParamWithOffsets(14f, 14f, 14f, 14f));
            showConfirmPopup.OnActivate += () => {
                jSignalOnMapObjectBuildFinished.AddOnce(mapObject => {
                    if (!showConfirmPopup.IsCompleted) {
                        showConfirmPopup.DoCompleteAction(false);
                    }
                });
            };
            showConfirmPopup.VeilParams.PointerMode = needArrows ? PointerMode.Tap : PointerMode.Invisible;
            ActionsToDoList.Add(showConfirmPopup);

            var confirmButtonPress = jInjectionBinder.GetInstance<TutorialActionPressButton>();
            confirmButtonPress.Init(jTutorialViewSharedControls.PopupConfirmButton.gameObject, true, VeilParams.GetVeilParamWithOffsets(0.05f, 0.1f, 0.05f, 0.1f)); 
            confirmButtonPress.OnActivate += () => {
                // A listener is added on each activation, and IsCompleted keeps repeated presses
                // from completing the step twice.
                jTutorialViewSharedControls.PopupConfirmButton.onClick.AddListener(() => {
                    if (!confirmButtonPress.IsCompleted) {
                        confirmButtonPress.DoCompleteAction(false);
                    }
                });
                jSignalOnMapObjectBuildFinished.AddOnce(mapObject => {
                    if (!confirmButtonPress.IsCompleted) {
                        confirmButtonPress.DoCompleteAction(false);
                    }
                });
            };
            confirmButtonPress.VeilParams.PointerMode = needArrows ? PointerMode.Tap : PointerMode.Invisible;
            ActionsToDoList.Add(confirmButtonPress);

            // Both later steps are tied to the select step's own check (whether the building is
            // already constructed), so they are treated as done once that check holds.
            confirmButtonPress.SetDependencyWithAction(buildingSelectAction.PreActivateIsCompletedCheck);
            showConfirmPopup.SetDependencyWithAction(buildingSelectAction.PreActivateIsCompletedCheck);

            return buildingSelectAction;
        }

        /// <summary>
        /// Queues a wait of 100,000,000 seconds (over 1,157 days), so the sequence holds at this
        /// point until the step is completed some other way, for example through CompleteAllActions
        /// or CancelTutorialView.
        /// </summary>
        protected TutorialActionWaitForSecond Freeze() {
            return AddWaitForSecondsAction(100000000f);
        }

        /// <summary>
        /// Queues a step with no highlight target that lasts the given number of seconds.
        /// </summary>
        protected TutorialActionWaitForSecond AddWaitForSecondsAction(float seconds) {
            TutorialActionWaitForSecond wait = jInjectionBinder.GetInstance<TutorialActionWaitForSecond>();
            wait.Init((GameObject)null, true);
            wait.Seconds = seconds;
            ActionsToDoList.Add(wait);
            return wait;
        }

        /// <summary>
        /// Queues a step whose highlight target is nextButton and which runs ShowHowAction when it
        /// activates; the pointer is hidden.
        /// </summary>
        protected TutorialActionHowToShowed AddHowToShowAction(GameObject nextButton, Action ShowHowAction) {
            var howToShowAction = jInjectionBinder.GetInstance<TutorialActionHowToShowed>();           
            howToShowAction.Init(nextButton, true, new VeilParams { PointerMode = PointerMode.Invisible });
            howToShowAction.OnActivate += ShowHowAction;
            ActionsToDoList.Add(howToShowAction);
            return howToShowAction;
        }

        /// <summary>
        /// Overload for buttons that may not exist yet: the getter is called again on activation to
        /// attach the press listener, so it must return an object with a Button component by then.
        /// </summary>
        protected TutorialActionPressButton AddPressButtonAction(Func<GameObject> getButtonMethod, bool isLookerCollidersActive= true, bool needDisableBuildingsColliders = false, VeilParams veilParams = null) {
            TutorialActionPressButton pressButtonAction = jInjectionBinder.GetInstance<TutorialActionPressButton>();
            pressButtonAction.Init(getButtonMethod, true, veilParams);
            pressButtonAction.IsLookerCollidersActive = isLookerCollidersActive;
            pressButtonAction.NeedDisableBuildingsColliders = needDisableBuildingsColliders;
            pressButtonAction.OnActivate += () => {
                Button button = getButtonMethod().GetComponent<Button>();
                button.onClick.AddListener(() => {
                    if (!pressButtonAction.IsCompleted) {
                        pressButtonAction.DoCompleteAction(false);
                    }
                });
            };
            ActionsToDoList.Add(pressButtonAction);
            return pressButtonAction;
        }

        /// <summary>
        /// Overload for an existing button: the listener is attached at once and stays attached,
        /// and IsCompleted makes later presses do nothing.
        /// </summary>
        protected TutorialActionPressButton AddPressButtonAction(Button button, bool isLookerCollidersActive= true, bool needDisableBuildingsColliders = false, VeilParams veilParams = null) {
            TutorialActionPressButton pressButtonAction = jInjectionBinder.GetInstance<TutorialActionPressButton>();
            pressButtonAction.Init(button.gameObject, true, veilParams);
            pressButtonAction.IsLookerCollidersActive = isLookerCollidersActive;
            pressButtonAction.NeedDisableBuildingsColliders = needDisableBuildingsColliders;
            button.onClick.AddListener(() => {
                if (!pressButtonAction.IsCompleted) {
                    pressButtonAction.DoCompleteAction(false);
                }
            });
            ActionsToDoList.Add(pressButtonAction);
            return pressButtonAction;
        }

        /// <summary>
        /// The step completes only when the toggle turns on; switching it off is ignored.
        /// </summary>
        protected TutorialActionPressButton AddPressToogleAction(Toggle toggle, bool isLookerCollidersActive= true, bool needDisableBuildingsColliders = false) {
            TutorialActionPressButton pressTabAction = jInjectionBinder.GetInstance<TutorialActionPressButton>();
            pressTabAction.Init(toggle.gameObject, true);
            pressTabAction.IsLookerCollidersActive = isLookerCollidersActive;
            pressTabAction.NeedDisableBuildingsColliders = needDisableBuildingsColliders;
            toggle.onValueChanged.AddListener(newValue => {
                if (newValue) {
                    pressTabAction.DoCompleteAction(false);
                }
            });
            ActionsToDoList.Add(pressTabAction);
            return pressTabAction;
        }

        /// <summary>
        /// Queues a 0.2 s wait. When that wait completes, the upgrade panel is read and one
        /// drag-to-fill step is appended for each item whose status is neither Empty nor Loaded.
        /// These steps go to the end of the list, so they run after any steps already queued behind
        /// the wait.
        /// </summary>
        protected void AddUpgradeBuildingActions() {
            TutorialActionWaitForSecond tutorWaits = AddWaitForSecondsAction(0.2f);
            tutorWaits.ParentView = this;
            tutorWaits.OnComplete += () => {
                var upgradeView = UIManager.GetPanel<UpgradeWithProductsPanelView>();
                var veilParams = new VeilParams {PointerMode = PointerMode.Drag,
                                                 DragTargetObject = upgradeView.DragReceiver.gameObject
                };
                foreach (var upgradeItem in upgradeView.UpgradeItems) {
                    if (upgradeItem.CurrentStatus == DraggableUpgradeItemStatus.Empty || upgradeItem.CurrentStatus == DraggableUpgradeItemStatus.Loaded) 
                        continue;

                    var actionFillUpgradeProduct = jInjectionBinder.GetInstance<TutorialActionFillUpgradeProduct>();
                    actionFillUpgradeProduct.Init(upgradeItem.transform.parent.gameObject, true, veilParams);
                    actionFillUpgradeProduct.IsNeedToLockSwipe = true;
                    actionFillUpgradeProduct.NeedDisableBuildingsColliders = true;
                    // For items lacking products, the highlight follows the same purchase flow as
                    // in AddStartProductionAction: the Buy button of the first
                    // not-enough-resources panel, then Yes on each buy popup.
                    if (upgradeItem.CurrentStatus == DraggableUpgradeItemStatus.ProductNotEnough) {
                        actionFillUpgradeProduct.OnActivate += () => {
                            bool notEnoughPanelShowedOnce = false;
                            if (jSignalOnShownPanel == null) {
                                Break.Point();
                            }
                            jSignalOnShownPanel.AddListener(panel => {
                                if (!actionFillUpgradeProduct.IsCompleted) {
                                    NotEnoughtResourcesPanel notEnoughResourcesPanel = panel as NotEnoughtResourcesPanel;
                                    BuyPopupView buyPopup = panel as BuyPopupView;

                                    if (!notEnoughPanelShowedOnce && notEnoughResourcesPanel != null) {
                                        notEnoughPanelShowedOnce = true;
                                        actionFillUpgradeProduct.SwitchHighlight(notEnoughResourcesPanel.BuyButton.gameObject, true, VeilParams.GetVeilParamWithOffsets(0f, -0.1f, 0f, 0f));
                                    } else if ( buyPopup != null) {
                                        actionFillUpgradeProduct.SwitchHighlight(buyPopup.YesButton.gameObject, true);
                                    }
                                }
                            });
                        };
                    }
                    // Needed because these steps are added after ActionCompletedCallback handed
                    // out ParentView to the steps queued at that time.
                    actionFillUpgradeProduct.ParentView = this;
                    ActionsToDoList.Add(actionFillUpgradeProduct);
                }
            };
        }

        /// <summary>
        /// Queues the repair flow for a locked building: open its repair panel, press Repair and,
        /// if the player can't pay now, press Buy and then confirm. Returns null and queues nothing
        /// if the view's model is not an IMapBuilding or is not locked.
        /// </summary>
        protected TutorialActionShowPanel AddRepairBuildingActions(Vector2F cameraPosition, BusinessSectorsTypes businessSector, Func<GameObject> findBuildingGameObjectMethod, MapObjectView mapObjectView) {
            
            IMapBuilding mapBuilding = mapObjectView.MapObjectModel as IMapBuilding;
            if (mapBuilding == null || mapBuilding.IsLocked == false) {
                return null;
            }

            var showBuildingPanelAction = AddShowBuildingPanelAction(typeof(RepairBuildingPanel), businessSector, findBuildingGameObjectMethod, new Vector2(), new Vector2());
            showBuildingPanelAction.SetCamera(cameraPosition,0.1f, 2f);
            showBuildingPanelAction.IsLookerCollidersActive = true;
            showBuildingPanelAction.IsNeedToLockSwipe = true;
            var hudView = UIManager.GetPanel<HudView>();
            // Assigning with = rather than += drops the HUD handlers that
            // AddShowBuildingPanelAction attached, so this handler switches off the HUD itself and
            // also shows the building's attention popup.
            showBuildingPanelAction.OnActivate = () => {
                var buildingState = mapObjectView.GetAttentionGameObject().GetComponent<BuildingStatesAttentionView>();
                if (buildingState != null) {
                    buildingState.ShortPopup.gameObject.SetActive(true);
                    buildingState.gameObject.SetActive(true);
                }
                hudView.SetButtonsAndTogglesEnabled(false);
            };

            // Reverses the activation handler: hides the attention popup and turns the HUD back
            // on.
            showBuildingPanelAction.OnComplete = () => {
                var buildingState = mapObjectView.GetAttentionGameObject().GetComponent<BuildingStatesAttentionView>();
                if (buildingState != null) {
                    buildingState.ShortPopup.gameObject.SetActive(false);
                    buildingState.gameObject.SetActive(false);
                }
                hudView.SetButtonsAndTogglesEnabled(true);
            };

            AddPressButtonAction(UIManager.GetPanel<RepairBuildingPanel>().RepairButton);

            // The repair cost is the building's ProductsForBoth list as a resources-only price;
            // the dictionary needs each product ID only once.
            var productsDictionary = mapBuilding.ProductsToUnlock.ProductsForBoth.ToDictionary(product => product.ProductID, product => product.Count);
            Price productsPrice = new Price { SoftPrice = 0, HardPrice = 0, PriceType = PriceType.OnlyResources, ProductsPrice = productsDictionary };
            VeilParams veilParams = VeilParams.GetVeilParamWithOffsets(0, -0.1f, 0, 0);
            var playerResources = jPlayerProfile.PlayerResources;
            // Affordability is checked once, while the steps are queued, not when the steps run;
            // the Buy and confirm steps are added only if the player cannot pay at that moment.
            bool isEnoughtResources = playerResources.IsEnoughtForBuy(productsPrice);

            if (!isEnoughtResources) {
                var pressBuyButton = AddPressButtonAction(UIManager.GetPanel<NotEnoughtResourcesPanel>().BuyButton, true, false, veilParams);
                pressBuyButton.VeilParams = veilParams;
                var repairBuildingAction = jInjectionBinder.GetInstance<TutorialActionRepairBuildingAction>();
                repairBuildingAction.Init(UIManager.GetPanel<BuyPopupView>().YesButton.gameObject, true, veilParams);
                repairBuildingAction.MapObjectTypeToRepair = ((IMapObject)mapBuilding).ObjectTypeID;
                ActionsToDoList.Add(repairBuildingAction);
            } 
            return showBuildingPanelAction;
        }

        /// <summary>
        /// Queues a road-drawing step that drags from the road-start marker to the road-end marker;
        /// needPositions lists the cells the road has to cover.
        /// </summary>
        protected TutorialActionBuildRoad AddBuildRoadAction(List<Vector2F> needPositions, BusinessSectorsTypes sectorID) {
            TutorialActionBuildRoad buildRoadAction = jInjectionBinder.GetInstance<TutorialActionBuildRoad>();
            VeilParams veilParams = new VeilParams { PointerMode= PointerMode.Drag, DragTargetObject = jTutorialViewSharedControls.TutorialMapObjects.GameObjectRoadEnd};
            buildRoadAction.Init(jTutorialViewSharedControls.TutorialMapObjects.GameObjectRoadStart, true, veilParams);
            buildRoadAction.IsLookerCollidersActive = false;
            buildRoadAction.NeedDisableBuildingsColliders = true;
            buildRoadAction.NeedPositionsList = needPositions;
            buildRoadAction.SectorID = sectorID;
            ActionsToDoList.Add(buildRoadAction);
            return buildRoadAction;
        }

        /// <summary>
        /// Queues a step that waits for this panel instance, and its exact runtime type, to close.
        /// </summary>
        protected TutorialActionWaitForPanelClose AddWaitForPanelCloseAction(UIPanelView uiPanelView) {
            TutorialActionWaitForPanelClose wait = jInjectionBinder.GetInstance<TutorialActionWaitForPanelClose>();
            wait.Init((GameObject)null, true);
            wait.TargetPanel = uiPanelView;
            wait.TargetPanelType = uiPanelView.GetType();
            ActionsToDoList.Add(wait);
            return wait;
        }

        /// <summary>
        /// Queues a step that waits until no panel is open.
        /// </summary>
        protected TutorialActionWaitForAllPanelsClosed AddWaitForAllPanelsClosedAction() {
            var actionCloseAllPanels = jInjectionBinder.GetInstance<TutorialActionWaitForAllPanelsClosed>();
            actionCloseAllPanels.Init(false);
            ActionsToDoList.Add(actionCloseAllPanels);
            return actionCloseAllPanels;
        }

        /// <summary>
        /// Queues a step with no highlight target that waits for a panel of the given type to be
        /// shown, with swiping locked.
        /// </summary>
        protected TutorialActionShowPanel AddWaitForPanelShowAction(Type type) {
            TutorialActionShowPanel showPanel = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            showPanel.Init((GameObject)null, true);
            showPanel.TargetPanelType = type;
            showPanel.IsNeedToLockSwipe = true;
            ActionsToDoList.Add(showPanel);
            return showPanel;
        }

        /// <summary>
        /// Queues a step in which the player taps a map object to open a panel of panelType, with
        /// the HUD disabled while it runs. findFunc is called right away unless isForAttention is
        /// set, so the object must already exist; that object also becomes the only building whose
        /// collider stays usable.
        /// </summary>
        protected TutorialActionShowPanel AddShowBuildingPanelAction(Type panelType, BusinessSectorsTypes sectorId, Func<GameObject> findFunc, Vector2 offsetMax = default(Vector2), Vector2 offsetMin = default(Vector2), PointerMode pointerMode = PointerMode.Tap, bool isForAttention = false, bool waitUntilFinish = true) {
            // Rejects pointer modes outside the enum before any step is created.
            if (!Enum.IsDefined(typeof(PointerMode), pointerMode))
                throw new InvalidEnumArgumentException("pointerMode", (int)pointerMode, typeof(PointerMode));
            
            var hudView = UIManager.GetPanel<HudView>();
            TutorialActionShowPanel showBuildingPanelAction = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            showBuildingPanelAction.TargetPanelType = panelType;
            showBuildingPanelAction.Init(findFunc, true, new VeilParams {OffsetMax = offsetMax, OffsetMin = offsetMin, TintColor = Color.clear, PointerMode = pointerMode });
            showBuildingPanelAction.NeedDisableBuildingsColliders = true;
            showBuildingPanelAction.IsLookerCollidersActive = false;
            showBuildingPanelAction.SectorID = sectorId;
            MapObjectView mapObjectView = isForAttention ? null : findFunc().GetComponent<MapObjectView>();
            showBuildingPanelAction.MapObjectView = mapObjectView;
            showBuildingPanelAction.PermittedColliderBuilding = mapObjectView;
            showBuildingPanelAction.OnActivate += () => {
                hudView.SetButtonsAndTogglesEnabled(false);
            };
            showBuildingPanelAction.OnComplete += () => {
                hudView.SetButtonsAndTogglesEnabled(true);
            };
            if (!waitUntilFinish) { // completes as soon as the panel opens, not when its show effect has finished
                // Declared as null first so that the lambda can remove itself; it ignores enabled
                // panels of other types and fires at most once per activation.
                Action<UIPanelView> onPanelEnabled = null;
                onPanelEnabled = panel => {
                    if (panel.GetType() != panelType) return;
                    jSignalOnEnabledPanel.RemoveListener(onPanelEnabled);
                    showBuildingPanelAction.DoCompleteAction();
                };
                // The listener is attached only after activation has completed, so a panel enabled
                // earlier cannot complete the step.
                showBuildingPanelAction.OnActivateCompleted += () => jSignalOnEnabledPanel.AddListener(onPanelEnabled);
            }

            // The camera is moved to the building only for views outside the Global sector.
            if (mapObjectView != null && mapObjectView.MapObjectModel.SectorId != BusinessSectorsTypes.Global.GetBusinessSectorId()) {
                showBuildingPanelAction.SetCamera(GetProperPositionForBuilding(showBuildingPanelAction.MapObjectView.MapObjectModel),0f, 2f);
            }
            ActionsToDoList.Add(showBuildingPanelAction);
            return showBuildingPanelAction;
        }
        #endregion

        /// <summary>
        /// Casts whatever object the sector map returns for that type to T; the cast throws if the
        /// object is not a T.
        /// </summary>
        protected T FindMapObject<T>(BusinessSectorsTypes sectorType, MapObjectintTypes mapObjectType) {
            return (T) jGameManager.GetMap(sectorType.GetBusinessSectorId()).FindMapObject(mapObjectType);
        }

        protected MapObjectView FindMapObjectView(BusinessSectorsTypes sectorType, MapObjectintTypes mapObjectType) {
            return jGameManager.GetMapView(sectorType.GetBusinessSectorId()).GetMapObjectViewByType(mapObjectType);
        }

        protected GameObject FindRoadGameObject() {
            return jGameManager.GlobalCityMapView.IntercityRoadView.gameObject;
        }

        protected GameObject FindCasinoGameObject() {
            return jGameManager.GlobalCityMapView.CasinoBuildingView.gameObject;
        }

        protected GameObject FindPowerStationGameObject() {
            return jGameManager.GlobalCityMapView.PowerStationView.gameObject;
        }
        /// <summary>
        /// Aims the camera a little past the footprint centre, then shifts into world space. For
        /// example, a building at (10, 20) with size (4, 4) in a sector whose map sits at x 100, z
        /// 50 gives (10 + 2.4 + 100, 20 + 2.4 + 50) = (112.4, 72.4).
        /// </summary>
        public Vector2F GetProperPositionForBuilding(IMapObject mapObject) {
            var mapObjectPosition = mapObject.MapPosition;
            var mapObjectDimensions = mapObject.Dimensions;
            var mapObjectSector = (BusinessSectorsTypes) mapObject.SectorId.Value;
            return (mapObjectPosition + (mapObjectDimensions * 0.6f)) + GetSectorOffset(mapObjectSector);
        }

        /// <summary>
        /// World offset of a sector map, taken from its transform's x and z, since map Y runs along
        /// world Z.
        /// </summary>
        protected Vector2F GetSectorOffset(BusinessSectorsTypes sectorID) {
            var mapView = jGameManager.GetMapView(sectorID.GetBusinessSectorId());
            var position = mapView.transform.position;
            return new Vector2F(position.x, mapView.transform.position.z);
        }

        /// <summary>
        /// Finds the first object of this type ID on the sector map; with a negative level any
        /// level matches. If nothing matches, it returns the currently selected view instead, which
        /// may be null.
        /// </summary>
        protected MapObjectView FindMapObjectViewOnMapByType(BusinessSectorsTypes sectorID, Id<IMapObjectType> typeObjectToFind, int level = -9999) {
            IMapObject mapObject = null;
            foreach (IMapObject mObject in jGameManager.GetMap(sectorID.GetBusinessSectorId()).MapObjects) {
                if (mObject.ObjectTypeID == typeObjectToFind) {
                    if (level < 0) {
                        mapObject = mObject;
                        break;
                    } else {
                        if (level >= 0 && mObject.Level == level) {
                            mapObject = mObject;
                            break;
                        }
                    }
                }
            }
            MapObjectView mapObjectView = (mapObject != null) ? jGameManager.GetMapView(sectorID.GetBusinessSectorId()).GetMapObjectById(mapObject.MapID) : jGameManager.CurrentSelectedObjectView;
            return mapObjectView;
        }

        /// <summary>
        /// Same search by MapObjectintTypes. xPos and yPos narrow the match only when a level of 0
        /// or higher is also given; with the default level they are ignored and the first object of
        /// the type is taken.
        /// </summary>
        protected MapObjectView FindMapObjectViewOnMapByType(BusinessSectorsTypes sectorID, MapObjectintTypes typeObjectToFind, int level =-9999, int xPos = -1, int yPos = -1) {
            IMapObject mapObject = null;
            foreach (IMapObject mObject in jGameManager.GetMap(sectorID.GetBusinessSectorId()).MapObjects) {
                if (mObject.MapObjectType == typeObjectToFind) {
                    if (level < 0) {
                        mapObject = mObject;
                        break;
                    } else {
                        if (level >= 0 && mObject.Level == level) {
                            if (xPos >= 0 && yPos >= 0) {
                                if (xPos == mObject.MapPosition.intX && yPos == mObject.MapPosition.intY) {
                                    mapObject = mObject;
                                    break;
                                }
                            } else {
                                mapObject = mObject;
                                break;
                            }
                        }
                    }
                }
            }
            MapObjectView mapObjectView = (mapObject != null) ? jGameManager.GetMapView(sectorID.GetBusinessSectorId()).GetMapObjectById(mapObject.MapID) : jGameManager.CurrentSelectedObjectView;
            return mapObjectView;
        }


        /// <summary>
        /// Searches only the items the shop container currently holds; on a match it scrolls the
        /// shop to the item and returns its buy button, otherwise it returns null.
        /// </summary>
        protected GameObject FindObjectInShop(BuildingsShopPanelView buildingsShopPanelView, Id<IMapObjectType> typeToFind) {
            foreach (IPullableObject shopObject in buildingsShopPanelView.BuildingsContainer.CurrentItems) {
                BuildingItem item = (BuildingItem) shopObject;
                if ((item.CurrentMapObject.ObjectTypeID == typeToFind)) {
                    buildingsShopPanelView.ScrollTo(item, false);
                    return item.GetBuyButtonGameObject();
                }
            }
            return null;
        }

        /// <summary>
        /// Forces every queued step to complete through DoCompleteAction(true), including steps
        /// already completed.
        /// </summary>
        public void CompleteAllActions() {
            foreach (var action in ActionsToDoList) {
                action.DoCompleteAction(true);
            }
        }

        /// <summary>
        /// Centre of a footprint in world space on the ground plane. For example, a map at world
        /// (100, 0, 200) with mapPosition (4, 6) and dimensions (2, 2) gives (100 + 4 + 1, 0, 200 +
        /// 6 + 1) = (105, 0, 207).
        /// </summary>
        protected Vector3 GetWorldPostionFor(Id<IBusinessSector> sectorId, Vector2F mapPosition, Vector2F dimensions) {
            Vector3 mainMapPosition = jGameManager.GetMapView(sectorId).transform.position;
            var worldPositionX = mainMapPosition.x + mapPosition.X + dimensions.X / 2f;
            var worldPositionZ = mainMapPosition.z + mapPosition.Y + dimensions.Y / 2f;
            return new Vector3(worldPositionX, 0f, worldPositionZ);
        }

        /// <summary>
        /// Raises that point to height depth and shifts it back on x and z by an offset from
        /// MapObjectGeometry based on the camera angle, so the lifted marker appears over the same
        /// footprint on screen.
        /// </summary>
        protected Vector3 GetWorldPostionFor(Id<IBusinessSector> sectorId, Vector2F mapPosition, Vector2F dimensions, float depth) {
            Vector3 position = GetWorldPostionFor(sectorId, mapPosition, dimensions);
            var heightOffset = MapObjectGeometry.GetHeightOffset(depth, jGameCamera.AngleDereees);
            return new Vector3(position.x - heightOffset, depth, position.z - heightOffset);
        }

    }
}
