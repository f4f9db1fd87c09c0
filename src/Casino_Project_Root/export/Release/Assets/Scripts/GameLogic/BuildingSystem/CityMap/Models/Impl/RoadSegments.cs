/*
 * Tracks a road being laid as one chain of map objects in a linked list, with the head at First
 * and the tail at Last. Initialize must supply the removal signal, game manager and world canvas
 * first, because every marker update and removal uses them. CreateNewSegment starts a chain.
 * IsCanAddRoad tests a position against both ends and records which end AddRoad will extend, and
 * RemoveRoad trims tiles back from either end. Confirm mounts the finished chain on its sector's
 * map, and Clear frees it. Each change updates the end markers on the road views so the head and
 * tail tiles show their state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.Utilities;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using UnityEngine;

namespace Assets.Scripts.GameLogic.BuildingSystem.CityMap.Models.impl
{
    public class RoadSegments
    {
        private IWorldSpaceCanvas _worldCanvas;
        private SignalRemoveMapObjectView _signal;
        private IGameManager _gameManager;
        /// <summary>
        /// Which end the next AddRoad extends, as chosen by the last IsCanAddRoad.
        /// </summary>
        private bool _addToHead;
        
        private readonly LinkedList<IMapObject> _segment = new LinkedList<IMapObject>();
        /// <summary>
        /// Points at _segment after a successful IsCanAddRoad and is null after a failed one.
        /// AddRoad does nothing while it is null.
        /// </summary>
        private LinkedList<IMapObject> _currentSegment;

        public bool IsRoadExists
        {
            get { return _segment.Count > 0; }
        }
        
        public void Initialize(SignalRemoveMapObjectView signal, IGameManager gameManager, IWorldSpaceCanvas worldCanvas)
        {
            _signal = signal;
            _gameManager = gameManager;
            _worldCanvas = worldCanvas;
        }

        /// <summary>
        /// Drops any previous chain without freeing its objects or dispatching removals, then marks
        /// the single new tile as a visible head.
        /// </summary>
        public void CreateNewSegment(IMapObject road)
        {
            _segment.Clear();
            _segment.AddFirst(road);

            var roadView = _gameManager.GetMapView(road.SectorId).GetMapObjectById(road.MapID) as RoadMapObjectView;
            if (roadView != null)
                roadView.ShowRoadEnd(_worldCanvas, true, true, RoadTileState.Head);
        }

        /// <summary>
        /// Needs a non-empty chain, because First and Last are dereferenced directly. A position
        /// qualifies if it is on the same integer row and within 2 units in X, or on the same
        /// integer column and within 2 units in Y. The head is tested first, so a one-tile chain
        /// always grows at the head. Example: head at (5,3) and position (6,3) gives |5-6|=1&lt;2
        /// with matching rows, so it extends the head.
        /// </summary>
        public bool IsCanAddRoad(Vector2F position)
        {
            var firstRoad = _segment.First.Value;
            var lastRoad = _segment.Last.Value;

            if (Mathf.Abs(firstRoad.MapPosition.X - position.X) < 2.0f && firstRoad.MapPosition.intY == position.intY ||
                Mathf.Abs(firstRoad.MapPosition.Y - position.Y) < 2.0f && firstRoad.MapPosition.intX == position.intX)
            {
                _addToHead = true;
                _currentSegment = _segment;
                return true;
            }

            if (Mathf.Abs(lastRoad.MapPosition.X - position.X) < 2.0f && lastRoad.MapPosition.intY == position.intY ||
                Mathf.Abs(lastRoad.MapPosition.Y - position.Y) < 2.0f && lastRoad.MapPosition.intX == position.intX)
            {
                _addToHead = false;
                _currentSegment = _segment;
                return true;
            }

            _currentSegment = null;
            return false;
        }

        public void AddRoad(IMapObject road)
        {
            if (_currentSegment == null)
                return;

            // With one tile, that tile is also Last; it is re-marked as a visible non-head end so
            // it becomes the tail. With more tiles, the old head's marker is hidden in state New
            // before the new tile takes the head marker.
            if (_addToHead)
            {
                if(_segment.Count == 1)
                    SetRoadMarker(_currentSegment.Last.Value, true, false, RoadTileState.Head);
                
                if (_segment.Count > 1)
                    SetRoadMarker(_currentSegment.First.Value, false, true, RoadTileState.New);
                
                _currentSegment.AddFirst(road);
                SetRoadMarker(road, true, true, RoadTileState.Head);
            }
            else
            {
                // The old tail is hidden only when the chain is longer than one. A single tile
                // keeps its head marker while the new tile becomes the visible tail.
                if(_segment.Count > 1)
                    SetRoadMarker(_currentSegment.Last.Value, false, false, RoadTileState.New);
                
                _currentSegment.AddLast(road);
                SetRoadMarker(road, true, false, RoadTileState.Head);
            }
        }

        /// <summary>
        /// Does nothing when the object's view is not a RoadMapObjectView.
        /// </summary>
        private void SetRoadMarker(IMapObject road, bool isVisible, bool isHead, RoadTileState state)
        {
            var roadView = _gameManager.GetMapView(road.SectorId).GetMapObjectById(road.MapID) as RoadMapObjectView;
            if (roadView != null)
                roadView.ShowRoadEnd(_worldCanvas, isVisible, isHead, state);
        }
        
        /// <summary>
        /// Exact position match; returns null when no tile of the chain sits at that position.
        /// </summary>
        public IMapObject GetRoadByPosition(Vector2F position)
        {
            return _segment.FirstOrDefault(road => road.MapPosition == position);
        }

        /// <summary>
        /// Counts the tiles walked from firstNode before reaching one at position. If none matches,
        /// count is the number of nodes up to the list's end.
        /// </summary>
        private void CountBetweenNodes(LinkedListNode<IMapObject> firstNode, Vector2F position, out int count, bool fromHead = true)
        {
            count = 0;
            
            for(var currentNode = firstNode; currentNode != null; currentNode = fromHead ? currentNode.Next : currentNode.Previous)
            {
                if (currentNode.Value.MapPosition == position)
                    return;
                
                count++;
            }
        }
        
        /// <summary>
        /// Rules are tried in order: step back from the head, trim to a tile near the head, step
        /// back from the tail, drop the tail, drop a lone tile. Returns the tile now at the
        /// affected end, or null when the chain is emptied. When no rule applies, it returns the
        /// passed road.
        /// </summary>
        public IMapObject RemoveRoad(IMapObject road, Vector2F pos, IHardTutorial hardTutorial = null)
        {
            if (_segment.Count > 1)
            {
                // Moving onto the second tile removes the head. The last check stops this when
                // that tile is also the tail, as in a two-tile chain.
                if (_segment.First.Next != null && _segment.First.Next.Value == road && _segment.First.Next.Value != _segment.Last.Value)
                {
                    _signal.Dispatch(_segment.First.Value);
                    _segment.First.Value.FreeObject();
                    _segment.RemoveFirst();

                    if (_segment.Count == 0)
                        return null;

                    SetRoadMarker(_segment.First.Value, true, true, RoadTileState.Head);
                    return _segment.First.Value;
                }

                var roadByPosition = GetRoadByPosition(pos);
                int count;

                // Number of tiles in front of pos, counted from the head. Example: chain A,B,C,D
                // with pos at C gives 2.
                CountBetweenNodes(_segment.First, pos, out count);
            
                // When the road passed in is the head and pos is a tile fewer than 4 steps in,
                // every tile before that tile is freed, and it becomes the head. With count 2, A
                // and B are removed.
                if (_segment.First.Value == road && roadByPosition != null && count < 4)
                {
                    while (_segment.First.Value != roadByPosition)
                    {
                        _signal.Dispatch(road);
                        road.FreeObject();
                        _segment.RemoveFirst();

                        if (_segment.Count == 0)
                            return null;
                        
                        road = _segment.First.Value;
                    }

                    SetRoadMarker(_segment.First.Value, true, true, RoadTileState.Head);
                    return _segment.First.Value;
                }
            
                // count is reused as the distance from the tail, walking backward.
                CountBetweenNodes(_segment.Last, pos, out count, false);
                
                // Mirror of the head step: moving onto the tile before the tail removes the tail,
                // except in a two-tile chain.
                if(_segment.Last.Previous != null && _segment.Last.Previous.Value == road && _segment.Last.Previous.Value != _segment.First.Value)
                {
                    _signal.Dispatch(_segment.Last.Value);
                    _segment.Last.Value.FreeObject();
                    _segment.RemoveLast();

                    SetRoadMarker(_segment.Last.Value, true, false, RoadTileState.Head);
                    return _segment.Last.Value;
                }
                
                // Unlike the head case, only the tail tile is removed. count > 0 rules out pos
                // being the tail itself, and Count > 1 leaves a Last to mark afterwards.
                if (_segment.Last.Value == road && roadByPosition != null && count > 0 && count < 4)
                {
                    _signal.Dispatch(road);
                    road.FreeObject();
                    _segment.RemoveLast();

                    SetRoadMarker(_segment.Last.Value, true, false, RoadTileState.Head);
                    return _segment.Last.Value;
                }
            }
            else if (_segment.Count == 1 && _segment.First.Value == road && _segment.First.Value.MapPosition != pos)
            {
                // A lone tile is removed when pos is within 2 units on both axes without being on
                // it. Both marker calls clear its head and tail markers before it is freed.
                if (Mathf.Abs(_segment.First.Value.MapPosition.X - pos.X) < 2.0f)
                {
                    if (Mathf.Abs(_segment.First.Value.MapPosition.Y - pos.Y) < 2.0f)
                    {
                        SetRoadMarker(_segment.First.Value, false, true, RoadTileState.Normal);
                        SetRoadMarker(_segment.First.Value, false, false, RoadTileState.Normal);
                        _signal.Dispatch(road);
                        road.FreeObject();
                        _segment.RemoveLast();
                        return null;
                    }

                }
            }

            return road;
        }
        
        public void Confirm()
        {
            var roads = new List<IMapObject>();
            var roadsToRemove = new List<IMapObject>();
            
            // Markers are hidden, with the head passed as head. Tiles whose view is not a road
            // view are collected for removal and are not mounted.
            foreach (var road in _segment)
            {
                var roadView = _gameManager.GetMapView(road.SectorId).GetMapObjectById(road.MapID) as RoadMapObjectView;
                if (roadView != null)
                    roadView.ShowRoadEnd(_worldCanvas, false, road == _segment.First.Value, RoadTileState.Normal);
                else
                    roadsToRemove.Add(road);
            }

            for (var i = 0; i < roadsToRemove.Count; i++)
            {
                _segment.Remove(roadsToRemove[i]);
            }
            
            roads.AddRange(_segment);
            _segment.Clear();

            // An empty chain, or one whose every tile lost its road view, mounts nothing.
            if (roads.Count <= 0)
                return;
            
            // The whole chain is mounted on the map of its first tile's sector.
            var businessSectorId = roads[0].SectorId;
            var map = _gameManager.GetMap(businessSectorId);
            var mapView = _gameManager.GetMapView(businessSectorId);
            
            map.MountObjects(roads);
         
            for (var i = 0; i < roads.Count; i++)
            {
                var roadObject = roads[i] as IRoad;
                // Dust plays only for objects that implement IRoad.
                if (roadObject == null) continue;
                
                var roadView = (RoadMapObjectView) mapView.Objects.Find(o => o.MapId == roadObject.MapID);
                    
                roadView.ShowRoadDust();
            }
        }

        public void Clear()
        {
            // A one-tile chain's tile is also Last, so this extra call clears its tail marker. The
            // loop then clears each tile's markers, dispatches its removal and frees it before the
            // list is emptied.
            if (_segment.Count == 1)
            {
                SetRoadMarker(_segment.Last.Value, false, false, RoadTileState.Normal);
            }
            
            foreach (var road in _segment)
            {
                SetRoadMarker(road, false, road == _segment.First.Value, RoadTileState.Normal);
                _signal.Dispatch(road);
                road.FreeObject();
            }

            _segment.Clear();
        }
    }
}
