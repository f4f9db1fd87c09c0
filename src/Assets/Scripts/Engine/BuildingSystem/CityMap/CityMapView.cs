/*
 * Presents one business sector's city map in the scene: it builds a road grid and a props grid
 * sized to the map, places and removes map object views, and overlays locked sub-sector markers.
 * It keeps one list of all views, including scene props, and two lookups, one keyed by map id and
 * one by grid position; every add, move, upgrade and removal must update these three together.
 * Taps and selection changes from the injected signals are filtered to this sector before reaching
 * road selection or the tapped view. Depth sorting and world-space canvas reordering follow
 * placements when IsSortEnabled is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.Utilities.Pulls;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.GameManager.Models.api;
using UnityEngine;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using strange.extensions.mediation.impl;

namespace Assets.Scripts.Engine.BuildingSystem.CityMap
{
    public class CityMapView : View
    {
        public int MapHeight = 0;
        public int MapWidth = 0;
        /// <summary>
        /// Holds every view on the map, including the scene props added in Initialize; depth
        /// sorting, collider toggling and ClearMap all walk this list.
        /// </summary>
        [SerializeField]
        private List<MapObjectView> _mapObjects = new List<MapObjectView>();

        /// <summary>
        /// Props are only in _mapObjects; these two lookups receive views only through
        /// AddMapObjectView.
        /// </summary>
        private readonly Dictionary<Id<IMapObject>, MapObjectView> _mapObjectsById = new Dictionary<Id<IMapObject>, MapObjectView>();
        /// <summary>
        /// Keyed by MapObjectPosition, so an entry must be removed before the view's position
        /// changes or a stale key stays behind.
        /// </summary>
        private readonly Dictionary<Vector2, MapObjectView> _mapObjectsByPosition = new Dictionary<Vector2, MapObjectView>();
        private RoadViewGrid _roadGrid;

        public RoadViewGrid RoadGrid
        {
            get { return _roadGrid; }
        }

        [SerializeField]
        private BusinessSectorsTypes _sectorType;
        private Id<IBusinessSector> _sectorId;
        public Id<IBusinessSector> SectorID
        {
            get
            {
                // Built on first read from the serialized enum cast to int, then reused.
                if (_sectorId == null)
                {
                    _sectorId = new Id<IBusinessSector>((int)_sectorType);
                }

                return _sectorId;
            }
        }

        public SectorEnviromentProps Props;
        public LockedSubSectorView LockedSubSectorView;
        public LockedSubSectorBorderGenerator SubSectorBorderGenerator;
        public bool IsSortEnabled;

        private EnviromentPropsGrid _propsGrid;
        private CacheMonobehavior _cacheMonobehavior;
        private List<RoadMapObjectView> _currentSelectedRoads;

        /// <summary>
        /// Not cached: each read asks GameManager for the map of this sector.
        /// </summary>
        public ICityMap CityMapModel { get { return GameManager.GetMap(SectorID); } }

        [Inject]
        public SignalOnMapObjectViewTap jSignalOnMapObjectViewTap { get; set; }
        [Inject]
        public SignalOnMapObjectChangedSelect jSignalOnMapObjectChangedSelect { get; set; }

        [Inject]
        public IMapObjectsGenerator MapObjectsGenerator { get; set; }

        [Inject]
        public IGameManager GameManager { get; set; }

        [Inject]
        public ICamera GameCamera { get; set; }

        [Inject]
        public SignalRoadMapReselect jSignalRoadMapReselect { get; set; }
        [Inject]
        public IConstructionController jConstructionController { get; set; }
        [Inject]
        public SignalTutorialRoadCreate jSignalRoadCreate { get; set; }
        [Inject]
        public SignalTutorialRoadRemove jSignalRoadRemove { get; set; }
        [Inject]
        public IWorldSpaceCanvas jWorldSpaceCanvas { get; set; }
        [Inject]
        public IObjectsPull jLockesSubSectorPull { get; set; }

        private readonly List<LockedSubSectorView> _subSectors = new List<LockedSubSectorView>();

        public List<MapObjectView> Objects { get { return _mapObjects; } }

        public CacheMonobehavior CacheMonobehavior { get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); } }

        public Transform SubSectorsContainer;

        [PostConstruct]
        public void PostConstruct()
        {
            // Registers the LockedSubSectorView prefab with the pool that SetLockedSubSector later
            // draws from.
            jLockesSubSectorPull.InstanitePull(LockedSubSectorView,0);
            jSignalOnMapObjectChangedSelect.AddListener(CancelRoadSelection);
            jSignalOnMapObjectViewTap.AddListener(OnTouchMapObjectView);
        }

        public void Initialize(int height, int width)
        {
            MapHeight = height;
            MapWidth = width;
            _roadGrid = new RoadViewGrid(MapWidth, MapHeight);
            var map = CityMapModel;
            // The road grid must exist before this line because the props grid is given it
            // alongside the model's CityGrid.
            _propsGrid = new EnviromentPropsGrid(MapWidth, MapHeight, map.CityGrid, _roadGrid);

            // Scene props join _mapObjects so they are sorted and freed with the other views, and
            // are switched on here; placed objects later hide them through SetActiveProps.
            for (int i = 0; i < Props.Props.Count; i++)
            {
                _propsGrid.AddProp(Props.Props[i]);
                _mapObjects.Add(Props.Props[i]);
                Props.Props[i].SetActive(true);
            }
            // Removes locked sub-sector views left over from a previous run.
            ClearSubSectors();
        }

        private void OnTouchMapObjectView(MapObjectView view)
        {
            // Views from other sectors can raise the same signal; they are ignored by comparing
            // with the id cached in _sectorId.
            if (view.MapObjectModel.SectorId != _sectorId)
            {
                return;
            }

            // Roads go through segment selection; any other view handles the tap itself.
            var road = view as RoadMapObjectView;
            if (road != null)
                SelectRoad(road);
            else
                view.OnMapObjectViewTap();
        }

        private void SelectRoad(RoadMapObjectView road)
        {
            // Create road mode

            if (jConstructionController.IsCreateRoad)
                return;

            // Blocking selecting when building is processing
            if (!GameManager.IsMapObjectSelectEnable)
                return;

            // Object can be selected only in building mode
            if (!jConstructionController.IsRoadBuildingMode)
                return;

            // Tapping a road that is already selected leaves the current selection unchanged.
            if (road.SelectComponent.IsSelected)
                return;

            //Try to select road segment
            if (_currentSelectedRoads != null)
            {
                // The previous segment is deselected and the reselect signal sent before the new
                // segment is selected, so listeners see the old selection end first.
                DeselectRoads();
                jSignalRoadMapReselect.Dispatch();
            }

            // Keeps the returned segment so the next tap knows a selection exists.
            _currentSelectedRoads = road.SelectRoadSegment();
        }

        private void CancelRoadSelection(MapObjectView sender, bool isSelected)
        {
            if (sender.MapObjectModel.SectorId != _sectorId)
            {
                return;
            }

            // Only a deselect event clears the stored road segment; a select event from this
            // sector leaves it untouched.
            if (!isSelected)
            {
                _currentSelectedRoads = null;
                DeselectRoads();
            }
        }

        [ContextMenu("UpdateRoads")]
        public void UpdateRoads()
        {
            _roadGrid.UpdateRoads();
        }

        public void DeselectRoads()
        {
            _roadGrid.DeselectRoads();
        }

        public void DeselectRoads(IEnumerable<RoadMapObjectView> roadViews)
        {
            _roadGrid.DeselectRoads(roadViews);
        }

        public void ClearMap()
        {
            foreach (var mapObject in _mapObjects)
            {
                // Each view is returned with FreeObject before the list and both lookups are
                // emptied.
                mapObject.FreeObject();
            }
            _mapObjects.Clear();
            _mapObjectsById.Clear();
            _mapObjectsByPosition.Clear();
            // Initialize creates the road grid, so it can still be null if ClearMap runs first.
            if (_roadGrid != null)
                _roadGrid.Clear();
            ClearSubSectors();
        }

        public void ClearSubSectors()
        {
            // RemoveLockedSector takes the view out of _subSectors, so the list shrinks on each
            // pass; every pass also rebuilds the border mesh.
            while (_subSectors.Count > 0)
            {
                RemoveLockedSector(_subSectors[0].SubSector);
            }

            _subSectors.Clear();
        }

        #region Selection



        [Inject]
        public IDebug Debug { get; set; }

        public void SetMapObject(Vector3 position, IMapObject mapObject, Action callback)
        {
            // Levels of 10 or more look up the view with id 0; for example level 12 uses 0 while
            // level 3 uses 3. The real level is still copied to the view.
            var id = mapObject.Level >= 10 ? 0 : mapObject.Level;
            

            var mapObjectView = MapObjectsGenerator.GetMapObjectView(mapObject.ObjectTypeID, id);
            if (mapObjectView != null)
            {
                mapObjectView.Level = mapObject.Level;
                AddMapObjectView(mapObjectView, mapObject, position);
                // The callback runs once the view is placed and indexed, before a road is added to
                // the road grid or the road-create signal is sent.
                if (callback != null)
                    callback();
                if (mapObjectView.MapObjectModel.MapObjectType == MapObjectintTypes.Road)
                {
                    _roadGrid.AddRoad((RoadMapObjectView) mapObjectView);
                    jSignalRoadCreate.Dispatch((RoadMapObjectView)mapObjectView);
                }
            }
            else
            {
                // When the generator has no view, only an error is logged; the callback is not
                // called and nothing is added.
                Debug.LogError(string.Format("Map Objects Generator not contains: {0} with level:{1}", mapObject.ObjectTypeID, mapObject.Level), false, null);
            }
        }

        public void RemoveMapObject(Id<IMapObject> mapId)
        {
            var mapObject = GetMapObjectById(mapId);

            if (mapObject == null)
                return;

            // Roads also leave the road grid and send the tutorial remove signal before the view
            // is freed.
            if (mapObject.MapObjectModel.MapObjectType == MapObjectintTypes.Road)
            {
                _roadGrid.RemoveRoad((RoadMapObjectView) mapObject);
                jSignalRoadRemove.Dispatch((RoadMapObjectView)mapObject);
            }

            // Shows the props under the footprint again while the view still holds its position.
            SetActiveProps(mapObject, true);
            RemoveMapObjectView(mapObject);
        }

        public void UpgradeMapObject(IMapObject mapObject)
        {
            var viewBeforeUpgrade = GetMapObjectById(mapObject.MapID);

            if (viewBeforeUpgrade == null)
                return;

            var level = mapObject.Level;
            var position = new Vector3(mapObject.MapPosition.X, 0, mapObject.MapPosition.Y);
            // Unlike SetMapObject, the full level is passed here. The old view stays until the
            // generator's callback delivers the new one, which then takes over the old depth.
            MapObjectsGenerator.GetMapObjectView(mapObject.ObjectTypeID, level, obj =>
            {
                obj.Depth = viewBeforeUpgrade.Depth;
                RemoveMapObjectView(viewBeforeUpgrade);
                AddMapObjectView(obj, mapObject, position);
                if (IsSortEnabled)
                {
                    // An object that ignores depth sorting only sorts itself; any other object
                    // triggers a full resort of the map.
                    if (obj.IgnoreDepthSort)
                        obj.SortObject();
                    else
                        SortDepthObjects();
                }
            });
        }

        public void MoveMapObject(Vector3 position, IMapObject mapObject)
        {
            // Expects the id to be registered; the old position key is removed first because
            // SetObjectPosition changes MapObjectPosition.
            var mapObjectView = GetMapObjectById(mapObject.MapID);
            _mapObjectsByPosition.Remove(mapObjectView.MapObjectPosition);
            SetObjectPosition(mapObjectView, position);
            _mapObjectsByPosition[mapObjectView.MapObjectPosition] = mapObjectView;
            mapObjectView.OnMoved();
        }

        public void SetObjectPosition(MapObjectView obj, Vector3 position)
        {
            // The order matters: props under the old footprint are shown again, the view moves,
            // then props under the new footprint are hidden. For a first placement, the view's
            // starting position decides which props are shown.
            SetActiveProps(obj, true);
            obj.SetPosition(position);
            SetActiveProps(obj, false);
            if (IsSortEnabled)
            {
                if (obj.IgnoreDepthSort)
                    obj.SortObject();
                else
                    SortDepthObjects();
            }
        }

        private void AddMapObjectView(MapObjectView mapObjectView, IMapObject mapObject, Vector3 position)
        {
            // Parents the view under the map so its placement follows this transform.
            mapObjectView.CacheMonobehavior.CachedTransform.SetParent(CacheMonobehavior.CachedTransform);
            mapObjectView.OnSettedOnMap(mapObject);
            SetObjectPosition(mapObjectView, position);
            _mapObjects.Add(mapObjectView);
            _mapObjectsByPosition[mapObjectView.MapObjectPosition] = mapObjectView;
            _mapObjectsById[mapObject.MapID] = mapObjectView;
           
            // When the map id is negative, the view is keyed again once EventOnCommitBuilding
            // fires: the old id is dropped only if it still points at this same model, then the
            // model's MapID maps to this view.
            if (mapObject.MapID.Value < 0)
            {
                mapObject.EventOnCommitBuilding.AddOnce((oldId, obj) =>
                {
                    var oldMapView = GetMapObjectById(oldId);
                    if (oldMapView != null && oldMapView.MapObjectModel == obj)
                    {
                        _mapObjectsById.Remove(oldId);
                    } 

                    _mapObjectsById[obj.MapID] = mapObjectView;
                });
            }
        }

        private void RemoveMapObjectView(MapObjectView mapObjectView)
        {
            _mapObjects.Remove(mapObjectView);
            // Removes by the view's own MapId, which may differ from the id a caller looked up
            // with.
            _mapObjectsById.Remove(mapObjectView.MapId);
            _mapObjectsByPosition.Remove(mapObjectView.MapObjectPosition);
            mapObjectView.FreeObject();
        }

        public void SetActiveProps(MapObjectView obj, bool active)
        {
            // Float position and dimensions are truncated to ints to mark the covered cells; the
            // model is passed along with them.
            _propsGrid.SetActiveProps((int)obj.MapObjectPosition.x, (int)obj.MapObjectPosition.y,
                (int)obj.Dimentions.x, (int)obj.Dimentions.y, active, obj.MapObjectModel);
        }

        public float CurrentMaxDepth;

        public void SortDepthObjects()
        {
            // Stores the value returned by the isometric sort, then has the world canvas reorder
            // progress bars and attention views to match.
            CurrentMaxDepth = AllaVex.Isometry.IsometryUtils.SortObjects<MapObjectView>(_mapObjects);
            jWorldSpaceCanvas.OrderProgressBars();
            jWorldSpaceCanvas.OrderBuildingStatesAttentionViews();
        }

        public void SetLockedSubSector(ISubSector subSector)
        {
            if (subSector == null)
                return;
            
            var grid = CityMapModel.CityGrid;
            // A sub-sector whose X is at or beyond the grid's Height gets no view.
            if (subSector.X >= grid.Height)
                return;

            // Views come from the pool registered in PostConstruct, are parented under
            // SubSectorsContainer and get a fixed depth before UpdateDepth.
            var locked = (LockedSubSectorView)jLockesSubSectorPull.GetInstance();
            locked.CacheMonobehavior.CachedTransform.SetParent(SubSectorsContainer);
            locked.Initialize(subSector,jWorldSpaceCanvas);
            locked.Depth = 0.45f;
            locked.UpdateDepth();
            _subSectors.Add(locked);
        }

        public void ShowSubSectorsGrid()
        {
            RedrawSubSectorsBorders();
        }

        private void RedrawSubSectorsBorders()
        {
            // Builds the border mesh from the sub-sector views currently in the list.
            SubSectorBorderGenerator.CreateMesh(_subSectors, 0.1f);
            SubSectorBorderGenerator.gameObject.SetActive(true);
        }

        public void RemoveLockedSector(ISubSector subSector)
        {
            // Matches by sub-sector id; an unknown id does nothing and leaves the borders
            // unchanged.
            var view = _subSectors.FirstOrDefault(s => s.SubSector.Id == subSector.Id);
            if (view != null)
            {
                _subSectors.Remove(view);
                view.FreeObject();
                RedrawSubSectorsBorders();
            }
        }

        public LockedSubSectorView GetLockedSubSectorView(Id<ISubSector> id)
        {
            for (var i = 0; i < _subSectors.Count; i++)
            {
                var view = _subSectors[i];
                if (view.SubSector.Id == id)
                {
                    return view;
                }
            }

            return null;
        }

        public MapObjectView GetMapObjectViewByType(MapObjectintTypes type)
        {
            // First throws InvalidOperationException when no view has a model of the given type;
            // views without a model are skipped.
            var view = _mapObjects.First(obj => obj.MapObjectModel != null && obj.MapObjectModel.MapObjectType == type);
            return view;
        }

        public MapObjectView GetMapObjectById(Id<IMapObject> mapId)
        {
            MapObjectView view;
            if (_mapObjectsById.TryGetValue(mapId, out view))
            {
                return view;
            }

            return null;
        }

        public MapObjectView GetMapObjectByPosition(Vector2 position)
        {
            MapObjectView view;
            if (_mapObjectsByPosition.TryGetValue(position, out view))
            {
                return view;
            }

            return null;
        }

        public Vector2F ConvertToMapPosition(Vector3 worldPosition)
        {
            var position = worldPosition - transform.position;
            // The casts truncate toward zero: an offset of (2.7, 0, 3.2) gives cell (2, 3), and an
            // offset of -0.5 also gives 0.
            return new Vector2F((int)position.x, (int)position.z);
        }

        public bool Contains(Vector3 worldPosition)
        {
            var position = ConvertToMapPosition(worldPosition);

            var mapPositionX = position.intX;
            var mapPositionY = position.intY;
            // Inside means 0 <= x < MapWidth and 0 <= y < MapHeight.
            if (mapPositionX < 0 || mapPositionY < 0 || mapPositionX >= MapWidth || mapPositionY >= MapHeight)
            {
                return false;
            }

            return true;
        }

        public void SetCollidersState(bool isEnabled, MapObjectView ignoreObject = null)
        {
            // While the sector is locked, colliders are always turned off, whatever the caller
            // asked for.
            if (GameManager.IsSectorLocked(SectorID))
            {
                isEnabled = false;
            }

            for (var i = 0; i < Objects.Count; i++)
            {
                var obj = Objects[i];
                // The ignored object keeps its current collider state.
                if (obj == ignoreObject)
                    continue;

                var col = obj.CacheMonobehavior.GetCacheComponent<Collider>();


                if (col != null)
                    col.enabled = isEnabled;
            }

            // Locked sub-sector views are switched the same way, ignoreObject aside.
            for (var i = 0; i < _subSectors.Count; i++)
            {
                var view = _subSectors[i];
                var col = view.CacheMonobehavior.GetCacheComponent<Collider>();

                if (col != null)
                    col.enabled = isEnabled;
            }
        }

        [Inject]
        public IDebug jDebug { get; set; }

        public void BlockAllInteractions(bool isBlocked, MapObjectView ignoreObject = null)
        {
            jDebug.Log(string.Format("_____::::: Changed iterractions blocking to {0}, ignoreObject = {1}", isBlocked, ignoreObject), false);

            for (var i = 0; i < Objects.Count; i++)
            {
                var obj = Objects[i];
                if (obj == ignoreObject)
                    continue;

                // Map objects are switched through SetInteractable, while sub-sector views only
                // have their colliders toggled.
                obj.SetInteractable(!isBlocked);
            }

            for (var i = 0; i < _subSectors.Count; i++)
            {
                var view = _subSectors[i];
                var col = view.CacheMonobehavior.GetCacheComponent<Collider>();

                if (col != null)
                    col.enabled = !isBlocked;
            }
        }

        #endregion Selection
    }
}
