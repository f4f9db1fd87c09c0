/*
 * Displays one road tile on the map and keeps its look in step with its neighbours. A caller
 * passes the neighbouring tiles to UpdateRoadTileType. That method rebuilds Adjacent, picks the
 * tile shape from which neighbours exist, and resets markings, props and depth sorting.
 * UpdateRoadView then draws the tile; outside construction it also draws markings and props and
 * turns depth sorting back on. RoadTileState picks one of three materials, which the tile and its
 * props share. SelectRoadSegment walks Adjacent recursively to mark a run of matching tiles for
 * deletion, using a static flag that every road tile shares and that Deselect clears.
 */
using System;
using System.Collections.Generic;
using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Components;
using Assets.Scripts.Engine.BuildingSystem;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.TrafficSystem.Road;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;
using UnityEngine;
using Random = UnityEngine.Random;

namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    public class RoadMapObjectView : MapObjectView
    {
        /// <summary>
        /// Reported through IgnoreDepthSort. It is set on placement and by every ResetView, and
        /// stays set until a full, non-construction UpdateRoadView clears it.
        /// </summary>
        private bool _ignoreDepthSorting;
        private RoadTileState _roadTileState;
        /// <summary>
        /// Materials chosen by RoadTileState. NewMaterial serves both New and Head, and
        /// DeleteMaterial also paints tiles in a selected segment.
        /// </summary>
        public Material NormalMaterial;
        public Material NewMaterial;
        public Material DeleteMaterial;
        [SerializeField]
        private RoadTileView _roadTileView;
        [SerializeField]
        private RoadPropsView _roadPropsView;

        /// <summary>
        /// Neighbouring road tiles keyed by direction, rebuilt from scratch by UpdateRoadTileType.
        /// A missing key means no road on that side, and GetRoadTileType reads exactly this to
        /// choose the shape.
        /// </summary>
        public readonly Dictionary<Directions, RoadMapObjectView> Adjacent =
            new Dictionary<Directions, RoadMapObjectView>(new DirectionsComparer());

        public override bool IgnoreDepthSort
        {
            get { return _ignoreDepthSorting; }
        }

        #region Properties

        /// <summary>
        /// Setting the state swaps the tile and props material at once. A state value the switch
        /// does not handle throws.
        /// </summary>
        public RoadTileState RoadTileState
        {
            get { return _roadTileState; }
            set
            {
                _roadTileState = value;
                UpdateStateMaterial();
            }
        }

        #region TEST

        public MeshFilter MeshFilter
        {
            get { return _roadTileView.MeshFilter; }
        }

        public RoadTileView RoadTileView
        {
            get { return _roadTileView; }
        }

        public RoadPropsView RoadPropsView
        {
            get { return _roadPropsView; }
        }

        /// <summary>
        /// Counts neighbours whose tile type is a crossroads. For example, two crossroad neighbours
        /// and one straight neighbour give 2.
        /// </summary>
        public int AdjacentCrossroadsCount
        {
            get
            {
                int count = 0;
                foreach (var keyValuePair in Adjacent)
                    if (keyValuePair.Value.RoadTileType.IsCrossroads()) count++;
                return count;
            }
        }

        public bool HasAdjacentCrossroads
        {
            get { return AdjacentCrossroadsCount > 0; }
        }

        /// <summary>
        /// True as soon as any neighbour is currently showing its props.
        /// </summary>
        public bool HasAdjacentProps
        {
            get
            {
                foreach (var keyValuePair in Adjacent)
                    if (keyValuePair.Value.RoadPropsView.IsShown) return true;
                return false;
            }
        }

        #endregion

        #region MapObject unbreakable functionality

        public override bool IsMovable
        {
            get { return false; }
        }

        #endregion

        #region view fields

        public RoadTileType RoadTileType { get; private set; }
        public RoadMarkingsType RoadMarkingsType { get; private set; }
        /// <summary>
        /// False after ResetView, and true after UpdateRoadView in either mode.
        /// </summary>
        public bool IsViewUpdated { get; private set; }

        #endregion

        #region Injects

        [Inject]
        public IWorldSpaceCanvas WorldSpaceCanvas { get; set; }

        #endregion

        #endregion



        /// <summary>
        /// Depth sorting is switched off before the base placement code runs. It stays off until
        /// the first full UpdateRoadView.
        /// </summary>
        public override void OnSettedOnMap(IMapObject model)
        {
            _ignoreDepthSorting = true;
            base.OnSettedOnMap(model);
        }

        /// <summary>
        /// SelectComponent is relied on by the selection code below.
        /// </summary>
        protected override List<string> GetComponentsNames()
        {
            return new List<string>
            {
                "SelectComponent",
                "DragComponent",
                "VFXComponent"
            };
        }

        /// <summary>
        /// Shared by every road tile. While it is false, the next selection call floods over
        /// Adjacent. Once it is set, further calls select only the tile they are made on, until any
        /// tile's Deselect clears it.
        /// </summary>
        private static bool firstSelectedTile;

        /// <summary>
        /// The tile mesh and its props always receive the same material.
        /// </summary>
        private void SetStateMaterial(Material material)
        {
            _roadTileView.Renderer.material = material;
            _roadPropsView.Material = material;
        }

        private void UpdateStateMaterial()
        {
            switch (RoadTileState)
            {
                case RoadTileState.New:
                case RoadTileState.Head:
                    SetStateMaterial(NewMaterial);
                    break;
                case RoadTileState.Normal:
                    SetStateMaterial(NormalMaterial);
                    break;
                case RoadTileState.Delete:
                    SetStateMaterial(DeleteMaterial);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected override void SetMapObjectGraphics()
        {
            UpdateStateMaterial();
        }

        #region Typical road actions

        public override string GetUiTextureName()
        {
            return null;
        }

        #region Select/Deselect road segment

        public List<RoadMapObjectView> SelectRoadSegment()
        {
            var selection = new List<RoadMapObjectView>();
            SelectMapObject(selection);
            return selection;
        }

        /// <summary>
        /// Only plain roads in build mode are selectable: hard roads, exits, bridges and enter
        /// points return without selecting, and an unknown level throws. On the first call the
        /// shared flag is raised and NextSelection re-enters here to select this tile and then
        /// spread to neighbours. Later calls just select this tile, add it to the list and paint it
        /// with the delete material.
        /// </summary>
        protected void SelectMapObject(List<RoadMapObjectView> selection)
        {
            if (!ConstructionController.IsBuildModeEnabled) return;

            switch ((RoadLevelType)Level)
            {
                case RoadLevelType.HardRoad:
                case RoadLevelType.OrderDeskCrossExit:
                case RoadLevelType.OrderDeskExitToFakeMainRoad:
                case RoadLevelType.Bridge:
                case RoadLevelType.EnterPoint:
                    return;
                case RoadLevelType.Simple:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (SelectComponent.IsSelected) return;

            if (!firstSelectedTile)
            {
                firstSelectedTile = true;
                NextSelection(selection);
                return;
            }

            SelectComponent.ChangeSelect(true);
            selection.Add(this);

            if (ConstructionController.IsBuildModeEnabled)
                SetStateMaterial(DeleteMaterial);
        }

        /// <summary>
        /// Selects this tile through SelectMapObject, then recurses into its neighbours. A tile
        /// that is already selected returns at once, which keeps the walk from revisiting it.
        /// Intersections, hard roads and exits end the walk after themselves.
        /// </summary>
        private void NextSelection(List<RoadMapObjectView> selection)
        {
            if (SelectComponent.IsSelected) return;

            SelectMapObject(selection);

            if (RoadTileType == RoadTileType.Intersection)
                return;

            switch ((RoadLevelType)Level)
            {
                case RoadLevelType.HardRoad:
                case RoadLevelType.OrderDeskCrossExit:
                case RoadLevelType.OrderDeskExitToFakeMainRoad:
                    return;
            }

            // From a non-deadlock tile the walk continues only into neighbours of the same type or
            // into deadlocks. From a deadlock it continues only into deadlocks or straights.
            // Example: a Straight_LB_RT tile follows a Straight_LB_RT neighbour and a Deadlock_RT
            // neighbour, but stops at a Turn_LB_LT one.
            foreach (var keyValuePair in Adjacent)
            {
                var adjacentRoadTile = keyValuePair.Value;
                if ((RoadTileType != RoadTileType.Deadlock_LB)
                    && (RoadTileType != RoadTileType.Deadlock_RB)
                    && (RoadTileType != RoadTileType.Deadlock_LT)
                    && (RoadTileType != RoadTileType.Deadlock_RT))
                {
                    if ((adjacentRoadTile.RoadTileType != RoadTileType)
                        && (adjacentRoadTile.RoadTileType != RoadTileType.Deadlock_LB)
                        && (adjacentRoadTile.RoadTileType != RoadTileType.Deadlock_RB)
                        && (adjacentRoadTile.RoadTileType != RoadTileType.Deadlock_LT)
                        && (adjacentRoadTile.RoadTileType != RoadTileType.Deadlock_RT))
                        continue;
                }
                else if ((adjacentRoadTile.RoadTileType != RoadTileType.Deadlock_LB)
                         && (adjacentRoadTile.RoadTileType != RoadTileType.Deadlock_RB)
                         && (adjacentRoadTile.RoadTileType != RoadTileType.Deadlock_LT)
                         && (adjacentRoadTile.RoadTileType != RoadTileType.Deadlock_RT)
                         && (adjacentRoadTile.RoadTileType != RoadTileType.Straight_LB_RT)
                         && (adjacentRoadTile.RoadTileType != RoadTileType.Straight_LT_RB))
                    continue;

                adjacentRoadTile.NextSelection(selection);
            }
        }

        /// <summary>
        /// Restores the normal material, clears the shared flag so the next selection floods again,
        /// and unselects this tile.
        /// </summary>
        public void Deselect()
        {
            RoadTileState = RoadTileState.Normal;
            firstSelectedTile = false;
            SelectComponent.ChangeSelect(false);
        }

        #endregion

        /// <summary>
        /// Moves the head or tail road-end marker from the world canvas onto this tile, or hides
        /// it. When the marker is shown, Head is stored as New, so only a hide call can leave the
        /// state Head. Both states look the same because both use NewMaterial.
        /// </summary>
        public void ShowRoadEnd(IWorldSpaceCanvas jWorldCanvas, bool isVisible, bool isHead, RoadTileState state)
        {
            var roadEndLooker = jWorldCanvas.GetEndRoadTile(isHead);
            if (isVisible)
            {
                roadEndLooker.Target = this;
                roadEndLooker.gameObject.SetActive(true);
                RoadTileState = state != RoadTileState.Head ? state : RoadTileState.New;
            }
            else
            {
                roadEndLooker.gameObject.SetActive(false);
                RoadTileState = state;
            }
        }

        #endregion

        #region Road view update

        /// <summary>
        /// Exits, bridges and enter points have fixed shapes; every other level derives its shape
        /// from which of the four neighbours exist. Example: neighbours only at LeftBottom and
        /// RightBottom give Turn_LB_RB, and three neighbours give a T-side named after them. No
        /// neighbours at all falls through to Straight_LB_RT.
        /// </summary>
        private RoadTileType GetRoadTileType()
        {
            switch ((RoadLevelType)Level)
            {
                case RoadLevelType.OrderDeskCrossExit:
                    return RoadTileType.Tside_RT_LT_RB;
                case RoadLevelType.OrderDeskExitToFakeMainRoad:
                    return RoadTileType.Straight_LT_RB;

                case RoadLevelType.Bridge:
                case RoadLevelType.EnterPoint:
                    return RoadTileType.CityEnter;
            }

            bool hasLB = Adjacent.ContainsKey(Directions.LeftBottom);
            bool hasLT = Adjacent.ContainsKey(Directions.LeftTop);
            bool hasRB = Adjacent.ContainsKey(Directions.RightBottom);
            bool hasRT = Adjacent.ContainsKey(Directions.RightTop);

            if (hasLB && !hasLT && !hasRB && hasRT)
                return RoadTileType.Straight_LB_RT;
            if (!hasLB && hasLT && hasRB && !hasRT)
                return RoadTileType.Straight_LT_RB;

            if (hasLB && hasLT && hasRB && hasRT)
                return RoadTileType.Intersection;

            if (hasLB && !hasLT && !hasRB && !hasRT)
                return RoadTileType.Deadlock_LB;
            if (!hasLB && hasLT && !hasRB && !hasRT)
                return RoadTileType.Deadlock_LT;
            if (!hasLB && !hasLT && hasRB && !hasRT)
                return RoadTileType.Deadlock_RB;
            if (!hasLB && !hasLT && !hasRB && hasRT)
                return RoadTileType.Deadlock_RT;

            if (hasLB && hasLT && !hasRB && !hasRT)
                return RoadTileType.Turn_LB_LT;
            if (hasLB && !hasLT && hasRB && !hasRT)
                return RoadTileType.Turn_LB_RB;
            if (!hasLB && hasLT && !hasRB && hasRT)
                return RoadTileType.Turn_LT_RT;
            if (!hasLB && !hasLT && hasRB && hasRT)
                return RoadTileType.Turn_RB_RT;

            if (hasLB && hasLT && !hasRB && hasRT)
                return RoadTileType.Tside_LT_LB_RT;
            if (hasLB && hasLT && hasRB && !hasRT)
                return RoadTileType.Tside_LB_LT_RB;
            if (hasLB && !hasLT && hasRB && hasRT)
                return RoadTileType.Tside_RB_LB_RT;
            if (!hasLB && hasLT && hasRB && hasRT)
                return RoadTileType.Tside_RT_LT_RB;

            return RoadTileType.Straight_LB_RT;
        }

        private void UpdateRoadTileAndPropsView()
        {
            _roadTileView.UpdateRoadTile(this);
            _roadPropsView.UpdateRoadProps(this);
            UpdateStateMaterial();
        }

        private void UpdateRoadTileView()
        {
            _roadTileView.UpdateRoadTile(this);
            UpdateStateMaterial();
        }

        /// <summary>
        /// Each array index is cast to Directions, so entries must be ordered by the Directions
        /// values, and a null entry means no road on that side. Adjacent is cleared first, so no
        /// stale neighbour remains.
        /// </summary>
        public void UpdateRoadTileType(RoadMapObjectView[] adjacent)
        {
            Adjacent.Clear();
            for (int i = 0; i < adjacent.Length; i++)
                if (adjacent[i] != null)
                {
                    var key = (Directions)i;
                    Adjacent.Add(key, adjacent[i]);
                }
            // The shape is computed after Adjacent is rebuilt and before ResetView, which reads it
            // to choose the markings.
            RoadTileType = GetRoadTileType();
            ResetView();
        }

        /// <summary>
        /// Returns the tile to its undrawn state: depth zero, depth sorting off, crossroad markings
        /// only for crossroad types, props cleared and IsViewUpdated false.
        /// </summary>
        public void ResetView()
        {
            Depth = 0;
            _ignoreDepthSorting = true;
            RoadMarkingsType = RoadTileType.IsCrossroads()
                ? RoadMarkingsType.Crossroad
                : RoadMarkingsType.NoMarkings;
            IsViewUpdated = false;
            _roadPropsView.Clear();
        }

        /// <summary>
        /// During construction only the tile mesh and material are refreshed, and depth sorting
        /// stays off. Otherwise markings are computed from this tile, tile and props are rebuilt,
        /// and depth sorting resumes.
        /// </summary>
        public void UpdateRoadView(bool isUnderConstruction = false)
        {
            if (isUnderConstruction)
            {
                UpdateRoadTileView();
            }
            else
            {
                RoadMarkingsType = RoadMarkingsUtils.GetRoadTileMarkings(this);
                UpdateRoadTileAndPropsView();
                _ignoreDepthSorting = false;
            }
            IsViewUpdated = true;
        }

        #endregion

        #region Base MapObject view realization

        /// <summary>
        /// Places the tile at ground height, shifted back along x and z by the offset for the
        /// current camera angle at height zero. It then clears the rotation and sorts the props two
        /// depth steps above the tile.
        /// </summary>
        public override void SortObject()
        {
            float height = 0;
            var position = new Vector3(MapObjectPosition.x, 0, MapObjectPosition.y);
            float offset = MapObjectGeometry.GetHeightOffset(height, jCamera.AngleDereees);
            position.x -= offset;
            position.z -= offset;
            position.y = height;

            CacheMonobehavior.CachedTransform.eulerAngles = Vector3.zero;
            CacheMonobehavior.CachedTransform.localPosition = position;

            _roadPropsView.SortObject(Depth + 2, jCamera.AngleDereees);
        }

        protected override void OnSelectChanged(bool isActive)
        {
        }

        /// <summary>
        /// The box and hexagon use the tile position at zero. Their size takes 1.5 times the x
        /// dimension as the extra component, for example 1.5 for a tile one unit wide.
        /// </summary>
        protected override void UpdateIsometry()
        {
            IsoPosition = MapObjectPosition.ToVector3(0f);
            IsoSize = Dimentions.ToVector3(Dimentions.x * 1.5f);
            IsoBox = new Isometry.IsoBox(IsoPosition, IsoSize);
            IsoHexagon = new Isometry.IsoHexagon(IsoPosition, IsoSize);
        }

        #endregion

        public RoadFinishedEffect RoadFinishedEffect { get; set; }

        /// <summary>
        /// Shows road dust effect.
        /// </summary>
        public void ShowRoadDust()
        {
            // The canvas may return no effect; in that case nothing plays and the property is left
            // null.
            RoadFinishedEffect = WorldSpaceCanvas.GetRoadFinishedItem();
            if (RoadFinishedEffect != null)
            {
                RoadFinishedEffect.SetTarget(this);
                RoadFinishedEffect.Play();
            }
        }
    }

    /// <summary>
    /// Compares directions by value and hashes each one by its underlying integer, so each
    /// direction gets its own hash in Adjacent.
    /// </summary>
    public struct DirectionsComparer : IEqualityComparer<Directions>
    {
        public bool Equals(Directions x, Directions y)
        {
            return x == y;
        }

        public int GetHashCode(Directions obj)
        {
            return (int)obj;
        }
    }
}
