/*
 * Represents one corner point of a road tile in the traffic graph. It stores the tile's map cell
 * and a world position made from that cell plus a per-corner offset. It also carries blocking and
 * occupancy state, which traffic code sets and queries.
 */
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem
{
    public class RoadGraphNode : Graph.IVertex
    {
        public RoadGraphNode(RoadMapObjectView roadView, Vector3 offset, Directions direction)
        {
            // as yields null when the model is not an MRoad, so RoadObject can be null.
            RoadObject = roadView.MapObjectModel as MRoad;
            RoadView = roadView;
            MapPosition = roadView.MapObjectPosition;
            // Map (x, y) becomes world (x, 0, y) before the offset is added; e.g. cell (3, 5) with
            // offset (0.25, 0, -0.25) gives (3.25, 0, 4.75).
            WorldPosition = new Vector3(MapPosition.x, 0f, MapPosition.y) + offset;
            Direction = direction;
            IsBlocked = false;
            OccupiedBy = null;
        }

        public Vector3 WorldPosition { get; private set; }
        public MRoad RoadObject { get; private set; }
        public RoadMapObjectView RoadView { get; private set; }
        public Vector2 MapPosition { get; private set; }
        public Directions Direction { get; private set; }
        public bool IsBlocked { get; set; }
        public object OccupiedBy { get; set; }

        public bool IsOccupied
        {
            // ReferenceEquals compares identity and bypasses any overloaded == on the occupant's
            // type.
            get { return !object.ReferenceEquals(OccupiedBy, null); }
        }

        public void SetOffset(Vector3 offset)
        {
            WorldPosition = new Vector3(MapPosition.x, 0f, MapPosition.y) + offset;
        }

        public bool IsOccupiedBy(object obj)
        {
            // Passing null returns true exactly when the node is unoccupied.
            return object.ReferenceEquals(OccupiedBy, obj);
        }

        public override string ToString()
        {
            return string.Format("[RoadGraphNode: MapPosition={0} Direction={1}]", MapPosition.ToString(), Direction.ToString());
        }
    }
}
