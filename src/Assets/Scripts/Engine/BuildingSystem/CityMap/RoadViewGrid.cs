using System.Collections.Generic;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.TrafficSystem.Road;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Engine.BuildingSystem.CityMap
{
    /// <summary>
    /// The road views of one city map, by map cell. It joins each road to its neighbours (the road's
    /// <see cref="RoadMapObjectView.Adjacent"/> and so its tile type) and redraws the roads whose look depends on a
    /// change; the traffic graphs follow the roads added and removed through its signals.
    /// While the map loads (SetUpdateRoadTiles(false)) roads are only placed; UpdateRoads joins and draws them all.
    /// While roads are under construction they are drawn without markings and props until the construction ends.
    /// </summary>
    public class RoadViewGrid
    {
        private const int AdjacentCount = 4;

        private readonly int _width;
        private readonly int _height;
        private readonly RoadMapObjectView[,] _grid;
        private readonly List<RoadMapObjectView> _roads = new List<RoadMapObjectView>();

        private bool _isUpdateRoadTiles = true;
        private bool _isUnderConstruction;

        /// <summary> Dispatched when a road joined the grid, after it and its neighbours got their new tile types. </summary>
        public readonly Signal<RoadMapObjectView> OnRoadViewAddedSignal = new Signal<RoadMapObjectView>();

        /// <summary>
        /// Dispatched when a road left the grid, after its neighbours got their new tile types;
        /// the removed road still knows the neighbours it had.
        /// </summary>
        public readonly Signal<RoadMapObjectView> OnRoadViewRemovedSignal = new Signal<RoadMapObjectView>();

        public RoadViewGrid(int width, int height)
        {
            _width = width;
            _height = height;
            _grid = new RoadMapObjectView[width, height];
        }

        public IEnumerable<RoadMapObjectView> Roads
        {
            get { return _roads; }
        }

        /// <summary> The roads that are crossroads now (intersections and T-sides). </summary>
        public IEnumerable<RoadMapObjectView> Crossroads
        {
            get
            {
                var crossroads = new List<RoadMapObjectView>();
                foreach (var road in _roads)
                {
                    if (road.RoadTileType.IsCrossroads())
                        crossroads.Add(road);
                }
                return crossroads;
            }
        }

        /// <summary> Whether adding and removing a road joins and redraws it and its neighbours at once. </summary>
        public void SetUpdateRoadTiles(bool isUpdate)
        {
            _isUpdateRoadTiles = isUpdate;
        }

        /// <summary> Roads placed under construction are drawn plain; when the construction ends all roads are redrawn in full. </summary>
        public void SetUnderConstruction(bool isUnderConstruction)
        {
            if (_isUnderConstruction == isUnderConstruction)
                return;

            _isUnderConstruction = isUnderConstruction;
            if (!isUnderConstruction && _isUpdateRoadTiles)
                UpdateRoads();
        }

        public void AddRoad(RoadMapObjectView road)
        {
            if (_roads.Contains(road))
                return;

            _roads.Add(road);
            int x, y;
            if (TryGetCell(road.MapObjectPosition, out x, out y))
                _grid[x, y] = road;

            if (_isUpdateRoadTiles)
                UpdateAround(road, GetAdjacent(road));

            OnRoadViewAddedSignal.Dispatch(road);
        }

        public void RemoveRoad(RoadMapObjectView road)
        {
            if (!_roads.Remove(road))
                return;

            int x, y;
            if (TryGetCell(road.MapObjectPosition, out x, out y) && _grid[x, y] == road)
                _grid[x, y] = null;

            if (_isUpdateRoadTiles)
            {
                // The neighbours lose the road; the removed road keeps its own neighbours for the listeners.
                var neighbours = GetAdjacent(road);
                var changed = new List<RoadMapObjectView>();
                foreach (var neighbour in neighbours)
                {
                    if (neighbour == null)
                        continue;
                    neighbour.UpdateRoadTileType(GetAdjacent(neighbour));
                    changed.Add(neighbour);
                }
                UpdateViews(changed);
            }

            OnRoadViewRemovedSignal.Dispatch(road);
        }

        /// <summary> Joins every road to its neighbours and redraws them all. </summary>
        public void UpdateRoads()
        {
            foreach (var road in _roads)
                road.UpdateRoadTileType(GetAdjacent(road));

            foreach (var road in _roads)
                road.UpdateRoadView(_isUnderConstruction);
        }

        public void DeselectRoads()
        {
            DeselectRoads(_roads);
        }

        public void DeselectRoads(IEnumerable<RoadMapObjectView> roads)
        {
            foreach (var road in roads)
            {
                if (road != null)
                    road.Deselect();
            }
        }

        public void Clear()
        {
            _roads.Clear();
            System.Array.Clear(_grid, 0, _grid.Length);
            _isUnderConstruction = false;
        }

        private void UpdateAround(RoadMapObjectView road, RoadMapObjectView[] adjacent)
        {
            var changed = new List<RoadMapObjectView> { road };
            road.UpdateRoadTileType(adjacent);
            foreach (var neighbour in adjacent)
            {
                if (neighbour == null)
                    continue;
                neighbour.UpdateRoadTileType(GetAdjacent(neighbour));
                changed.Add(neighbour);
            }
            UpdateViews(changed);
        }

        /// <summary>
        /// Redraws the roads whose tile type changed and their neighbours: a road's markings and props
        /// depend on the tiles next to it.
        /// </summary>
        private void UpdateViews(List<RoadMapObjectView> changed)
        {
            var toUpdate = new List<RoadMapObjectView>();
            foreach (var road in changed)
            {
                if (!toUpdate.Contains(road))
                    toUpdate.Add(road);
                foreach (var pair in road.Adjacent)
                {
                    if (!toUpdate.Contains(pair.Value))
                        toUpdate.Add(pair.Value);
                }
            }

            foreach (var road in toUpdate)
                road.UpdateRoadView(_isUnderConstruction);
        }

        /// <summary> The neighbouring roads of a road, indexed by <see cref="Directions"/>; null where there is none. </summary>
        private RoadMapObjectView[] GetAdjacent(RoadMapObjectView road)
        {
            var adjacent = new RoadMapObjectView[AdjacentCount];
            int x, y;
            if (!TryGetCell(road.MapObjectPosition, out x, out y))
                return adjacent;

            adjacent[(int)Directions.LeftTop] = GetRoad(x, y + 1);
            adjacent[(int)Directions.LeftBottom] = GetRoad(x - 1, y);
            adjacent[(int)Directions.RightTop] = GetRoad(x + 1, y);
            adjacent[(int)Directions.RightBottom] = GetRoad(x, y - 1);
            return adjacent;
        }

        private RoadMapObjectView GetRoad(int x, int y)
        {
            if (x < 0 || y < 0 || x >= _width || y >= _height)
                return null;
            return _grid[x, y];
        }

        private bool TryGetCell(Vector2 mapPosition, out int x, out int y)
        {
            x = Mathf.RoundToInt(mapPosition.x);
            y = Mathf.RoundToInt(mapPosition.y);
            return x >= 0 && y >= 0 && x < _width && y < _height;
        }
    }
}
