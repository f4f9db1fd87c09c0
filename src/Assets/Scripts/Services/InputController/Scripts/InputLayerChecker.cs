/*
 * Turns raw touch input into game signals by checking what lies under the finger: UI, buildings,
 * ground, locked subsectors or non-playable buildings. Touch down records the position and sets
 * the started state, the current state and the current action. While the touch is held,
 * CheckForTouch refreshes the current state and can start a long-tap drag. Swipe and pinch then
 * use the current action to choose between camera scroll, object drag, zoom or a generic swipe.
 * Taps arrive from the input controller's tap signal, and release clears everything back to None.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.Engine.UI;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Localization.Models.api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;
using AllaVex.GameLogic.Utilities;
using AllaVex.StrangeIoC;
using strange.extensions.mediation.impl;
using System;
using UnityEngine;

namespace Assets.LanraRa.Input.InputController
{
    /// <summary>
    /// Signal types dispatched by InputLayerChecker; Vector3F payloads are converted from Unity
    /// Vector3 with ToVector3F.
    /// </summary>
    public class SignalCameraSwipe : strange.extensions.signal.impl.Signal<Vector3F>{ }
    public class SignalDragObject : strange.extensions.signal.impl.Signal<Vector3>{ }
    public class SignalOnSwipe : strange.extensions.signal.impl.Signal<Vector3F>{ }
    public class SignalOnMapObjectViewTap : strange.extensions.signal.impl.Signal<MapObjectView>{ }
    public class SignalOnLockedSubSectorTap : strange.extensions.signal.impl.Signal<LockedSubSectorView>{ }
    public class SignalOnNonPlayableBuildTap : strange.extensions.signal.impl.Signal<NonPlayableBuildingView>{ }
    public class SignalOnBeginTouch : strange.extensions.signal.impl.Signal{ }
    public class SignalOnPinch : strange.extensions.signal.impl.Signal<float>{ }
    public class SignalOnSwipeEnd : strange.extensions.signal.impl.Signal{ }
    public class SignalOnReleaseTouch : strange.extensions.signal.impl.Signal{
    }
    /// <summary>
    /// Payload order is duration, touch position, then the pressed view; CheckForTouch sends
    /// measured milliseconds and Tap sends its time cast to int.
    /// </summary>
    public class SignalOnLongTapMapObjectView : strange.extensions.signal.impl.Signal<int, Vector3F, MapObjectView>{ }
    public class SignalOnGroundTap : strange.extensions.signal.impl.Signal{ }
    /// <summary>
    /// Tap dispatches the tapped GameObject, passed as object.
    /// </summary>
    public class SignalOnUiTap : strange.extensions.signal.impl.Signal<object>
    {
    }
    
    public class InputLayerChecker : View
    {
        /// <summary>
        /// Set only on touch down and cleared on release, so it describes the whole gesture; Update
        /// and CalculateSwipe skip scene handling while it is UI.
        /// </summary>
        [Tooltip("Для отладки, Действие с которого началась операция ввода")]
        [SerializeField]
        private InputState _startedInputState;
        /// <summary>
        /// Unlike the started state, this can change mid-gesture: CheckForTouch overwrites it while
        /// the touch is held, and Tap sets it to Ground after subsector and non-playable taps.
        /// </summary>
        [Tooltip("Для отладки, Текущее состояние ввода")]
        [SerializeField]
        private InputState _currentInputState;
        /// <summary>
        /// Decides what CalculateSwipe does with movement: ScrollMap moves the camera, DragObject
        /// drags along the ground, ZoomMap stops swipes in Update, and None falls through to the
        /// generic SignalOnSwipe.
        /// </summary>
        [Tooltip("Для отладки, Текущее действие управления")]
        [SerializeField]
        private InputCurrentAction _inputCurrentAction;
        
        /// <summary>
        /// Screen position used as the origin of every raycast here; set on touch down and on each
        /// swipe, and Vector3.zero after ClearAll.
        /// </summary>
        private Vector3 _currentTouchPosition;
        /// <summary>
        /// Driven by the item drag start and end signals; while true, CheckForTouch will not start
        /// a long-tap drag.
        /// </summary>
        private bool _someItemDragged;// for drag and drop 
            
        /// <summary>
        /// Private setters keep all writes inside this class while the serialized fields show the
        /// live values in the inspector.
        /// </summary>
        public InputState CurrentInputState {
            get{ return _currentInputState; }
            private set { _currentInputState = value; }
        }
        public InputState StartedInputState {
            get{ return _startedInputState; } 
            private set { _startedInputState = value; }
        }
        
        public InputCurrentAction InputCurrentAction {
            get { return _inputCurrentAction; }
            private set { _inputCurrentAction = value; }
        }
        
        /// <summary>
        /// Filled by StrangeIoC property injection, which has finished by the time PostConstruct
        /// runs.
        /// </summary>
        [Inject]
        public OnItemDrugStartedSignal OnItemDrugStartedSignal { get; set; }
        [Inject]
        public OnItemDrugEndedSignal OnItemDrugEndedSignal { get; set; }
        [Inject]
        public IBuildSettings jBuildSettings { get; set; }
        [Inject]
        public IGameManager jGameManager { get; set; }
        [Inject]
        public IConstructionController ConstructionController { get; set; }
        [Inject]
        public IHintsSystem jHintsSystem { get; set; }
        [Inject]
        public IHardTutorial jHardTutorial { get; set; }
        [Inject]
        public SignalOnLongTapMapObjectView jSignalOnLongTapMapObjectView { get; set; }
        [Inject]
        public SignalOnMapObjectViewTap jSignalOnMapObjectViewTap { get; set; }
        [Inject]
        public SignalOnLockedSubSectorTap jSignalOnLockedSubSectorTap { get; set; }
        [Inject]
        public SignalOnNonPlayableBuildTap jSignalOnNonPlayableBuildTap { get; set; }
        [Inject]
        public SignalOnBeginTouch jSignalOnBeginTouch { get; set; }
        [Inject]
        public SignalOnReleaseTouch jSignalOnReleaseTouch { get; set; }
        [Inject]
        public SignalCameraSwipe jSignalCameraSwipe { get; set; }
        [Inject]
        public SignalDragObject jSignalDragObject { get; set; }
        [Inject]
        public SignalOnSwipe jSignalOnSwipe { get; set; }
        [Inject]
        public SignalOnSwipeEnd jSignalOnSwipeEnd { get; set; }
        [Inject]
        public SignalOnPinch jSignalOnPinch { get; set; }
        [Inject]
        public SignalOnUiTap jSignalOnUiTap { get; set; }
        [Inject]
        public SignalOnGroundTap jSignalOnGroundTap { get; set; }
        [Inject]
        public SignalOnNeedToRestartHint jSignalOnNeedToRestartHint { get; set; }
        [Inject]
        public SignalOnManualSwipeOrZoom SignalOnManualSwipeOrZoom { get; set; }
        [Inject]
        public SignalOnMapMovedUnderTouch jSignalOnMapMovedUnderTouch { get; set; }
        [Inject]
        public IUIManager jUiManager { get; set; }
        [Inject]
        public ISectorStatusUtil jSectorStatusUtil { get; set; }
        [Inject]
        public IInputController jInputController { get; set; }
        [Inject]
        public IDebug jDebug { get; set; }
        [Inject]
        public SignalReloadApplication jSignalReloadApplication { get; set; }

        /// <summary>
        /// Taps do not come through Update: Tap is registered here on the controller's OnTapSignal,
        /// so its raycast uses whatever _currentTouchPosition the last touch down or swipe stored.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            OnItemDrugStartedSignal.AddListener(() => { _someItemDragged = true; });
            OnItemDrugEndedSignal.AddListener(() => { _someItemDragged = false; });
            
            jSignalOnMapMovedUnderTouch.AddListener(() => { jInputController.OnMapMovedUnderTouch(); });
            jInputController.OnTapSignal.AddListener(Tap);
        }
        
        /// <summary>
        /// Delegates are built once in Start and reused, so Update does not convert the method
        /// groups to new delegates on every frame.
        /// </summary>
        private Action<DateTime, bool, bool> _checkForTouchAction;
        private Action<Vector3, bool> _checkForTouchDownAction;
        private Action _checkForTouchReleaseAction;
        private Action<float> _calculatePinchAction;
        private Action<Vector3, Vector3, bool> _calcualteSwipeAction;

        protected override void Start()
        {
            base.Start();

            _checkForTouchAction = CheckForTouch;
            _checkForTouchDownAction = CheckForTouchDown;
            _checkForTouchReleaseAction = CheckForTouchRelease;
            _calculatePinchAction = CalculatePinch;
            _calcualteSwipeAction = CalculateSwipe;

            // Starts every state at None and the touch position at zero, the same values a release
            // leaves behind.
            ClearAll();
        }

        protected virtual void Update()
        {
            // While the preloader clouds are shown, no input callback is handed to the controller,
            // so touches change no state.
            if (jUiManager.IsPreloaderCloudsActive)
            {
                return;
            }

            if (StartedInputState != InputState.UI)
            {
                // Gestures that began on UI never update their scene state while held.
                jInputController.CheckForTouch(_checkForTouchAction);
            }

            // Touch down, release and pinch are checked every frame, whatever the started state.
            jInputController.CheckForTouchDown(_checkForTouchDownAction);
            jInputController.CheckForTouchRelease(_checkForTouchReleaseAction);
            jInputController.CalculatePinch(_calculatePinchAction);
            // After a pinch sets ZoomMap, swipes stay off until a new touch down or a release
            // changes the action.
            if (StartedInputState != InputState.UI && (InputCurrentAction != InputCurrentAction.ZoomMap))
            {
                jInputController.CalculateSwipe(_calcualteSwipeAction);
            }
        }

        /// <summary>
        /// Re-classifies what is under the touch while it is held and can turn a still press on a
        /// building into a long tap.
        /// </summary>
        private void CheckForTouch(DateTime touchStarTime, bool atLeastOneSwipeHappened, bool isPointerOverGameObject)
        {
            if (isPointerOverGameObject)
            {
                CurrentInputState = InputState.UI;
            }
            else
            {
                // A mask of -1 tests all layers; a miss leaves every state as it was.
                RaycastHit raycastHit = InputTools.RaycastScene(_currentTouchPosition, -1);
                if (raycastHit.collider == null)
                {
                    return;
                }
                
                GameObject selectedGameObject = raycastHit.collider.gameObject;
                // In friend mode a building hit matches neither branch, so the state is left
                // unchanged.
                if (selectedGameObject.layer == LayerMask.NameToLayer("Buildings") && !jGameManager.IsFriendMode)
                {
                    MapObjectView mapObjectView = selectedGameObject.GetComponent<MapObjectView>();

                    // Objects in a locked sector are ignored unless they are the headquarters.
                    if (jSectorStatusUtil.IsSectorLocked(mapObjectView) && !jSectorStatusUtil.IsHeadQuarter(mapObjectView.MapObjectModel))
                    {
                        return;
                    }
                    
                    CurrentInputState = InputState.Building;

                    // DateTime.MaxValue is treated as no start time, so no duration is measured.
                    if (touchStarTime != DateTime.MaxValue)
                    {
                        int durationInMilliseconds = (int)(DateTime.Now - touchStarTime).TotalMilliseconds;
                        // Example: with LongTouchDuration 500 and a touch held 650 ms with no
                        // swipe or drag, the long tap is sent with 650. Nothing here reads the
                        // current action, so it is sent again on each later call while these
                        // conditions still hold.
                        if (!_someItemDragged && !atLeastOneSwipeHappened && durationInMilliseconds >= jBuildSettings.LongTouchDuration
                            && !jSectorStatusUtil.IsSectorLocked(mapObjectView))
                        {
                            InputCurrentAction = InputCurrentAction.DragObject;

                            jSignalOnLongTapMapObjectView.Dispatch(durationInMilliseconds, _currentTouchPosition.ToVector3F(), mapObjectView);
                        }
                    }
                }
                else if (selectedGameObject.layer == LayerMask.NameToLayer("Ground"))
                {
                    CurrentInputState = InputState.Ground;
                }
            }
        }

        /// <summary>
        /// Classifies the new touch once and sets all three states; the stored position is what
        /// every later raycast and Tap uses.
        /// </summary>
        private void CheckForTouchDown(Vector3 touchPosition, bool isPointerOverGameObject)
        {
            _currentTouchPosition = touchPosition;
            jSignalOnBeginTouch.Dispatch();

            if (isPointerOverGameObject)
            {
                StartedInputState = InputState.UI;
                CurrentInputState = InputState.UI;
                InputCurrentAction = InputCurrentAction.None; 
            }
            else
            {
                RaycastHit raycastHit = InputTools.RaycastScene(_currentTouchPosition, -1);
                if (raycastHit.collider == null)
                {
                    // A miss leaves the states from the previous ClearAll, so a later Tap sees
                    // None and is ignored.
                    return;		
                }

                // In friend mode any scene hit only scrolls the map, and no building or
                // construction logic runs.
                if (jGameManager.IsFriendMode)
                {
                    StartedInputState = InputState.Ground;
                    CurrentInputState = InputState.Ground;
                    InputCurrentAction = InputCurrentAction.ScrollMap;
                    return;
                }

                GameObject selectedGameObject = raycastHit.collider.gameObject;
                // May be null when the point lies on no map; each CreateMapObject call checks this
                // first.
                ICityMap map = jGameManager.GetMap(raycastHit.point);
                if (selectedGameObject.layer == LayerMask.NameToLayer("Buildings"))
                {
                    StartedInputState = InputState.Building;
                    CurrentInputState = InputState.Building;
                    InputCurrentAction = InputCurrentAction.ScrollMap;
                    // Outside road mode, pressing the building whose MapId matches the selected
                    // model starts a drag; any other building scrolls.
                    if (!ConstructionController.IsCreateRoad)
                    {
                        if (ConstructionController.SelectedModel != null)
                        {
                            MapObjectView mapObjectView = selectedGameObject.GetComponent<MapObjectView>();

                            if (mapObjectView != null
                                && mapObjectView.MapId == ConstructionController.SelectedModel.MapID)
                            {
                                InputCurrentAction = InputCurrentAction.DragObject;
                            }
                            else
                            {
                                InputCurrentAction = InputCurrentAction.ScrollMap;
                            }
                        }
                    }
                    else if (ConstructionController.SelectedModel != null && 
                                map != null &&
                             ConstructionController.CreateMapObject(
                                                                ConstructionController.SelectedModel.ObjectTypeID,
                                                                0,
                                                                map.BusinessSectorId, 
                                                                _currentTouchPosition.ToVector3F()))
                    {
                        InputCurrentAction = InputCurrentAction.None;
                    }
                    else
                    {
                        InputCurrentAction = InputCurrentAction.ScrollMap;
                    }
                }
                else if (selectedGameObject.layer == LayerMask.NameToLayer("Ground")
                    || selectedGameObject.layer == LayerMask.NameToLayer("GroundBlock")
                    || selectedGameObject.layer == LayerMask.NameToLayer("LockedSubSector")
                    || selectedGameObject.layer == LayerMask.NameToLayer("NonPlayableBuild"))
                {
                    // A successful road placement returns early, so the states keep their cleared
                    // None values and a Tap for this touch is ignored.
                    if(ConstructionController.IsCreateRoad && 
                       ConstructionController.SelectedModel != null &&
                       map != null &&
                       ConstructionController.CreateMapObject(
                                                        ConstructionController.SelectedModel.ObjectTypeID,
                                                        0,
                                                        map.BusinessSectorId,
                                                        _currentTouchPosition.ToVector3F()))
                        return;
                    
                    // Hits on other layers not listed here leave the states unchanged.
                    StartedInputState = InputState.Ground;
                    CurrentInputState = InputState.Ground;
                    InputCurrentAction = InputCurrentAction.ScrollMap;
                }
            }
        }

        /// <summary>
        /// Swipe end is sent while the gesture state is intact; release is sent after ClearAll, so
        /// its listeners see None states here.
        /// </summary>
        private void CheckForTouchRelease()
        {
            jSignalOnSwipeEnd.Dispatch();

            ClearAll();

            jSignalOnReleaseTouch.Dispatch();
        }

        /// <summary>
        /// The time is compared with the same LongTouchDuration that CheckForTouch compares with
        /// milliseconds.
        /// </summary>
        private void Tap(float time, GameObject selectedGameObject)
        {
            // None means touch down found nothing to classify, or road placement consumed the
            // touch.
            if (StartedInputState == InputState.None)
            {
                return;
            }
				
            if (StartedInputState == InputState.UI)
            {
                jSignalOnUiTap.Dispatch(selectedGameObject);
            }
            else if (!jGameManager.IsFriendMode)
            {
                RaycastHit raycastHit = InputTools.RaycastScene(_currentTouchPosition, -1);
                if (raycastHit.collider == null) 
                {
                    return;
                }
                
                GameObject sceneGameObject = raycastHit.collider.gameObject;
                if (sceneGameObject.layer == LayerMask.NameToLayer("Buildings"))
                {
                    MapObjectView mapObjectView = sceneGameObject.GetComponent<MapObjectView>();

                    // A tap on a locked object shows a hint instead of selecting it; the
                    // headquarters is exempt.
                    if (jSectorStatusUtil.IsSectorLocked(mapObjectView) && !jSectorStatusUtil.IsHeadQuarter(mapObjectView.MapObjectModel))
                    {
                        jSectorStatusUtil.ShowHintOverLockedObject(mapObjectView);
                        return;
                    }
                    
                    // Example with LongTouchDuration 500: 600 on an ordinary building sends a long
                    // tap, 600 on the headquarters sends a plain tap, 200 sends a plain tap and 5
                    // sends nothing.
                    if (time >= jBuildSettings.LongTouchDuration && !jSectorStatusUtil.IsHeadQuarter(mapObjectView.MapObjectModel))
                    {
                        jSignalOnLongTapMapObjectView.Dispatch((int) time, _currentTouchPosition.ToVector3F(), mapObjectView);
                    }
                    else
                    {
                        if (time < 10) return;
                        jSignalOnMapObjectViewTap.Dispatch(mapObjectView);
                    }
                }
                else if (sceneGameObject.layer == LayerMask.NameToLayer("Ground"))
                {
                    jSignalOnGroundTap.Dispatch();
                }
                else if (sceneGameObject.layer == LayerMask.NameToLayer("LockedSubSector"))
                {
                    LockedSubSectorView lockedSubSectorView = sceneGameObject.transform.GetComponent<LockedSubSectorView>();
                    if (lockedSubSectorView != null)
                    {
                        // A subsector whose business sector is still locked shows a hint and
                        // returns before the state change below.
                        if (jSectorStatusUtil.IsSectorLocked(lockedSubSectorView.SubSector.BusinessSectorId))
                        {
                            jSectorStatusUtil.ShowHintOverLockedObject(lockedSubSectorView);
                            return;
                        }
                        
                        jSignalOnLockedSubSectorTap.Dispatch(lockedSubSectorView);
                    }

                    CurrentInputState = InputState.Ground;
                }
                else if (sceneGameObject.layer == LayerMask.NameToLayer("NonPlayableBuild"))
                {
                    NonPlayableBuildingView nonPlayableBuildingView = sceneGameObject.transform.GetComponent<NonPlayableBuildingView>();

                    if (nonPlayableBuildingView != null)
                    {
                        jSignalOnNonPlayableBuildTap.Dispatch(nonPlayableBuildingView);
                    }

                    CurrentInputState = InputState.Ground;
                }
            }
        }

        /// <summary>
        /// Every pinch step restarts any running hint, reports a manual zoom, and switches the
        /// action to ZoomMap before sending the pinch value.
        /// </summary>
        private void CalculatePinch(float pinch)
        {
            if (jHintsSystem.IsSomeHintNowWorking)
            {
                jSignalOnNeedToRestartHint.Dispatch();
            }

            SignalOnManualSwipeOrZoom.Dispatch();

            InputCurrentAction = InputCurrentAction.ZoomMap;
            jSignalOnPinch.Dispatch(pinch);
        }

        private void CalculateSwipe(Vector3 swipePosition, Vector3 convertedPosition, bool atLeastOneSwipeHappened)
        {
            if (StartedInputState == InputState.UI)
                return;

            // Tracking the latest finger position lets a later Tap or CheckForTouch raycast where
            // the finger is now, not where it went down.
            _currentTouchPosition = swipePosition;
										
            if (atLeastOneSwipeHappened)
            {
                SignalOnManualSwipeOrZoom.Dispatch();
            }
												
            // Vector3.zero is the cleared position value, so such a swipe is ignored.
            if (swipePosition != Vector3.zero)
            {
                if (InputCurrentAction == InputCurrentAction.ScrollMap)
                {
                    jSignalCameraSwipe.Dispatch(convertedPosition.ToVector3F());

                    // Hints restart only once real swipe movement has happened, not on the first
                    // scroll callback.
                    if (atLeastOneSwipeHappened && jHintsSystem.IsSomeHintNowWorking)
                    {
                        jSignalOnNeedToRestartHint.Dispatch();
                    }
                }
                else if (InputCurrentAction == InputCurrentAction.DragObject)
                {
                    // The mask limits the ray to the Ground layer, so the dragged object follows
                    // ground points only; a zero hit point is treated as no hit.
                    RaycastHit raycastHit = InputTools.RaycastScene(_currentTouchPosition, 1 << LayerMask.NameToLayer("Ground"));
                    if (raycastHit.point != Vector3.zero)
                    {
                        jSignalDragObject.Dispatch(raycastHit.point);
                    }
                }
                else
                {
                    jSignalOnSwipe.Dispatch(_currentTouchPosition.ToVector3F());
                }
            }
        }
        
        /// <summary>
        /// Called from Start and on every release; it also clears the drag flag even if no
        /// drag-ended signal arrived.
        /// </summary>
        private void ClearAll()
        {
            _currentTouchPosition = Vector3.zero;
            CurrentInputState = InputState.None;
            StartedInputState = InputState.None;
            InputCurrentAction = InputCurrentAction.None;
            _someItemDragged = false;
        }
    }
}
