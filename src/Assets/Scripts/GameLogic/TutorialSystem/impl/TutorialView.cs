/*
 * Builds and runs the ordered list of guided steps for one tutorial stage. On each step-started
 * signal the list is reset, and the protected Add helpers let subclasses append actions that
 * highlight buttons, panels or map objects, show a character's line and wait for player input.
 * Each helper gets an action from the injector, initialises it with ActionCompletedCallback as its
 * completion hook, one of the shared look-at controllers and a veil setup, then appends it to
 * ActionsToDoList, so call order is step order. Once every action reports completed, the shared
 * elements are hidden and the step's completion callback runs. The Find helpers return map objects
 * used as highlight targets.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.OrderDeskPanel;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using Assets.Scripts.Utils;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameLogic.TutorialSystem.impl
{
    public abstract class TutorialView : TutorialViewBase
    {
        #region Dependencies
        
        [Inject]
        public ITutorial jTutorial { get; set; }
        
        [Inject]
        public commands.SignalOnTutorialStepStarted jSignalOnTutorialStepStarted { get; set; }
        
        #endregion


        #region Vars

        /// <summary>
        /// Completion callback for the current step. It is replaced on every OnTutorialStepStarted
        /// and invoked once all actions report completed.
        /// </summary>
        protected Action OnComplete;

        /// <summary>
        /// Fixed business sector ids kept for subclasses to compare against the current map's
        /// sector.
        /// </summary>
        protected readonly Id<IBusinessSector> CityBusinesSectorID = new Id<IBusinessSector>(1);
        protected readonly Id<IBusinessSector> HeavyBusinesSectorID = new Id<IBusinessSector>(3);
        protected readonly Id<IBusinessSector> FarmBusinesSectorID = new Id<IBusinessSector>(5);

        #endregion


        [PostConstruct]
        public void PostConstruct()
        {
            // Removing before adding keeps a single subscription even if PostConstruct runs more
            // than once, so one signal never starts the step twice.
            jSignalOnTutorialStepStarted.RemoveListener(OnTutorialStepStarted);
            jSignalOnTutorialStepStarted.AddListener(OnTutorialStepStarted);
        }

        /// <summary>
        /// BaseInit clears ActionsToDoList and sets CurrentAction to -1, so an override must call
        /// this base method before appending its own actions; anything appended earlier is wiped.
        /// If the loader panel is visible, the wait-for-clouds action is already at index 0 when
        /// the override starts adding.
        /// </summary>
        public virtual void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            BaseInit();

            OnComplete = onComplete;
        }

        /// <summary>
        /// Called from ActionCompletedCallback on each completion, before the index advances. It
        /// checks IsCompleted on every action, not only the current one. OnComplete must have been
        /// set by OnTutorialStepStarted before the last action completes.
        /// </summary>
        protected override void AllActionsCompletedCheck()
        {
            if (IsAllActionsCompleted())
            {
                HideAllElements();

                OnComplete();
            }
        }

        /// <summary>
        /// Adds a message-only step with no target object and an invisible arrow (needReplic
        /// false). The text is looked up by localization key and passed to SetReplic together with
        /// useDarkness.
        /// </summary>
        protected TutorialActionMessage AddOnlyReplicAction(string localizationId, ReplicCharacter replicCharacter,
            ReplicPosition position = ReplicPosition.Left, CharacterExpression characterExpression = CharacterExpression.LookAt, bool useDarkness = true)
        {
            var tutorialActionMessage = jInjectionBinder.GetInstance<TutorialActionMessage>();
            tutorialActionMessage.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, needReplic: false, view: this, veilParams: new VeilParams { arrowMode = EArrowMode.Invisible });
            tutorialActionMessage.SetReplic(Singleton<LocalizationMLS>.Instance.GetText(localizationId), replicCharacter,
                position, characterExpression, useDarkness);
            ActionsToDoList.Add(tutorialActionMessage);
            return tutorialActionMessage;
        }

        /// <summary>
        /// Adds a step that targets the build button and waits for the buildings shop panel. On
        /// activation it applies hideCategories to every sector's filters and opens the
        /// buildingsCategory tab. A line of dialogue is only set when a localization key is given;
        /// an empty key leaves the step without text.
        /// </summary>
        protected TutorialActionShowPanel AddPressBuildingsShopAction(List<BuildingsCategories> hideCategories, BuildingsCategories buildingsCategory, string localizationId = "", ReplicCharacter replicCharacter = ReplicCharacter.Girl, ReplicPosition position = ReplicPosition.Left)
        {
            var tutorialActionShowPanel = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            tutorialActionShowPanel.TargetPanelType = typeof(BuildingsShopPanelView);
            tutorialActionShowPanel.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, TutorialViewSharedControls.BuildBuildingsButton.gameObject, true, this, VeilParams.GetVeilParamWithOffsets(0.1f, 0.1f, 0.1f, 0.1f), null);
            tutorialActionShowPanel.OnActivate = delegate {
                foreach (var sectorDependencies in TutorialViewSharedControls.BuildingsShopPanelView.SectorDependencieses)
                {
                    sectorDependencies.SetActiveFilters(false, hideCategories);
                }
                TutorialViewSharedControls.BuildingsShopPanelView.ActivateTab(buildingsCategory);
            };
            if (!string.IsNullOrEmpty(localizationId))
            {
                tutorialActionShowPanel.SetReplic(Singleton<LocalizationMLS>.Instance.GetText(localizationId) , replicCharacter, position, CharacterExpression.Attention, false);
            }
            // Subscribed on each call and removed by OnOpenShopButtonClick on the first click of
            // the build button.
            TutorialViewSharedControls.BuildBuildingsButton.onClick.AddListener(OnOpenShopButtonClick);
            ActionsToDoList.Add(tutorialActionShowPanel);
            return tutorialActionShowPanel;
        }

        /// <summary>
        /// Appends three actions in order: choose the building in the shop, confirm placement, then
        /// wait until construction starts. An optionalBuildingId of -1 means none; any other value
        /// adds that type as a second accepted type, placed at the same mapPosition. Example:
        /// buildingId 12 with optionalBuildingId -1 puts a single type in each list.
        /// </summary>
        protected void AddBuildBuildingActions(int buildingId, Vector2F mapPosition, Vector2F cameraPosition, int optionalBuildingId = -1)
        {
            var buildingMapObjectId = new Id_IMapObjectType(buildingId);
            Id_IMapObjectType optionalBuildingMapObjectId = optionalBuildingId == -1 ? null : new Id_IMapObjectType(optionalBuildingId);
            
            var tutorialActionBuildingChossed = jInjectionBinder.GetInstance<TutorialActionBuildingChoosed>();
            // The shop item is found through a lambda rather than now, so the search runs whenever
            // the action calls it.
            tutorialActionBuildingChossed.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, null, true, this, VeilParams.GetVeilParamWithOffsets(0.03f, 0.05f, 0.03f, 0.05f)
                , () => jTutorial.FindObjectInShop(TutorialViewSharedControls.BuildingsShopPanelView, buildingId));
            tutorialActionBuildingChossed.MapObjectTypesNeedToChoose.Add(buildingMapObjectId);
            tutorialActionBuildingChossed.MapObjectsPosition.Add(buildingMapObjectId, mapPosition);
            if (optionalBuildingMapObjectId != null)
            {
                tutorialActionBuildingChossed.MapObjectTypesNeedToChoose.Add(optionalBuildingMapObjectId);
                tutorialActionBuildingChossed.MapObjectsPosition.Add(optionalBuildingMapObjectId, mapPosition);
            }
            tutorialActionBuildingChossed.SetCamera(cameraPosition, 0.1f, 2.5f);
            ActionsToDoList.Add(tutorialActionBuildingChossed);
            
            AddBuildConfirmAndWaitActions(buildingMapObjectId, optionalBuildingMapObjectId);
        }

        /// <summary>
        /// Appends the confirm-build action, targeting the confirm button, and a build-started
        /// action that also shows the full-screen blocker. Both lists get the required type and,
        /// when it is not null, the optional one.
        /// </summary>
        protected void AddBuildConfirmAndWaitActions(Id_IMapObjectType buildingId, Id_IMapObjectType optionalBuildingId = null)
        {
            var tutorialActionBuildingBuildConfirmed = jInjectionBinder.GetInstance<TutorialActionBuildingBuildConfirmed>();
            tutorialActionBuildingBuildConfirmed.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, TutorialViewSharedControls.ConfirmBuildButton.gameObject, view: this);
            tutorialActionBuildingBuildConfirmed.MapObjectTypesNeedToBuild.Add(buildingId);
            if (optionalBuildingId != null)
            {
                tutorialActionBuildingBuildConfirmed.MapObjectTypesNeedToBuild.Add(optionalBuildingId);
            }
            ActionsToDoList.Add(tutorialActionBuildingBuildConfirmed);

            var tutorialActionBuildingBuildStarted = jInjectionBinder.GetInstance<TutorialActionBuildingBuildStarted>();
            tutorialActionBuildingBuildStarted.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, ifNeedWaitForPosition: false, view: this, veilParams: VeilParams.Default);
            tutorialActionBuildingBuildStarted.AddGameObjectToShow(TutorialViewSharedControls.FullBlockerGUI.gameObject);
            tutorialActionBuildingBuildStarted.MapObjectTypesNeedToBuild.Add(buildingId);
            if (optionalBuildingId != null)
            {
                tutorialActionBuildingBuildStarted.MapObjectTypesNeedToBuild.Add(optionalBuildingId);
            }
            ActionsToDoList.Add(tutorialActionBuildingBuildStarted);
        }

        /// <summary>
        /// Appends three actions for speeding up construction: the fast-finish step on the
        /// building's map object, a step targeting the speed-up button on its construction progress
        /// bar, and a press of the popup confirm button. If no object of the given type is on the
        /// map, the currently selected object view is used instead. needArrows sets the same arrow
        /// mode on all three.
        /// </summary>
        protected void AddFastFinishBuildindActions(MapObjectintTypes mapObjectintType, Vector2F cameraPosition, bool needArrows = false, bool needReplic = false, string localizationId = "", ReplicCharacter replicCharacter = ReplicCharacter.Girl, ReplicPosition replicPosition = ReplicPosition.Left)
        {
            var building = jGameManager.CurrentCityMap.FindMapObject((MapObjectintTypes)mapObjectintType);
            var mapObjectView = building != null ? jGameManager.CurrentCityMapView.GetMapObjectById(building.MapID) : jGameManager.CurrentSelectedObjectView;

            var tutorialActionBuildingFastFinishButtonActivated = jInjectionBinder.GetInstance<TutorialActionBuildingFastFinishButtonActivated>();
            tutorialActionBuildingFastFinishButtonActivated.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtMapObject, mapObjectView.CacheMonobehavior.CachedGameObject, true, 
                this);
            if (needReplic)
            {
                tutorialActionBuildingFastFinishButtonActivated.SetReplic(Singleton<LocalizationMLS>.Instance.GetText(localizationId), replicCharacter, replicPosition, CharacterExpression.LookAt, false);
            }
            tutorialActionBuildingFastFinishButtonActivated.VeilParams.arrowMode = needArrows ? EArrowMode.TopLeft : EArrowMode.Invisible;
            tutorialActionBuildingFastFinishButtonActivated.SetAdditionalSignalsToCompleteAction(AdditionalSignalsToCompleteType.Building);
            tutorialActionBuildingFastFinishButtonActivated.MapObjectTypesNeedToChooseForFastFinish.Add(mapObjectView.ObjectTypeId);
            tutorialActionBuildingFastFinishButtonActivated.SetCamera(cameraPosition, 0.1f, 2.5f);
            ActionsToDoList.Add(tutorialActionBuildingFastFinishButtonActivated);

            var tutorialActionShowConfirmPopup = jInjectionBinder.GetInstance<TutorialActionShowConfirmPopup>();
            // The speed-up button is read through the lambda on each call and is null while the
            // progress bar does not exist.
            tutorialActionShowConfirmPopup.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerWorldSpace, view: this, veilParams: VeilParams.GetVeilParamWithOffsets(14, 14, 14, 14), findFunc: () => mapObjectView.ProgressBarComponent.ConstructionProgressBar != null ? mapObjectView.ProgressBarComponent.ConstructionProgressBar.SpeedUpButton : null );
            tutorialActionShowConfirmPopup.SetAdditionalSignalsToCompleteAction(AdditionalSignalsToCompleteType.Building);
            // Both follow-up actions get the first action's pre-activation check as their
            // dependency.
            tutorialActionShowConfirmPopup.SetDependencyWithAction(tutorialActionBuildingFastFinishButtonActivated.PreActivateIsCompletedCheck);
            tutorialActionShowConfirmPopup.VeilParams.arrowMode = needArrows ? EArrowMode.TopLeft : EArrowMode.Invisible;
            ActionsToDoList.Add(tutorialActionShowConfirmPopup);

            var confirmButtonPress = jInjectionBinder.GetInstance<TutorialActionPressButton>();
            confirmButtonPress.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, (TutorialViewSharedControls.PopupConfirmButton).gameObject, true, this, VeilParams.GetVeilParamWithOffsets(0.05f, 0.1f, 0.05f, 0.1f), null);
            confirmButtonPress.SetAdditionalSignalsToCompleteAction(AdditionalSignalsToCompleteType.Building);
            confirmButtonPress.SetDependencyWithAction(tutorialActionBuildingFastFinishButtonActivated.PreActivateIsCompletedCheck);
            confirmButtonPress.VeilParams.arrowMode = needArrows ? EArrowMode.TopLeft : EArrowMode.Invisible;
            // The confirm press is completed by this click listener, which calls
            // DoCompleteAction(false).
            TutorialViewSharedControls.PopupConfirmButton.onClick.AddListener(() => confirmButtonPress.DoCompleteAction(false));
            ActionsToDoList.Add(confirmButtonPress); 
        }

        /// <summary>
        /// Appends a timed pause; Seconds is assigned before Init.
        /// </summary>
        protected TutorialActionWaitForSecond AddWaitForSecondsAction(float seconds)
        {
            var waitForSecondAction = jInjectionBinder.GetInstance<TutorialActionWaitForSecond>();
            waitForSecondAction.Seconds = seconds;
            waitForSecondAction.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, view: this);
            ActionsToDoList.Add(waitForSecondAction);
            return waitForSecondAction;
        }

        /// <summary>
        /// nextButton is the object the player presses to go on, and ShowHowAction runs when the
        /// action activates.
        /// </summary>
        protected TutorialActionHowToShowed AddHowToShowAction(GameObject nextButton, Action ShowHowAction)
        {
            var tutorialActionHowToShowed = jInjectionBinder.GetInstance<TutorialActionHowToShowed>();
            tutorialActionHowToShowed.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, nextButton, true, this, new VeilParams{arrowMode = EArrowMode.Invisible});
            tutorialActionHowToShowed.OnActivate = ShowHowAction;
            ActionsToDoList.Add(tutorialActionHowToShowed);
            return tutorialActionHowToShowed;
        }

        /// <summary>
        /// Completion comes from a listener added to the button's onClick here; this class does not
        /// remove it.
        /// </summary>
        protected TutorialActionPressButton AddPressButtonAction(Button button, EArrowMode arrowMode = EArrowMode.TopLeft)
        {
            var pressButtonAction = jInjectionBinder.GetInstance<TutorialActionPressButton>();
            pressButtonAction.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, button.gameObject, true, this, new VeilParams{arrowMode = arrowMode});
            button.onClick.AddListener(() => pressButtonAction.DoCompleteAction(false));
            ActionsToDoList.Add(pressButtonAction);
            return pressButtonAction;
        }

        /// <summary>
        /// needPositions is stored by reference, so later changes to the caller's list are seen by
        /// the action. The highlight object is both the look-at target and an extra object shown by
        /// the action.
        /// </summary>
        protected TutorialActionRoadBuilded AddHighlightNeededRoadAction(GameObject placeRoadHighlight, List<Vector2> needPositions)
        {
            var tutorialActionRoadBuilded = jInjectionBinder.GetInstance<TutorialActionRoadBuilded>();
            tutorialActionRoadBuilded.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerWorldSpace, placeRoadHighlight, veilParams: new VeilParams{arrowMode = EArrowMode.Top}, view: this);
            tutorialActionRoadBuilded.NeedPositionsList = needPositions;
            tutorialActionRoadBuilded.AddGameObjectToShow(placeRoadHighlight);
            ActionsToDoList.Add(tutorialActionRoadBuilded);
            return tutorialActionRoadBuilded;
        }

        /// <summary>
        /// Targets the confirm build button and stores the building id as the type that must be
        /// connected to the general road.
        /// </summary>
        protected TutorialActionBuildRoadForBuilding AddBuildRoadForAction(int buildingId)
        {
            var tutorialActionBuildRoad = jInjectionBinder.GetInstance<TutorialActionBuildRoadForBuilding>();
            tutorialActionBuildRoad.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, TutorialViewSharedControls.ConfirmBuildButton.gameObject, view: this);
            tutorialActionBuildRoad.TypeObjectNeedToConnectWithGeneralRoad = buildingId;
            ActionsToDoList.Add(tutorialActionBuildRoad);
            return tutorialActionBuildRoad;
        }

        /// <summary>
        /// TargetPanelType comes from the runtime type of the passed panel, so an instance of a
        /// derived panel class gives that derived type.
        /// </summary>
        protected TutorialActionWaitForPanelClose AddWaitForPanelCloseAction(UIPanelView uiPanelView)
        {
            var waitForPanelClose = jInjectionBinder.GetInstance<TutorialActionWaitForPanelClose>();
            waitForPanelClose.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, view: this, veilParams: VeilParams.Default);
            waitForPanelClose.TargetPanel = uiPanelView;
            waitForPanelClose.TargetPanelType = uiPanelView.GetType();
            ActionsToDoList.Add(waitForPanelClose);
            return waitForPanelClose;
        }

        /// <summary>
        /// Adds steps only when the current map is in another sector: a wait for the target sector
        /// to load and, unless showResumeMessage is false, a return message. The message character
        /// comes from casting the sector id's numeric value to ReplicCharacter. When the player is
        /// already in the target sector nothing is added.
        /// </summary>
        protected void AddWaitForTargetSectorIfNeedActions(Id<IBusinessSector> targetSectorID, bool showResumeMessage = true)
        {
            if (jGameManager.CurrentCityMap.BusinessSectorId != targetSectorID)
            {
                var tutorialActionSectorLoaded = jInjectionBinder.GetInstance<TutorialActionSectorLoaded>();
                tutorialActionSectorLoaded.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, ifNeedWaitForPosition: false, view: this);
                tutorialActionSectorLoaded.BusinesSectorsNeedToBeLoaded.Add(targetSectorID);
                ActionsToDoList.Add(tutorialActionSectorLoaded);
                if (showResumeMessage)
                {
                    AddOnlyReplicAction("TUTORIAL_RETURN_SECTOR", (ReplicCharacter)targetSectorID.Value, ReplicPosition.Left, CharacterExpression.LookAt, false);
                }
            }
        }

        /// <summary>
        /// Uses the map-object look-at controller with a clear tint and the given offsets, marks
        /// the action as blocking other objects and finds its target through FindFunc.
        /// </summary>
        protected TutorialActionShowPanel AddShowPanelAction(Type panelType, Func<GameObject> FindFunc, MapObjectintTypes mapObjectintType, Vector2 offsetMax, Vector2 offsetMin, EArrowMode arrowMode = EArrowMode.TopLeft)
        {
            var tutorialActionShowPanel = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            tutorialActionShowPanel.TargetPanelType = panelType;
            tutorialActionShowPanel.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtMapObject, view: this, veilParams: new VeilParams{OffsetMax = offsetMax, OffsetMin = offsetMin, TintColor = Color.clear, arrowMode = arrowMode}, findFunc: FindFunc);
            tutorialActionShowPanel.IsBlockOtherObjects = true;
            tutorialActionShowPanel.TargetObjectType = mapObjectintType;
            ActionsToDoList.Add(tutorialActionShowPanel);
            return tutorialActionShowPanel;
        }

        /// <summary>
        /// showArrows switches the arrow between Top and Invisible after Init, replacing the arrow
        /// mode from the default veil.
        /// </summary>
        protected TutorialActionChooseOrder AddChooseOrderAction(OrderDeskPanelView orderDeskPanelView, Func<GameObject> FindFunc, bool showArrows = true)
        {
            var tutorialActionChooseOrder = jInjectionBinder.GetInstance<TutorialActionChooseOrder>();
            tutorialActionChooseOrder.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, view: this, veilParams: VeilParams.Default, findFunc: FindFunc);
            tutorialActionChooseOrder.VeilParams.arrowMode = showArrows ? EArrowMode.Top : EArrowMode.Invisible;
            tutorialActionChooseOrder.OrderDeskPanelView = orderDeskPanelView;
            ActionsToDoList.Add(tutorialActionChooseOrder);
            return tutorialActionChooseOrder;
        }

        /// <summary>
        /// These finders dereference the found view at once, so the object must already be on the
        /// map.
        /// </summary>
        protected GameObject FindOrderDeskGameObject()
        {
            return jTutorial.FindMapObjectViewOnMapByType(MapObjectintTypes.OrderDesk).CacheMonobehavior.CachedGameObject;
        }

        protected IMineObject FindMine()
        {
            return (IMineObject)jGameManager.CurrentCityMap.FindMapObject(MapObjectintTypes.Mine);
        }

        protected GameObject FindMineGameObject()
        {
            return jTutorial.FindMapObjectViewOnMapByType(MapObjectintTypes.Mine).CacheMonobehavior.CachedGameObject;
        }

        /// <summary>
        /// Takes the first factory from FindAllMapObjects; the map must hold at least one factory,
        /// or indexing the result fails.
        /// </summary>
        protected GameObject FindFactoryGameObject()
        {
            var factory = jGameManager.CurrentCityMap.FindAllMapObjects(MapObjectintTypes.Factory);
            return jGameManager.CurrentCityMapView.GetMapObjectById(factory[0].MapID).CacheMonobehavior.CachedGameObject;
        }
        
        protected GameObject FindAgriculturalFieldGameObject()
        {
            return jTutorial.FindMapObjectViewOnMapByType(MapObjectintTypes.AgriculturalField).CacheMonobehavior.CachedGameObject;
        }

        /// <summary>
        /// Runs on the first build-button click after AddPressBuildingsShopAction: it unsubscribes
        /// itself, hides the overlay arrow and hides the current line of dialogue.
        /// </summary>
        private void OnOpenShopButtonClick()
        {
            TutorialViewSharedControls.BuildBuildingsButton.onClick.RemoveListener(OnOpenShopButtonClick);
            TutorialViewSharedControls.TutorialLookAtControllerOverlay.UpdateArrow(EArrowMode.Invisible);
            TutorialViewSharedControls.ReplicsController.HideReplic();
        }
    }
}
