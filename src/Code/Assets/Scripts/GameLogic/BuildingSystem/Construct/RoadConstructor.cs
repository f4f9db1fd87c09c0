/*
 * Places road tiles on a sector's city map from taps and swipes, and removes selected roads.
 * CreateMapObject starts a creation session: it either just enters creation mode or places a tile
 * that must be the first one or sit next to an existing road. The Swipe listener then raycasts
 * each pointer position, locks it to one axis, and AutoCreateRoad fills every cell between the
 * last tile and the pointer through Create. Swiping back over a road can remove tiles. New tiles
 * are held in _roadSegments until ConfirmChangeObject or CancelChangeObject. Deletions are sent
 * through CityMap.DeleteRoad and queued in _roadsSegments until the commit or rollback callback
 * removes them from the queue.
 */
using System.Linq;
using System.Collections.Generic;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.GameLogic.BuildingSystem.CityMap.Models.impl;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.GameLogic.Utilities;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem
{
    public class RoadConstructor : BaseConstructor
    {
        /// <summary>
        /// Axis lock for a swipe, chosen in GetPreferMapPosition and reset to None in
        /// OnReleaseTouch.
        /// </summary>
        private enum SwipeDirection
        {
            None,
            Horizontal,
            Vertical,
        }

        /// <summary>
        /// Snapshots of road views removed by PreDeleteRoad; each commit or rollback callback
        /// dequeues the oldest, so callbacks must arrive in the order the deletions were sent.
        /// </summary>
        private readonly Queue<List<RoadMapObjectView>> _roadsSegments = new Queue<List<RoadMapObjectView>>();
        /// <summary>
        /// Roads placed in the current creation session; queried next to the city grid for
        /// occupancy and adjacency.
        /// </summary>
        private RoadSegments _roadSegments;
        /// <summary>
        /// Road views picked while in road building mode; OnSelectMapObject adds each view once.
        /// </summary>
        private readonly List<RoadMapObjectView> _selectedRoads = new List<RoadMapObjectView>();
        /// <summary>
        /// Sentinel for "no usable cell"; its negative coordinates fail the bounds check in
        /// CheckForCreateRoad.
        /// </summary>
        private readonly Vector2F _emptyVector = new Vector2F(-1, -1);
        /// <summary>
        /// Set when a tap landed away from every road, so the next Swipe clears _lastPosition
        /// instead of extending the path from an older tile.
        /// </summary>
        private bool _isNewTouch;
        /// <summary>
        /// Cell the swipe path continues from; AutoCreateRoad advances it one cell per step.
        /// </summary>
        private Vector2F _lastPosition;
        /// <summary>
        /// Last raycast world point, compared with the next hit to decide the swipe axis.
        /// </summary>
        private Vector3 _lastPoint;
        private SwipeDirection _swipeDirection;
        /// <summary>
        /// Latest tile placed or swiped over, handed to RoadSegments.RemoveRoad so a swipe can back
        /// over its own tiles.
        /// </summary>
        private IMapObject _prevSwipedRoadTile;
        /// <summary>
        /// While true, Swipe ignores input and clears _lastPosition; set when a tap is rejected and
        /// cleared when a swiped tile is placed.
        /// </summary>
        private bool _isCameraSwiped;

        [Inject]
        public IWorldSpaceCanvas jWorldCanvas { get; set; }

        [Inject]
        public ISectorStatusUtil jSectorStatusUtil { get; set; }

        [Inject]
        public SignalOnStartRoadCreation jSignalStartRoadCreation { get; set; }

        [Inject]
        public SignalRoadMapReselect jSignalRoadMapReselect { get; set; }

        [Inject]
        public SignalOnSwipe jSignalOnSwipe { get; set; }

        [Inject]
        public SignalOnReleaseTouch jSignalOnReleaseTouch { get; set; }

        public bool IsCreateRoad { get; private set; }

        public bool IsRoadBuildingMode { get; private set; }

        public override bool IsCurrentlySelectObject { get; set; }

        public override bool IsBuildNewBuilding { get; protected set; }

        public override MapObjectView SelectedObjectView { get; set; }

        public override IMapObject SelectedModel { get; set; }

        /// <summary>
        /// False until the session has a pending road; the first tile may go on any allowed free
        /// cell, later ones must pass IsCanAddRoad.
        /// </summary>
        private bool IsFirstRoadCreated
        {
            get { return _roadSegments.IsRoadExists; }
        }

        /// <summary>
        /// Segments are created before the listeners are added because Swipe reads _roadSegments as
        /// soon as it fires.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            InitRoadSegments();
            jSignalOnSwipe.AddListener(Swipe);
            jSignalRoadMapReselect.AddListener(RoadReselected);
            jSignalOnReleaseTouch.AddListener(OnReleaseTouch);
        }

        /// <summary>
        /// Returns true when the tap is handled (including taps that place nothing) and false when
        /// it was rejected and swiping must be blocked. Each new model gets a MapId one below the
        /// previous one.
        /// </summary>
        public override bool CreateMapObject(Id<IMapObjectType> id, Id<IBusinessSector> businesSectorID, Vector3F position = default(Vector3F))
        {
            if(GameManager.IsSectorLocked(businesSectorID))
                return false;

            _isCameraSwiped = false;
            var mapObject = MapObjectsGenerator.GetMapObjectModel(id, 0);
            MapId = new Id<IMapObject>(MapId.Value - 1);
            mapObject.MapID = MapId;
            mapObject.SectorId = businesSectorID;
            SelectedModel = mapObject;
            IsBuildModeEnabled = true;
            IsBuildNewBuilding = true;

            // A zero position means no tap: only creation mode is entered and announced, and no
            // tile is placed.
            if (position == Vector3F.Zero)
            {
                IsCreateRoad = true;
                jSignalStartRoadCreation.Dispatch(0);
                _isNewTouch = false;

                return true;
            }

            IMapObject pressedObject;
            var newPosition = GetPreferMapPosition(out pressedObject, position);

            // A blocked cell still counts as handled, so true is returned without placing
            // anything.
            if (!ObstacleController.IsFarmRoadFreeOfObstacles(newPosition, SelectedModel.SectorId))
            {
                return true;
            }

            // GetPreferMapPosition only hands back road objects here, and tapping a road places
            // nothing.
            if (pressedObject != null)
            {
                if (pressedObject.MapObjectType == MapObjectintTypes.Road)
                {
                    return true;
                }
                ///<summary>If we rapidly create a new road with swipe, we can create it on the same tile, which is already exists
                /// Without this condition it will cause exception for creating road in the same grid cell</summary>
                var hitedItemMapPos = pressedObject.MapPosition;
                var hitedItemMaxPos = hitedItemMapPos + pressedObject.Dimensions;
                if (hitedItemMapPos.X < newPosition.X && hitedItemMaxPos.X > newPosition.X && 
                    hitedItemMapPos.Y < newPosition.Y && hitedItemMaxPos.Y > newPosition.Y)
                {
                    _isCameraSwiped = true;
                    return false;
                }
            }

            // The four orthogonal neighbours of the tapped cell; a later tile must touch a pending
            // or committed road through one of them.
            var roadRight = new Vector2F((int)newPosition.X - 1, (int)newPosition.Y);
            var roadBottom = new Vector2F((int)newPosition.X, (int)newPosition.Y - 1);
            var roadLeft = new Vector2F((int)newPosition.X + 1, (int)newPosition.Y);
            var roadUp = new Vector2F((int)newPosition.X, (int)newPosition.Y + 1);

            // The first tile of a session marks the road grid as under construction and seeds the
            // swipe path from the model's position.
            if (!IsFirstRoadCreated)
            {
                GameManager.GetMapView(SelectedModel.SectorId).RoadGrid.SetUnderConstruction(true);
                SetMapObjectAndSelectIt(SelectedModel, position);
                _lastPosition = SelectedModel.MapPosition;

                return true;
            }

            // Check for match Road near Model
            else if (!IsRoadNear(roadRight) && !IsRoadNear(roadBottom) && !IsRoadNear(roadLeft) && !IsRoadNear(roadUp))
            {
                // No neighbouring road: the tap is refused and the following swipe is ignored and
                // starts a fresh path.
                _isNewTouch = true;
                _isCameraSwiped = true;

                return false;
            }

            // Adjacent tap: the swipe path continues from this cell.
            _lastPosition = newPosition;
            _isNewTouch = false;
            SetMapObjectAndSelectIt(SelectedModel, position);

            return true;
        }

        /// <summary>
        /// Setting the flag reruns OnSelectMapObject for the currently selected view, so road
        /// building mode and the selection list follow the new value, then notifies listeners if
        /// that signal was injected.
        /// </summary>
        public override bool IsBuildModeEnabled
        {
            get { return _isBuildModeEnabled; }
            set
            {
                _isBuildModeEnabled = value;
                OnSelectMapObject(GameManager.CurrentSelectedObjectView, true);
                if (jSignalOnConstructControllerChangeState != null)
                {
                    jSignalOnConstructControllerChangeState.Dispatch(_isBuildModeEnabled);
                }
            }
        }

        public override void OnSelectMapObject(MapObjectView view, bool isSelected)
        {
            if (_isBuildModeEnabled)
            {
                // The first call after build mode is enabled starts with an empty selection; later
                // calls keep adding to it.
                if (!IsRoadBuildingMode)
                {
                    _selectedRoads.Clear();

                    IsRoadBuildingMode = true;
                }

                // The isSelected argument is not used; any road view passed in becomes the
                // selection and joins the list.
                var roadView = view as RoadMapObjectView;
                if (roadView != null)
                {
                    IsCurrentlySelectObject = true;
                    SelectedObjectView = roadView;
                    SelectedModel = roadView.MapObjectModel;

                    if (!_selectedRoads.Contains(roadView))
                    {
                        _selectedRoads.Add(roadView);
                    }
                }

                // A positive MapID stops the selection from being treated as a new building.
                if (SelectedModel != null && SelectedModel.MapID.Value > 0)
                {
                    IsBuildNewBuilding = false;
                }
            }
        }

        /// <summary>
        /// Deselects the chosen roads, ends the construction state of the grid and drops pending
        /// segments; building mode is left only during road creation.
        /// </summary>
        public override void CancelChangeObject()
        {
            if (SelectedModel == null)
                return;

            var roadGrid = GameManager.GetMapView(SelectedModel.SectorId).RoadGrid;
            roadGrid.DeselectRoads(_selectedRoads);
            roadGrid.SetUnderConstruction(false);

            // Both lists are cleared after the grid deselects them, because DeselectRoads reads
            // _selectedRoads.
            _roadSegments.Clear();
            _selectedRoads.Clear();

            DeselectObject();
            if (IsCreateRoad)
            {
                SwithOffBuildingMode();
            }

        }

        /// <summary>
        /// Pending segments are confirmed first; then a selection made outside creation mode is
        /// sent for deletion.
        /// </summary>
        public override void ConfirmChangeObject()
        {
            _roadSegments.Confirm();

            // Deletion is applied locally by PreDeleteRoad right after the request, and
            // RollbackDeleteRoad restores it if the request fails.
            if (IsRoadBuildingMode && !IsCreateRoad && _selectedRoads.Count > 0)
            {
                CityMap.DeleteRoad(_selectedRoads.Select(r => r.MapId).ToList(), CommitDeleteRoad, RollbackDeleteRoad);
                PreDeleteRoad();
            }
            else
            {
                if (SelectedModel != null)
                    GameManager.GetMapView(SelectedModel.SectorId).RoadGrid.SetUnderConstruction(false);
                DeselectObject();
                if (IsCreateRoad || (!IsCreateRoad && SelectedModel == null))
                    SwithOffBuildingMode();
            }
        }

        public override void SwithOffBuildingMode()
        {
            base.SwithOffBuildingMode();
            IsCreateRoad = false;
            IsRoadBuildingMode = false;
        }

        /// <summary>
        /// Resets gesture state so the next touch starts with no axis lock, no backtrack tile and
        /// no previous pointer point.
        /// </summary>
        public void OnReleaseTouch()
        {
            _prevSwipedRoadTile = null;
            _swipeDirection = SwipeDirection.None;
            _lastPoint = Vector3.zero;
        }

        /// <summary>
        /// Does nothing during creation; a tapped road replaces the current selection with that
        /// road's segment.
        /// </summary>
        public void SelectRoadForDelete(Vector3F position)
        {
            if (IsCreateRoad)
                return;

            IMapObject pressedObject;
            var mapPosition = GetPreferMapPosition(out pressedObject, position);

            // Both checks are needed: a road object is only reported together with its own cell.
            if (pressedObject != null && mapPosition != _emptyVector)
            {
                var viewGrid = GameManager.GetMapView(pressedObject.SectorId);
                var rMapView = viewGrid.GetMapObjectByPosition(mapPosition.ToVector2()) as RoadMapObjectView;

                if (rMapView != null)
                {
                    _selectedRoads.Clear();
                    viewGrid.DeselectRoads();
                    rMapView.SelectRoadSegment();
                }
            }
        }

        /// <summary>
        /// Raycasts the position again, checks it, and dispatches the placement; the callback sets
        /// the model's position and adds it to the open segment, or starts one if none exists yet.
        /// </summary>
        private void SetMapObjectAndSelectIt(IMapObject mapObject, Vector3F position = default(Vector3F))
        {
            if (IsBuildModeEnabled && mapObject != null)
            {
                IsCreateRoad = true;

                IMapObject pressedObject;
                var mapPosition = GetPreferMapPosition(out pressedObject, position);

                if (!CheckForCreateRoad(GameManager.GetMap(mapObject.SectorId), mapPosition))
                    return;

                // A miss yields the sentinel, and then no placement is dispatched.
                if (mapPosition != _emptyVector)
                {
                    SignalOnMapObjectSettedOnMap.Dispatch(mapPosition, mapObject, delegate
                    {
                        ///<summary>Set map position after create road tutorial step</summary>
                        mapObject.MapPosition = mapPosition;
                        _prevSwipedRoadTile = mapObject;
                        if (IsFirstRoadCreated)
                            _roadSegments.AddRoad(mapObject);
                        else
                            _roadSegments.CreateNewSegment(mapObject);
                    });
                }
            }
        }

        /// <summary>
        /// Pending roads are checked before the committed grid; cells outside the map never count
        /// as roads.
        /// </summary>
        private bool IsRoadNear(Vector2F pos)
        {
            var mapObject = _roadSegments.GetRoadByPosition(pos);
            if (mapObject != null)
                return true;

            if (pos.intX < 0 ||
                pos.intX >= CityMap.MapSize.Width ||
                pos.intY < 0 ||
                pos.intY >= CityMap.MapSize.Height)
            {
                return false;
            }

            // Cells are indexed [x][y] and read only after the bounds check above.
            var mo = CityMap.CityGrid.CityGridCells[pos.intX][pos.intY].Value;

            if (mo == null)
            {
                return false;
            }

            return mo.MapObjectType == MapObjectintTypes.Road;
        }

        private void InitRoadSegments()
        {
            _roadSegments = new RoadSegments();
            _roadSegments.Initialize(jSignalRemoveMapObjectView, GameManager, jWorldCanvas);
        }

        /// <summary>
        /// Swipe step for one cell: validates the cell, clones the selected road type into a new
        /// model with the next lower MapId, makes it the selection and dispatches its placement.
        /// Rejected cells leave MapId and the selection unchanged.
        /// </summary>
        private void Create(ICityMap map, Vector2F position)
        {
            if(!CheckForCreateRoad(map, position))
                return; 

            // Because SelectedModel is replaced here, every later step copies the type of the tile
            // created just before.
            var generatedModel = MapObjectsGenerator.GetMapObjectModel((Id<IMapObjectType>)SelectedModel.ObjectTypeID.Value, 0);
            ///<summary>Each new created road will have Id less then previous</summary>
            MapId = new Id<IMapObject>(MapId.Value - 1);
            generatedModel.MapID = MapId;
            generatedModel.SectorId = map.BusinessSectorId;
            SelectedModel = generatedModel;

            IsBuildModeEnabled = true;
            IsBuildNewBuilding = true;
            if (IsBuildModeEnabled)
            {
                IsCreateRoad = true;

                if (!ObstacleController.IsFarmRoadFreeOfObstacles(position, SelectedModel.SectorId))
                {
                    return;
                }

                if (position != _emptyVector)
                {
                    SignalOnMapObjectSettedOnMap.Dispatch(position, generatedModel,
                        delegate
                        {
                            _isCameraSwiped = false;
                            ///<summary>Set map position after create road tutorial step</summary>
                            generatedModel.MapPosition = position;
                            _prevSwipedRoadTile = generatedModel;
                            _roadSegments.AddRoad(generatedModel);
                        });

                    return;
                }
            }

            _isCameraSwiped = true;
        }

        /// <summary>
        /// Checks run in order: tutorial approval, grid bounds, locked subsectors, committed
        /// objects, pending roads, locked business sector, then segment connectivity. The sentinel
        /// (-1,-1) fails the bounds check.
        /// </summary>
        private bool CheckForCreateRoad(ICityMap map, Vector2F position)
        {
            if(!jHardTutorial.IsRoadApprovedByTutorial(position))
                return false;

            if (position.X < 0 || position.Y < 0 || position.X >= map.CityGrid.Width || position.Y >= map.CityGrid.Height)
                return false;

            if(map.SubSectors.LockedSectors.Any(s => s.SubSector.IsPointInArea(position.intX, position.intY)))
                return false;

            var currentMapObject = map.CityGrid[(int) position.X, (int) position.Y].Value;
            if (currentMapObject != null)
                return false;


            currentMapObject = _roadSegments.GetRoadByPosition(position);
            if (currentMapObject != null)
                return false;

            if (jSectorStatusUtil.IsSectorLocked(map.BusinessSectorId))
                return false;
            
            // With no pending road yet, any free and allowed cell is accepted.
            if (!IsFirstRoadCreated)
                return true;

            if (!_roadSegments.IsCanAddRoad(position))
                return false;

            return true;
        }

        /// <summary>
        /// Fills the straight path from _lastPosition to the target, X first and then Y, creating
        /// one tile per cell including the target.
        /// </summary>
        private void AutoCreateRoad(ICityMap map, Vector2F position)
        {
            if (_lastPosition == _emptyVector || position == _emptyVector)
            {
                return;
            }

            // Example: last (2,5), target (4,3). X compares -1, so X becomes 3 and then 4,
            // creating (3,5) and (4,5); Y compares 1, so Y becomes 4 and then 3, creating (4,4)
            // and (4,3). Rejected cells still advance the position.
            while (position.intX != _lastPosition.intX || position.intY != _lastPosition.intY)
            {
                var xDir = Comparer<int>.Default.Compare(_lastPosition.intX, position.intX);
                if (xDir != 0)
                {
                    _lastPosition.X -= xDir;
                    Create(map, _lastPosition);
                    continue;
                }

                var yDir = Comparer<int>.Default.Compare(_lastPosition.intY, position.intY);
                if (yDir != 0)
                {
                    _lastPosition.Y -= yDir;
                    Create(map, _lastPosition);
                    continue;
                }
            }
        }

        /// <summary>
        /// Runs for each swipe event; the path grows only while creating, after a pending road
        /// exists and while swiping is not blocked.
        /// </summary>
        private void Swipe(Vector3F position)
        {
            // Clearing _lastPosition also turns off the axis lock in GetPreferMapPosition until a
            // road sets it again.
            if (!IsCreateRoad || !_roadSegments.IsRoadExists || _isCameraSwiped)
            {
                _lastPosition = _emptyVector;
                return;
            }


            RaycastHit hit;
            ICityMap map;
            if (!RaycastCityMap(position, out hit, out map))
            {
                _lastPosition = _emptyVector;
                return;
            }
            var hitPoint = position;

            IMapObject pressedObject;
            var vec2Position = GetPreferMapPosition(out pressedObject, hitPoint);

            // After a rejected tap the old path origin is dropped once.
            if (_isNewTouch)
            {
                _lastPosition = _emptyVector;
                _isNewTouch = false;
            }

            bool roadOnSwipePosition  = pressedObject != null && pressedObject.MapObjectType == MapObjectintTypes.Road;

            // Over a road nothing is built; the swipe may remove the tile it backed over, and a
            // removal unblocks swiping.
            if (roadOnSwipePosition && vec2Position != _emptyVector)
            {
                var deleteWasSettedByRoadView = vec2Position != _emptyVector && CheckForDeleteWhileCreate(vec2Position);
                if (deleteWasSettedByRoadView)
                    _isCameraSwiped = false;

                vec2Position = _emptyVector;
            }

            // A sentinel target makes AutoCreateRoad return at once.
            IsBuildNewBuilding = false;
            AutoCreateRoad(map, vec2Position);
        }

        /// <summary>
        /// Returns true when RemoveRoad handed back a tile other than the previous one, which means
        /// a tile was removed.
        /// </summary>
        private bool CheckForDeleteWhileCreate(Vector2F position)
        {
            //for work this method on UnLcokObjectView after confirm the tutorial step 
            //withou this check, road will be deleted by created police department
            if (jHardTutorial.CurrentStep == StepType.BuildRoadForCityHall)
                return false;

            // If no pending road is at the cell, the raw cell is passed to RemoveRoad.
            var curRoad = _roadSegments.GetRoadByPosition(position);
            var posOnResultDelete = curRoad != null ? curRoad.MapPosition : position;
            if (_prevSwipedRoadTile == null)
            {
                _prevSwipedRoadTile = curRoad;
            }

            // The returned tile becomes the new backtrack reference for the next swipe step.
            var newRoadItem = _roadSegments.RemoveRoad(_prevSwipedRoadTile, posOnResultDelete, jHardTutorial);
            var resultIsDelete = (newRoadItem != _prevSwipedRoadTile);
            _prevSwipedRoadTile = newRoadItem;
            return resultIsDelete;
        }

        /// <summary>
        /// Maps a screen position to a cell. A road hit returns the road's cell, reports the road
        /// and moves _lastPosition onto it. Any other object returns the sentinel. A free cell may
        /// be locked to the swipe axis.
        /// </summary>
        private Vector2F GetPreferMapPosition(out IMapObject pressedObject, Vector3F position = default(Vector3F))
        {
            pressedObject = null;
            RaycastHit hit;
            ICityMap map;
            if (!RaycastCityMap(position, out hit, out map))
            {
                _lastPoint = hit.point;
                return _emptyVector;
            }

            var hitPoint = hit.point;

            var mapView = GameManager.GetMapView(map.BusinessSectorId);
            var mapPosition = mapView.ConvertToMapPosition(hitPoint);
            pressedObject = map.GetMapObjectByPosition(mapPosition) ?? _roadSegments.GetRoadByPosition(mapPosition);

            // The axis lock applies only to free cells while a path origin exists.
            if(pressedObject == null)
            {
                if (_lastPosition != _emptyVector)
                {
                    // Example: previous point (10, 0, 10) and hit (11, 0, 10.1) give dx 1 and dz
                    // 0.1, so Horizontal is chosen and the row is kept from _lastPosition. The
                    // lock stays until release or until the other axis dominates.
                    var deltaX = Mathf.Abs(_lastPoint.x - hitPoint.x);
                    var deltaZ = Mathf.Abs(_lastPoint.z - hitPoint.z);
                    if (deltaX > 0.3f && deltaZ <= 0.3f)
                        _swipeDirection = SwipeDirection.Horizontal;
                    if (deltaZ > 0.3f && deltaX <= 0.3f)
                        _swipeDirection = SwipeDirection.Vertical;

                    if (_swipeDirection == SwipeDirection.Vertical)
                        mapPosition.X = _lastPosition.X;
                    if (_swipeDirection == SwipeDirection.Horizontal)
                        mapPosition.Y = _lastPosition.Y;
                }
                pressedObject = map.GetMapObjectByPosition(mapPosition) ?? _roadSegments.GetRoadByPosition(mapPosition);
            }

            _lastPoint = hitPoint;

            // Only roads are reported; other objects block the cell.
            if (pressedObject != null)
            {
                var pressedObjectPosition = pressedObject.MapPosition;
                if (pressedObject.MapObjectType == MapObjectintTypes.Road)
                {
                    return _lastPosition = pressedObjectPosition;
                }

                mapPosition = _emptyVector;
            }

            // Callers therefore see a non-null object only for roads.
            pressedObject = null;
            return mapPosition;
        }

        /// <summary>
        /// Removes the selected roads locally and stores them for a possible rollback.
        /// </summary>
        private void PreDeleteRoad()
        {
            // A copy is queued because _selectedRoads is cleared below.
            _roadsSegments.Enqueue(new List<RoadMapObjectView>(_selectedRoads));

            var selectedRoadsCount = _selectedRoads.Count;
            if (selectedRoadsCount == 1)
            {
                CityMap.RemoveMapObjectById(_selectedRoads[0].MapId);
            }
            else if (selectedRoadsCount > 1)
            {
                // A batch removal is wrapped in the grid's construction state.
                var roadGrid = GameManager.GetMapView(SelectedModel.SectorId).RoadGrid;
                roadGrid.SetUnderConstruction(true);

                foreach (var selectedRoad in _selectedRoads)
                {
                    CityMap.RemoveMapObjectById(selectedRoad.MapId);
                }
                roadGrid.SetUnderConstruction(false);
            }

            _selectedRoads.Clear();
            DeselectObject();
        }

        private void CommitDeleteRoad()
        {
            _roadsSegments.Dequeue();
        }

        /// <summary>
        /// Puts back the oldest deleted snapshot, mounting every model into the map of the first
        /// model's sector.
        /// </summary>
        private void RollbackDeleteRoad()
        {
            var deletedSegment = _roadsSegments.Dequeue();
            var models = deletedSegment.Select(r => r.MapObjectModel).ToList();
            if (models.Count > 0)
            {
                // An empty snapshot is dequeued but mounts nothing.
                var map = GameManager.GetMap(models[0].SectorId);
                map.MountObjects(models);
            }
        }

        /// <summary>
        /// Only clears the list; grid selection visuals are left to the caller.
        /// </summary>
        private void RoadReselected()
        {
            if (_selectedRoads.Count > 0)
            {
                _selectedRoads.Clear();
            }
        }

        private void DeselectObject()
        {
            // Sorting runs first because it needs the sector of SelectedModel, which is cleared
            // just below.
            SortRoadTilesByDepth();
            
            SelectedModel = null;
            SelectedObjectView = null;
            IsCurrentlySelectObject = false;
        }
        
        private void SortRoadTilesByDepth()
        {
            if (SelectedModel != null)
            {
                var mapViewC = GameManager.GetMapView(SelectedModel.SectorId);
                mapViewC.SortDepthObjects();
            }
        }
    }
}
