/*
 * Builds a hint that walks the player through connecting a building to the main road. After the
 * base step it queues a two-second focus on the building, a press of the road button, a press of
 * the add-road button and a connect-road step, each depending on CheckRoadBuilded. Road-connection
 * changes complete the earliest unfinished step once the building is connected, and several steps
 * complete on activation when their goal is already met. Clicking remove-road during the add-road
 * step dispatches a restart request.
 */
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using strange.extensions.signal.impl;
using Assets.Scripts.Engine.UI.Views.Hud;
using System;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models;
using UnityEngine;
using UnityEngine.UI;
using ActionShowPanel = AllaVex.GameLogic.TutorialAndHintsSystem.Common.TutorialActionShowPanel;
using ActionPressButton = AllaVex.GameLogic.TutorialAndHintsSystem.Common.TutorialActionPressButton;
using ActionOpenCreateObjectsPanel = AllaVex.GameLogic.TutorialAndHintsSystem.Common.TutorialActionPressButton;
using ActionConnectRoadToBuilding = AllaVex.GameLogic.TutorialAndHintsSystem.Common.TutorialActionConnectRoadToBuilding;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public class HintTutorialViewShouldConnectBuildingToMainRoad : HintTutorialView
    {
        #region Inject

        [Inject]
        public SignalOnRoadControlsSetVisible jSignalOnRoadControlsSetVisible { get; set; }
        #endregion

        [SerializeField]
        private GameObject _roadButton;
        [SerializeField]
        private GameObject _addRoadButton;
        [SerializeField]
        private GameObject _removeRoadButton;

        /// <summary>
        /// Last visibility reported by the road-controls signal; lets the road-button step see that
        /// the controls are already open.
        /// </summary>
        private bool _roadOpenedState;

        private IHint _hint;

        /// <summary>
        /// Kept so the previous run's handler can be unsubscribed before a new one is made.
        /// </summary>
        private Action<IMapObject> _onBuildingRoadConnectionChanged;

        public override HintType HintType => HintType.ShouldConnectBuildingToMainRoad;

        [Inject]
        public RoadConstructor jRoadConstructor { get; set; }
        
        [Inject]
        public SignalOnBuildingRoadConnectionChanged jSignalOnBuildingRoadConnectionChanged { get; set; }

        #region OverrideOrHide

        public override void OnHintStarted(IHint hint, Action<bool> onComplete)
        {
            if (hint.HintType != HintType)
                return;

            base.OnHintStarted(hint, onComplete);
            _hint = hint;

            // Drops click handlers a previous run may have attached, so restarting the hint does
            // not stack them.
            _roadButton.GetComponent<Button>().onClick.RemoveListener(OnRoadButtonClick);
            _removeRoadButton.GetComponent<Button>().onClick.RemoveListener(OnRemoveRoadButtonClick);

            if (_onBuildingRoadConnectionChanged != null)
                jSignalOnBuildingRoadConnectionChanged.RemoveListener(_onBuildingRoadConnectionChanged);
            // Fires for any building's connection change but checks only the trouble building;
            // once it is connected, the earliest unfinished step is completed, one per event. With
            // steps 0 and 1 done, step 2 is the one completed.
            _onBuildingRoadConnectionChanged = (IMapObject mapObject) =>
            {
                if (CheckRoadBuilded())
                {
                    foreach (TutorialAction action in ActionsToDoList)
                        if (!action.IsCompleted)
                        {
                            action.DoCompleteAction(false);
                            break;
                        }
                }
            };
            jSignalOnBuildingRoadConnectionChanged.AddListener(_onBuildingRoadConnectionChanged);
            jSignalOnRoadControlsSetVisible.AddListener((state) => { _roadOpenedState = state; });
            // If the building is already connected when the first step activates, that step
            // completes at once.
            ActionsToDoList[0].OnActivate += () =>
                                             {
                                                 IMapObject builingMapObject = FindMapObjectByID(hint.TroubleBuildingID);
                                                 if (builingMapObject != null && builingMapObject.IsConnectedToGeneralRoad)
                                                     ActionsToDoList[0].DoCompleteAction(false);
                                             };

            var actionShowTroubleBuilding = jInjectionBinder.GetInstance<TutorialActionWaitForSecond>();
            actionShowTroubleBuilding.Init(FindTargetMapObject, veilParams: new VeilParams() { PointerMode = PointerMode.Tap });
            actionShowTroubleBuilding.Seconds = 2f;

            // An already connected building ends this step immediately; otherwise all GUI input is
            // blocked and the camera moves to the building, and completion hides the blocker
            // again. If the building isn't found, neither happens.
            actionShowTroubleBuilding.OnActivate += () =>
            {
                IMapObject mapObject = FindMapObjectByID(hint.TroubleBuildingID);
                if (mapObject != null)
                {
                    if (mapObject.IsConnectedToGeneralRoad)
                        actionShowTroubleBuilding.DoCompleteAction(false);
                    else
                    {
                        jTutorialViewSharedControls.FullBlockerGUI.Show();
                        actionShowTroubleBuilding.SetCamera(GetCorrectPosition(mapObject), CameraZoomValue);
                    }
                }
            };
            actionShowTroubleBuilding.OnComplete += () =>
            {
                jTutorialViewSharedControls.FullBlockerGUI.Hide();
            };

            ActionsToDoList.Add(actionShowTroubleBuilding);

            var actionOpenRoad = AddPressButtonAction(_roadButton.GetComponent<Button>(), false);
            // Skipped when road build mode is on or the road controls were reported open, since
            // that press is already done.
            actionOpenRoad.OnActivate += () =>
            {
                if (jRoadConstructor.IsBuildModeEnabled || _roadOpenedState)
                    actionOpenRoad.DoCompleteAction(false);
            };

            var actionPressAddRoad = AddPressButtonAction(_addRoadButton.GetComponent<Button>(), false);
            // Skipped when build mode is already creating roads; otherwise a remove-road click
            // from here on asks for a restart.
            actionPressAddRoad.OnActivate += () =>
            {
                if (jRoadConstructor.IsBuildModeEnabled && jRoadConstructor.IsCreateRoad)
                    actionPressAddRoad.DoCompleteAction(false);
                else
                    _removeRoadButton.GetComponent<Button>().onClick.AddListener(OnRemoveRoadButtonClick);
            };

            var actionConnectRoad = jInjectionBinder.GetInstance<ActionConnectRoadToBuilding>();
            actionConnectRoad.InitExplicit(null);
            actionConnectRoad.TargetMapObjectID = _hint.TroubleBuildingID;
            // The hint's sector value is cast to BusinessSectorsTypes for the connect step.
            actionConnectRoad.SectorID = (BusinessSectorsTypes)_hint.TargetSector.Value;
            actionConnectRoad.IsLookerCollidersActive = false;
            ActionsToDoList.Add(actionConnectRoad);

            // All five steps share one dependency: whether the trouble building is already
            // connected.
            ActionsToDoList[0].SetDependencyWithAction(CheckRoadBuilded);
            actionShowTroubleBuilding.SetDependencyWithAction(CheckRoadBuilded);
            actionOpenRoad.SetDependencyWithAction(CheckRoadBuilded);
            actionPressAddRoad.SetDependencyWithAction(CheckRoadBuilded);
            actionConnectRoad.SetDependencyWithAction(CheckRoadBuilded);

            ActionCompletedCallback();
        }

        /// <summary>
        /// False when the building can't be found, so a missing building never counts as connected.
        /// </summary>
        private bool CheckRoadBuilded()
        {
            IMapObject builingMapObject = FindMapObjectByID(_hint.TroubleBuildingID);
            return builingMapObject != null && builingMapObject.IsConnectedToGeneralRoad;
        }

        public void OnRemoveRoadButtonClick()
        {
            jSignalOnNeedToRestartHint.Dispatch();
        }

        /// <summary>
        /// Once the step at index 2 is done, a further click restarts the hint; before that, the
        /// click completes it.
        /// </summary>
        private void OnRoadButtonClick()
        {
            if (ActionsToDoList[2].IsCompleted)
                jSignalOnNeedToRestartHint.Dispatch();
            else
                ActionsToDoList[2].DoCompleteAction(false);
        }

        /// <summary>
        /// Resolves the building's GameObject from the sector's map view; used as the focus step's
        /// target.
        /// </summary>
        private GameObject FindTargetMapObject()
        {
            Assets.Scripts.Engine.BuildingSystem.CityMap.CityMapView mapView = jGameManager.GetMapView(_hint.TargetSector);
            return mapView.GetMapObjectById(_hint.TroubleBuildingID).gameObject;
        }

        #endregion
    }
}
